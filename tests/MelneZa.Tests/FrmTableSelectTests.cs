/*
 * Drives the table picker without a user. Sec opens the dialog modally, and its Shown handler
 * picks a list entry by its exact text and presses the accept button, so ShowDialog returns OK.
 * The test then reads the chosen table number and name from the dialog.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>M3: the table picker dialog.</summary>
    public class FrmTableSelectTests
    {
        static FrmTableSelect Sec(string tablo)
        {
            var f = new FrmTableSelect();
            f.Shown += (s, e) =>
            {
                var liste = f.Controls.OfType<ListBox>().Single();
                // With a null name nothing is selected here, so the dialog returns the entry it
                // starts on, which the second case expects to be table 0, MUHASEBE_HESAP_PLANI.
                if (tablo != null)
                    liste.SelectedIndex = liste.FindStringExact(tablo);
                ((Button)f.AcceptButton).PerformClick();
            };
            Assert.Equal(DialogResult.OK, f.ShowDialog());
            return f;
        }

        [Fact]
        public void Secilen_tablonun_numarasi_ve_adi_doner()
        {
            // After the four unused numbers the list position (216) and the table number differ.
            using (var f = Sec("CARI_MUSTAHSIL_TANIMLARI"))
            {
                Assert.Equal(220, f.SelectedTableNo);
                Assert.Equal("CARI_MUSTAHSIL_TANIMLARI", f.SelectedTableName);
            }
            using (var f = Sec(null))
            {
                Assert.Equal(0, f.SelectedTableNo);
                Assert.Equal("MUHASEBE_HESAP_PLANI", f.SelectedTableName);
            }
        }
    }
}
