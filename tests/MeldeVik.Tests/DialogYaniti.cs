using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Answers the modal dialogs (message boxes, the print dialog) the code under test opens on this
    /// thread: clicks the button with the given text, or else closes the dialog with the given result.
    /// Keeps the titles of the dialogs it answered.
    /// </summary>
    public sealed class DialogYaniti : IDisposable
    {
        readonly Timer zamanlayici = new Timer { Interval = 200 };
        public readonly List<string> Basliklar = new List<string>();

        public DialogYaniti(DialogResult sonuc, string dugme = null)
        {
            zamanlayici.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    Basliklar.Add(f.Text);
                    Button b = dugme == null ? null : Dugmeler(f).FirstOrDefault(x => x.Text == dugme);
                    if (b != null) b.PerformClick();
                    else f.DialogResult = sonuc;
                }
            };
            zamanlayici.Start();
        }

        static IEnumerable<Button> Dugmeler(Control c)
        {
            foreach (Control x in c.Controls)
            {
                if (x is Button b) yield return b;
                foreach (Button y in Dugmeler(x)) yield return y;
            }
        }

        public void Dispose()
        {
            zamanlayici.Stop();
            zamanlayici.Dispose();
        }
    }
}
