using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace MeldeVik.Forms
{
    /// <summary>
    /// Ez a cég logója és hivatkozás a cég honlapjára.
    /// </summary>
    public partial class AsLogo : UserControl
    {
        /// <summary>
        /// Létrehozza a AsLogo példányát.
        /// </summary>
        public AsLogo()
        {
            InitializeComponent();
            // Keeps the logo out of the tab order; it is only a click target.
            this.TabStop = false;
        }

        /// <summary>
        /// Handles clicks on both the picture box and the surrounding control.
        /// </summary>
        private void AsLogo_Click(object sender, EventArgs e)
        {
            try
            {
                // Launch failures show a message instead of escaping the click handler.
                Process.Start("http://www.vendor.example");
            }
            catch (Exception)
            {
                MessageBox.Show("A hivatkoz'ás nem nyitható meg.");
            }
        }
    }
}
