/*
 * A link label that shows an e-mail address as its text. When clicked, it asks the shell to open a
 * mailto link whose subject is built from the application's product name. Setting EmailAddress
 * also sets Text, and reading EmailAddress while it is unset fills both with a default.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;

namespace MeldeVik.Forms
{
    [DefaultProperty("EmailAddress")]
    public class AsEmail : LinkLabel
    {
        private string _EmailAddress;
        [DefaultValue("info@support.example"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string EmailAddress
        {
            get
            {
                // The default is applied on the first read, so a label that was never given an
                // address still shows and mails the default.
                if (_EmailAddress == null)
                {
                    _EmailAddress = this.Text = "info@support.example";
                }
                return _EmailAddress;
            }
            set
            {
                _EmailAddress = this.Text = value;
            }
        }
        
        /// <summary>
        /// Text is hidden from the property grid so that EmailAddress is the property edited, but
        /// Text is still serialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text{
            get{
                return base.Text; 
            }set{
                base.Text = value;
            }
        }

        public AsEmail()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Size = new System.Drawing.Size(100, 23);
            LinkClicked += new LinkLabelLinkClickedEventHandler(AsEmail_LinkClicked);
            this.ResumeLayout(false);
        }

        void AsEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // If starting the mailto link throws, the catch opens a contact web page instead;
                // an exception from that fallback is not caught.
                System.Diagnostics.Process.Start(string.Format("mailto:{0}?Subject={1} támogatás", EmailAddress, Application.ProductName));
            }catch {
                System.Diagnostics.Process.Start("http://www.support.example/as/contact");
            }
        }
    }
}
