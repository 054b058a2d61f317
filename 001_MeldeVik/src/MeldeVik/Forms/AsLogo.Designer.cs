using System;

namespace MeldeVik.Forms
{
    partial class AsLogo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AsLogoPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.AsLogoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // AsLogoPictureBox
            // 
            this.AsLogoPictureBox.AccessibleName = "Vendor logo";
            this.AsLogoPictureBox.Image = global::MeldeVik.Properties.Resources.AsLogo;
            this.AsLogoPictureBox.Location = new System.Drawing.Point(0, 0);
            this.AsLogoPictureBox.Name = "AsLogoPictureBox";
            this.AsLogoPictureBox.Size = new System.Drawing.Size(88, 27);
            this.AsLogoPictureBox.TabIndex = 0;
            this.AsLogoPictureBox.TabStop = false;
            this.AsLogoPictureBox.Click += new System.EventHandler(this.AsLogo_Click);
            // 
            // AsLogo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AsLogoPictureBox);
            this.Name = "AsLogo";
            this.Size = new System.Drawing.Size(89, 29);
            this.Click += new System.EventHandler(this.AsLogo_Click);
            ((System.ComponentModel.ISupportInitialize)(this.AsLogoPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox AsLogoPictureBox;

    }
}
