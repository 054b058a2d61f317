/*
 * Tests PasswordGenerator in every mode and drives the GeneratePassword dialog through its private
 * controls. Each mode must give a password of the set length drawn only from its pool, holding at
 * least one character of each class in the pool, with EncPassword equal to the SHA-512 hex of the
 * password's UTF-8 bytes. The dialog test reaches its controls by field name through reflection,
 * so it depends on those private field names.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using MeldeVik.Password;
using Xunit;

namespace Components.Tests
{
    public class PasswordTests
    {
        /// <summary>
        /// These are the pools the generator is expected to draw from; a mode's pool is its classes
        /// joined, so a class counts as chosen when its whole string appears in the pool.
        /// </summary>
        const string Nums = "0123456789", Lower = "abcdefghijklmnopqrstyxz", Upper = "ABCDEFGHIJKLMNOPQRSTXYZ";

        [Theory]
        [InlineData(PasswordGenerator.PasswordModes.Numbers, Nums)]
        [InlineData(PasswordGenerator.PasswordModes.LowerCharacters, Lower)]
        [InlineData(PasswordGenerator.PasswordModes.UpperCharacters, Upper)]
        [InlineData(PasswordGenerator.PasswordModes.LowerCharactersWithNumbers, Nums + Lower)]
        [InlineData(PasswordGenerator.PasswordModes.CharactersOnly, Lower + Upper)]
        [InlineData(PasswordGenerator.PasswordModes.FullSecurity, Nums + Lower + Upper)]
        public void Generate_makes_a_password_of_the_length_from_every_chosen_class_only(PasswordGenerator.PasswordModes mode, string pool)
        {
            PasswordGenerator gen = new PasswordGenerator { Length = 5, Mode = mode };
            gen.Generate();

            Assert.Equal(5, gen.Password.Length);
            Assert.All(gen.Password, c => Assert.Contains(c, pool));
            foreach (string set in new[] { Nums, Lower, Upper }.Where(s => pool.Contains(s)))
                Assert.Contains(gen.Password, c => set.IndexOf(c) >= 0);
            using (SHA512 sha = SHA512.Create())
            {
                string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(gen.Password))).Replace("-", "");
                // Hex letter case is not fixed, so the comparison ignores it.
                Assert.Equal(hex, gen.EncPassword, StringComparer.OrdinalIgnoreCase);
            }
        }

        static T Get<T>(GeneratePassword form, string field)
        {
            // GetField returns null for an unknown name, so a renamed control makes this throw
            // instead of returning a default.
            return (T)typeof(GeneratePassword).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void Dialog_generates_by_its_boxes_and_length_and_allows_OK_only_with_a_password()
        {
            using (GeneratePassword form = new GeneratePassword())
            {
                form.Show();
                Button generate = Get<Button>(form, "Generate");
                MaskedTextBox length = Get<MaskedTextBox>(form, "Length");

                // opens with a 6-character password of all three classes, OK enabled
                Assert.Equal(6, form.Password.Length);
                Assert.True(Get<Button>(form, "GPOk").Enabled);

                Get<CheckBox>(form, "NumsCheck").Checked = false;
                Get<CheckBox>(form, "UCharsCheck").Checked = false;
                // With numbers and upper case off only lower case remains, so all twelve
                // characters must come from a to z.
                length.Text = "12";
                Assert.True(generate.Enabled);
                generate.PerformClick();
                Assert.Matches("^[a-z]{12}$", form.Password);

                // a length below the number of chosen classes, an empty length or no class: no Generate
                Get<CheckBox>(form, "NumsCheck").Checked = true;
                // Two classes are now chosen, so a length of 1 can't hold one of each and Generate
                // turns off, while 4 can.
                length.Text = "1";
                Assert.False(generate.Enabled);
                length.Text = "";
                Assert.False(generate.Enabled);
                length.Text = "4";
                Assert.True(generate.Enabled);
                Get<CheckBox>(form, "NumsCheck").Checked = false;
                Get<CheckBox>(form, "LCharsCheck").Checked = false;
                Assert.False(generate.Enabled);

                // Clearing the password box disables OK even though a password was generated
                // earlier.
                Get<TextBox>(form, "PasswordText").Text = "";
                Assert.False(Get<Button>(form, "GPOk").Enabled);
            }
        }
    }
}
