/*
 * Checks standalone WinForms and helper components through their public members: the link and logo
 * controls' defaults, the XML an XData subclass builds from its properties and saves, Percent's
 * rounding, and that JFW stays inert when no screen reader answers.
 */
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using MeldeVik;
using MeldeVik.Forms;
using MeldeVik.Jaws;
using MeldeVik.Math;
using Xunit;

namespace Components.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void Link_controls_show_their_default_address_and_the_logo_its_image()
        {
            AsUrl url = new AsUrl();
            AsEmail email = new AsEmail();
            Assert.Equal("http://www.obrarel.example", url.Url);
            Assert.Equal("http://www.obrarel.example", url.Text);
            Assert.Equal("info@support.example", email.EmailAddress);
            Assert.Equal("info@support.example", email.Text);
            // Text follows EmailAddress, so assigning the address also changes the shown text.
            email.EmailAddress = "iroda@example.com";
            Assert.Equal("iroda@example.com", email.Text);

            using (AsLogo logo = new AsLogo())
            {
                // The logo must hold exactly one child control, a PictureBox; Assert.Single fails
                // on zero or several.
                PictureBox box = Assert.IsType<PictureBox>(Assert.Single(logo.Controls.Cast<Control>()));
                Assert.Equal(new Size(88, 27), box.Image.Size);
                Assert.False(logo.TabStop);
            }
        }

        class Settings : XData
        {
            public Settings() : base("Settings") { }
            public string Server { get; set; }
            public int Port { get; set; }
            public string Note { get; set; }
            public void SaveTo(string file) { Save(file); }
        }

        [Fact]
        public void XData_builds_its_xml_from_the_public_properties_and_saves_it()
        {
            Settings s = new Settings { Server = "db1", Port = 5432 };
            // Elements follow the property declaration order, the int is written as plain digits,
            // and the null Note still yields an empty element instead of being left out.
            Assert.Equal("<Settings><Server>db1</Server><Port>5432</Port><Note /></Settings>", s.GetXml().ToString(SaveOptions.DisableFormatting));

            s.Port = 5433;
            string file = Path.GetTempFileName();
            s.SaveTo(file);
            Assert.Equal("5433", XElement.Load(file).Element("Port").Value);
            File.Delete(file);
        }

        [Fact]
        public void IsWhatPercentOf_rounds_halves_to_even()
        {
            // Worked ties: 1 of 8 is 12.5, which goes to 12, and 3 of 8 is 37.5, which goes to 38,
            // so halves land on the even neighbour; 3 of 2 shows that results above 100 are kept.
            Assert.Equal(25, Percent.IsWhatPercentOf(1, 4));
            Assert.Equal(12, Percent.IsWhatPercentOf(1, 8));
            Assert.Equal(38, Percent.IsWhatPercentOf(3, 8));
            Assert.Equal(150, Percent.IsWhatPercentOf(3, 2));
        }

        [Fact]
        public void JFW_stays_disabled_and_silent_without_the_screen_reader()
        {
            Assert.False(JFW.Check());
            Assert.False(JFW.Enabled);
            // With the reader off, Say and Stop only have to return without throwing.
            JFW.Say("Jelszó");
            JFW.Stop();
        }
    }
}
