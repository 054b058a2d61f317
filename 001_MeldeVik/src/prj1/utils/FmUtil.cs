using System.Drawing;
using System.Windows.Forms;

namespace prj1.utils
{
    /// <summary>Holds the program's shared pictures; dokNullImg is the "no document" picture.</summary>
    public class FmUtil : Form
    {
        public PictureBox dokNullImg;

        public FmUtil()
        {
            Bitmap bos = new Bitmap(64, 64);
            using (Graphics g = Graphics.FromImage(bos))
                g.Clear(Color.White);
            dokNullImg = new PictureBox();
            dokNullImg.Image = bos;
            Controls.Add(dokNullImg);
        }
    }
}
