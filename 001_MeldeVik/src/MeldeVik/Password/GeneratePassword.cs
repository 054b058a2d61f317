using System;
using System.Windows.Forms;

namespace MeldeVik.Password {
    /// <summary>
    /// Jelszó generálására alkalmas ablak objektum.
    /// </summary>
    public partial class GeneratePassword : Form {
        /// <summary>
        /// A generálásnál használt jelszó mód objektum.
        /// Alapból csak számokat és kis illetve nagybetűket tartalmaz.
        /// </summary>
        private PasswordGenerator.PasswordModes
            Mode = PasswordGenerator.PasswordModes.FullSecurity;
        /// <summary>
        /// Státusz ellenőrző, a bemenetek ellenőrzésére.
        /// </summary>
        private StatusChecker SChecker = new StatusChecker();
        /// <summary>
        /// A kiválaszottak alapján minimálisan megadhat működőképességhez szükséges
        /// hosszúság.
        /// </summary>
        private int MinLen = 3;
        /// <summary>
        /// Elkészített jelszó
        /// </summary>
        public string Password { get { return PasswordText.Text; } }
        /// <summary>
        /// Alapértelmezett objektum létrehozó.
        /// Opciók alapból beállítva.
        /// </summary>
        public GeneratePassword() {
            // The designer checks all three boxes and sets Length to "6" before attaching the
            // handlers, so no handler runs during setup. Mode = FullSecurity and MinLen = 3 must
            // be kept in step with those defaults by hand.
            InitializeComponent();
            // Hibák figyelemmel kísérése
            SChecker.Add(Length.Name, true);
            SChecker.Add("Characters", true);
            // This fills PasswordText with a 6-character password before any check has run. The
            // PasswordText TextChanged handler then enables OK.
            Generate_Click(null, null);
        }
        /// <summary>
        /// Számok hozzáadása vagy elvétele.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumsCheck_CheckedChanged(object sender, EventArgs e) {
            if (NumsCheck.Checked) {
                Mode  |= PasswordGenerator.PasswordModes.Numbers;
                // MinLen counts the selected sets, one character each: all three checked gives 3,
                // and unchecking one gives 2.
                MinLen++;
            } else {
                // Subtracting removes exactly the flag added above, because the box was checked
                // and the bit is therefore set. This holds only if Numbers equals 1.
                Mode = (PasswordGenerator.PasswordModes) ((int) Mode - 1);
                MinLen--;
            }
            // Számok és betűk ellenőrzése:
            SChecker["Characters"] = NumsCheck.Checked | LCharsCheck.Checked | UCharsCheck.Checked;
            // Hosszúság ellenőrzése:
            try {
                // The mask "09" allows one or two digits, so lengths run from 0 to 99. An empty
                // box gives "" and a FormatException, which counts as invalid.
                SChecker[Length.Name] = Convert.ToInt32(Length.Text) >= MinLen;
            } catch (FormatException) {
                SChecker[Length.Name] = false;
            }
            Generate.Enabled = SChecker.Status;
        }
        /// <summary>
        /// Alap méretű betűk hozzáadása
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LCharsCheck_CheckedChanged(object sender, EventArgs e) {
            if (LCharsCheck.Checked) {
                Mode  |= PasswordGenerator.PasswordModes.LowerCharacters;
                MinLen++;
            } else {
                // As with numbers, this is valid only if LowerCharacters equals 2.
                Mode = (PasswordGenerator.PasswordModes) ((int) Mode - 2);
                MinLen--;
            }
            // Számok és betűk ellenőrzése:
            SChecker["Characters"] = NumsCheck.Checked | LCharsCheck.Checked | UCharsCheck.Checked;
            // Hosszúság ellenőrzése:
            try {
                SChecker[Length.Name] = Convert.ToInt32(Length.Text) >= MinLen;
            } catch (FormatException) {
                SChecker[Length.Name] = false;
            }
            Generate.Enabled = SChecker.Status;
        }
        /// <summary>
        /// Nagy betűk hozzáadása
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UCharsCheck_CheckedChanged(object sender, EventArgs e) {
            if (UCharsCheck.Checked) {
                Mode  |= PasswordGenerator.PasswordModes.UpperCharacters;
                MinLen++;
            } else {
                // As with numbers, this is valid only if UpperCharacters equals 4.
                Mode = (PasswordGenerator.PasswordModes) ((int) Mode - 4);
                MinLen--;
            }
            // Számok és betűk ellenőrzése:
            SChecker["Characters"] = NumsCheck.Checked | LCharsCheck.Checked | UCharsCheck.Checked;
            // Hosszúság ellenőrzése:
            try {
                SChecker[Length.Name] = Convert.ToInt32(Length.Text) >= MinLen;
            } catch (FormatException) {
                SChecker[Length.Name] = false;
            }
            Generate.Enabled = SChecker.Status;
        }
        /// <summary>
        /// Jelszó létrehozása.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Generate_Click(object sender, EventArgs e) {
            PasswordGenerator PGen = new PasswordGenerator();
            // This parse is not guarded. It relies on Generate being disabled whenever Length is
            // not a number; in the constructor it reads the designer default.
            PGen.Length = Convert.ToInt32(Length.Text);
            PGen.Mode   = Mode;
            PGen.Generate();
            PasswordText.Text = PGen.Password;
        }
        /// <summary>
        /// Hossz teszt a beolvasott adat Int-re cast-olhatóságára.
        /// MinLength tesztje a beolvasott adat MinLen feletti-ságára.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Length_TextChanged(object sender, EventArgs e) {
            try {
                // The length is rechecked against the current MinLen on every edit, so changing
                // the sets and the length in either order gives the same result.
                SChecker[Length.Name] = Convert.ToInt32(Length.Text) >= MinLen;
            } catch (FormatException) {
                SChecker[Length.Name] = false;
            }
            Generate.Enabled = SChecker.Status;
        }
        /// <summary>
        /// Az OK gomb csak akkor engedélyezett, ha van generált jelszó.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordText_TextChanged(object sender, EventArgs e) {
            // OK stays disabled until a password exists, so the dialog cannot close with OK and an
            // empty password.
            GPOk.Enabled = PasswordText.Text.Length > 0;
        }
    }
}
