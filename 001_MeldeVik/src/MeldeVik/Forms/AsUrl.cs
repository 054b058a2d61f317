using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MeldeVik.Forms
{
    /// <summary>
    /// Kattintható internetes hivatkozás.
    /// </summary>
    [DefaultProperty("Url")]
    public class AsUrl : LinkLabel
    {
        /// <summary>
        /// Internetes hivatkozás.
        /// </summary>        
        [DefaultValue("http://www.obrarel.example")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Url
        {
            // A null backing field falls back to the default link and copies it into Text as well,
            // so the label shows the link even if Url was never assigned.
            get
            {
                if (_Url == null)
                {
                    _Url = Text = "http://www.obrarel.example";
                }
                return _Url;
            }
            set
            {
                // Text always follows Url here. Setting Text alone afterwards does not change Url,
                // so a click still opens the Url value.
                _Url = Text = value;
            }
        }

        /// <summary>
        /// A megjelenő szöveg. 
        /// Az érték mindig megegyezik a Url tulajdonságéval.
        /// A Text tulajdonság nem szerkeszthető.
        /// </summary>        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        private string _Url;

        /// <summary>
        /// Létrehozza az objektumot.
        /// </summary>
        public AsUrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Az erőforrások kezelését végzi.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));            
            this.Size = new System.Drawing.Size(100, 23);

            this.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AsUrl_LinkClicked);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// A hivatkozás kinyitása.
        /// </summary>
        /// <param name="sender">Az eseményt kiváltó objektum</param>
        /// <param name="e">Az eseményhez tartozó argumentumok</param>
        private void AsUrl_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start hands the string to the shell, which opens it with the default
                // handler for its scheme.
                System.Diagnostics.Process.Start(Url);
            }
            catch (Exception)
            {
                // Any failure to start the handler ends here with a message box, so no exception
                // leaves the click event.
                MessageBox.Show("A hivatkoz'ás nem nyitható meg.");
            }
        }
    }
}
