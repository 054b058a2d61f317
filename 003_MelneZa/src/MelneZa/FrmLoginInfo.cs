using System;
using System.Windows.Forms;

namespace MelneZa
{
    /// <summary>
    /// The accounting package's login details (user, password, year, database) for an SDK session.
    /// OK logs in with what is entered; the dialog closes with OK only when the login succeeds.
    /// </summary>
    public class FrmLoginInfo : Form
    {
        private myeDB.myeMainClass myeMain;

        public TextBox txtKullanicAdi;
        public TextBox txtPassword;
        public TextBox txtYil;
        public TextBox txtVeriTabani;
        private Button btnOk;
        private Button btnCancel;

        public FrmLoginInfo(myeDB.myeMainClass myeMain)
        {
            this.myeMain = myeMain;
            InitializeComponent();
        }

        /// <summary>
        /// A failed LogIn returns without closing, so the dialog stays open for another try.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int yil;
            // A year that does not parse leaves yil at 0, and that 0 is still passed to LogIn.
            int.TryParse(txtYil.Text, out yil);
            // The SDK signals failure with 0.
            if (myeMain.LogIn(txtVeriTabani.Text, yil, txtKullanicAdi.Text, txtPassword.Text) == 0)
                return;
            // OK is set only after LogIn succeeds. btnCancel and Esc give Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.txtKullanicAdi = new TextBox();
            this.txtPassword = new TextBox();
            this.txtYil = new TextBox();
            this.txtVeriTabani = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            string[] etiketler = { "Kullanıcı", "Şifre", "Yıl", "Veritabanı" };
            TextBox[] kutular = { txtKullanicAdi, txtPassword, txtYil, txtVeriTabani };
            for (int i = 0; i < kutular.Length; i++)
            {
                this.Controls.Add(new Label { Text = etiketler[i], Location = new System.Drawing.Point(12, 15 + i * 28), AutoSize = true });
                kutular[i].Location = new System.Drawing.Point(100, 12 + i * 28);
                kutular[i].Size = new System.Drawing.Size(180, 20);
                kutular[i].TabIndex = i;
                this.Controls.Add(kutular[i]);
            }
            this.txtPassword.UseSystemPasswordChar = true;
            this.btnOk.Location = new System.Drawing.Point(205, 128);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&Tamam";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(124, 128);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "İ&ptal";
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 165);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLoginInfo";
            this.Text = "Muhasebe Girişi";
            this.ResumeLayout(false);
        }
    }
}
