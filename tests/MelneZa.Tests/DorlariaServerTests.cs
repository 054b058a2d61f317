using MeldeVik.Tests;
using MelneZa.melneZaUtils;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>M4: the accounting SDK session (DorlariaServer.LogIn / LogOff).</summary>
    public class DorlariaServerTests
    {
        [Fact]
        public void LogIn_parametreler_ve_kullanicinin_sifresiyle_oturum_acar()
        {
            Veri.Hazirla();
            using (var c = Db.Baglan())
            {
                var server = new DorlariaServer();
                Assert.Equal(-1, server.LogOff());

                // Year 0: the year comes from DORLARIA_YIL.
                Assert.Equal(1, server.LogIn("M5_GONDER", Veri.Sirket, 0, c));
                Assert.Equal("MIKRO5", server.DorlariaUserkodu);
                Assert.Equal("gizli", server.DorlariaSifre);
                // Cached credentials skip the user lookup.
                Assert.Equal(1, server.LogIn("M5_GONDER", Veri.Sirket, 2024, c));
                Assert.Equal(1, server.LogOff());
            }
        }

        [Fact]
        public void LogIn_eksik_sirket_kullanici_ve_cozulemeyen_sifrede_eksi_bir()
        {
            Veri.Hazirla();
            using (var c = Db.Baglan())
            {
                // No DORLARIA_VERITABANI for the company.
                Assert.Equal(-1, new DorlariaServer().LogIn("M5_GONDER", 5599, 2024, c));
                // No stored package credentials, and an unknown user.
                var server = new DorlariaServer();
                Assert.Equal(-1, server.LogIn("M5_YETKISIZ", Veri.Sirket, 2024, c));
                Assert.Null(server.DorlariaUserkodu);
                Assert.Equal(-1, new DorlariaServer().LogIn("M5_YOK", Veri.Sirket, 2024, c));
                // A stored password that does not decrypt: the package refuses the login.
                server = new DorlariaServer();
                Assert.Equal(-1, server.LogIn("M5_BOZUK", Veri.Sirket, 2024, c));
                Assert.Null(server.DorlariaUserkodu);
            }
        }
    }
}
