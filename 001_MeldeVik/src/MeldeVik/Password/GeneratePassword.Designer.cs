namespace MeldeVik.Password {
    partial class GeneratePassword {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.Button GPOk;
        private System.Windows.Forms.Button GPCancel;
        private System.Windows.Forms.Button Generate;
        private System.Windows.Forms.TextBox PasswordText;
        private System.Windows.Forms.Label PasswordLabel;
        private System.Windows.Forms.MaskedTextBox Length;
        private System.Windows.Forms.Label LengthLabel;
        private System.Windows.Forms.CheckBox NumsCheck;
        private System.Windows.Forms.CheckBox LCharsCheck;
        private System.Windows.Forms.CheckBox UCharsCheck;
        private System.Windows.Forms.GroupBox CharsLabel;
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratePassword));
            this.GPOk = new System.Windows.Forms.Button();
            this.GPCancel = new System.Windows.Forms.Button();
            this.Generate = new System.Windows.Forms.Button();
            this.PasswordText = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.Length = new System.Windows.Forms.MaskedTextBox();
            this.LengthLabel = new System.Windows.Forms.Label();
            this.NumsCheck = new System.Windows.Forms.CheckBox();
            this.LCharsCheck = new System.Windows.Forms.CheckBox();
            this.UCharsCheck = new System.Windows.Forms.CheckBox();
            this.CharsLabel = new System.Windows.Forms.GroupBox();
            this.CharsLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // GPOk
            // 
            this.GPOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.GPOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.GPOk.Location = new System.Drawing.Point(0, 216);
            this.GPOk.Name = "GPOk";
            this.GPOk.Size = new System.Drawing.Size(68, 32);
            this.GPOk.TabIndex = 11;
            this.GPOk.Text = "&OK";
            this.GPOk.UseVisualStyleBackColor = true;
            // 
            // GPCancel
            // 
            this.GPCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.GPCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.GPCancel.Location = new System.Drawing.Point(74, 216);
            this.GPCancel.Name = "GPCancel";
            this.GPCancel.Size = new System.Drawing.Size(81, 32);
            this.GPCancel.TabIndex = 12;
            this.GPCancel.Text = "&Mégse";
            this.GPCancel.UseVisualStyleBackColor = true;
            // 
            // Generate
            // 
            this.Generate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Generate.Location = new System.Drawing.Point(161, 215);
            this.Generate.Name = "Generate";
            this.Generate.Size = new System.Drawing.Size(157, 32);
            this.Generate.TabIndex = 8;
            this.Generate.Text = "&Jelszó Generálása";
            this.Generate.UseVisualStyleBackColor = true;
            this.Generate.Click += new System.EventHandler(this.Generate_Click);
            // 
            // PasswordText
            // 
            this.PasswordText.Location = new System.Drawing.Point(9, 162);
            this.PasswordText.Name = "PasswordText";
            this.PasswordText.ReadOnly = true;
            this.PasswordText.Size = new System.Drawing.Size(309, 20);
            this.PasswordText.TabIndex = 10;
            this.PasswordText.TextChanged += new System.EventHandler(this.PasswordText_TextChanged);
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.AutoSize = true;
            this.PasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.PasswordLabel.Location = new System.Drawing.Point(8, 143);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(116, 16);
            this.PasswordLabel.TabIndex = 9;
            this.PasswordLabel.Text = "Generált Jelszó";
            // 
            // Length
            // 
            this.Length.Location = new System.Drawing.Point(12, 28);
            this.Length.Mask = "09";
            this.Length.Name = "Length";
            this.Length.PromptChar = ' ';
            this.Length.Size = new System.Drawing.Size(41, 20);
            this.Length.TabIndex = 1;
            this.Length.Text = "6";
            this.Length.TextChanged += new System.EventHandler(this.Length_TextChanged);
            // 
            // LengthLabel
            // 
            this.LengthLabel.AutoSize = true;
            this.LengthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LengthLabel.Location = new System.Drawing.Point(6, 9);
            this.LengthLabel.Name = "LengthLabel";
            this.LengthLabel.Size = new System.Drawing.Size(106, 16);
            this.LengthLabel.TabIndex = 0;
            this.LengthLabel.Text = "Jelszó hossza";
            // 
            // NumsCheck
            // 
            this.NumsCheck.AutoSize = true;
            this.NumsCheck.Checked = true;
            this.NumsCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NumsCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.NumsCheck.Location = new System.Drawing.Point(10, 21);
            this.NumsCheck.Name = "NumsCheck";
            this.NumsCheck.Size = new System.Drawing.Size(82, 20);
            this.NumsCheck.TabIndex = 4;
            this.NumsCheck.Text = "Számok";
            this.NumsCheck.UseVisualStyleBackColor = true;
            this.NumsCheck.CheckedChanged += new System.EventHandler(this.NumsCheck_CheckedChanged);
            // 
            // LCharsCheck
            // 
            this.LCharsCheck.AutoSize = true;
            this.LCharsCheck.Checked = true;
            this.LCharsCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.LCharsCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LCharsCheck.Location = new System.Drawing.Point(10, 47);
            this.LCharsCheck.Name = "LCharsCheck";
            this.LCharsCheck.Size = new System.Drawing.Size(86, 20);
            this.LCharsCheck.TabIndex = 5;
            this.LCharsCheck.Text = "Kisbetűk";
            this.LCharsCheck.UseVisualStyleBackColor = true;
            this.LCharsCheck.CheckedChanged += new System.EventHandler(this.LCharsCheck_CheckedChanged);
            // 
            // UCharsCheck
            // 
            this.UCharsCheck.AutoSize = true;
            this.UCharsCheck.Checked = true;
            this.UCharsCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UCharsCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.UCharsCheck.Location = new System.Drawing.Point(10, 73);
            this.UCharsCheck.Name = "UCharsCheck";
            this.UCharsCheck.Size = new System.Drawing.Size(102, 20);
            this.UCharsCheck.TabIndex = 6;
            this.UCharsCheck.Text = "Nagybetűk";
            this.UCharsCheck.UseVisualStyleBackColor = true;
            this.UCharsCheck.CheckedChanged += new System.EventHandler(this.UCharsCheck_CheckedChanged);
            // 
            // CharsLabel
            // 
            this.CharsLabel.Controls.Add(this.UCharsCheck);
            this.CharsLabel.Controls.Add(this.LCharsCheck);
            this.CharsLabel.Controls.Add(this.NumsCheck);
            this.CharsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.CharsLabel.Location = new System.Drawing.Point(136, 12);
            this.CharsLabel.Name = "CharsLabel";
            this.CharsLabel.Size = new System.Drawing.Size(239, 105);
            this.CharsLabel.TabIndex = 2;
            this.CharsLabel.TabStop = false;
            this.CharsLabel.Text = "Jelszóban szereplő karakterek";
            // 
            // GeneratePassword
            // 
            this.AcceptButton = this.GPOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.GPCancel;
            this.ClientSize = new System.Drawing.Size(378, 264);
            this.Controls.Add(this.CharsLabel);
            this.Controls.Add(this.LengthLabel);
            this.Controls.Add(this.Length);
            this.Controls.Add(this.PasswordLabel);
            this.Controls.Add(this.PasswordText);
            this.Controls.Add(this.Generate);
            this.Controls.Add(this.GPCancel);
            this.Controls.Add(this.GPOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "GeneratePassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Jelszó Generálás";
            this.CharsLabel.ResumeLayout(false);
            this.CharsLabel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
