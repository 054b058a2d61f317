/*
 * Checks MyFunctions' lenient conversions of database values, its SQL literal builders and its
 * amount-in-words, together with SifreUtils' and GuvenlikUtil's encryption and hashing, all under
 * the tr-TR culture the constructor sets. The conversions give a default instead of throwing; the
 * hashing tests also pin which bad inputs do throw.
 */
using System;
using System.Globalization;
using System.Threading;
using MeldeVik.utils;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>The library's conversions, SQL literals and secrets, as their callers use them.</summary>
    public class MyFunctionsTests
    {
        public MyFunctionsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
        }

        [Fact]
        public void Donusumler_veritabani_degerlerini_okur_okuyamazsa_varsayilani_verir()
        {
            // Under tr-TR "12,7" reads as 12.7 and becomes 12, truncated rather than rounded.
            Assert.Equal(12, MyFunctions.TamSayiOlarak((object)12L));
            Assert.Equal(12, "12".TamSayiOlarak());
            Assert.Equal(12, "12,7".TamSayiOlarak());
            Assert.Equal(0, DBNull.Value.TamSayiOlarak());
            // BelgeUtils hands it a document type's name.
            Assert.Equal(-1, MyFunctions.TamSayiOlarak("Satış Faturası", -1));
            // With a nullable default, DBNull gives null.
            Assert.Null(MyFunctions.TamSayiOlarak(DBNull.Value, (int?)null));

            // "yok" can't be read, so the given default 7 comes back.
            Assert.Equal(1.5m, "1,5".OndalikSayiOlarak());
            Assert.Equal(7m, MyFunctions.OndalikSayiOlarak("yok", 7m));
            Assert.Equal("", DBNull.Value.MetinOlarak());
            Assert.Null(DBNull.Value.TarihOlarak());
            // Day.month.year text reads as a date under tr-TR.
            Assert.Equal(new DateTime(2024, 3, 31), "31.03.2024".TarihOlarak());
            // DBNull gives the default true, while 0 gives false whatever the default; whitespace
            // counts as empty and 0 does not.
            Assert.True(MyFunctions.BoolOlarak(DBNull.Value, true));
            Assert.False(MyFunctions.BoolOlarak(0, true));
            Assert.True(MyFunctions.DegerBosmu(" "));
            Assert.False(MyFunctions.DegerBosmu(0));
        }

        [Fact]
        public void SQL_metinleri_tirnaklanir_ve_kacirilir()
        {
            // EscapeText doubles both quotes and backslashes and wraps the result in quotes; null,
            // or "" when passed 1, gives an unquoted null.
            Assert.Equal(@"'O''Neil \\ A'", @"O'Neil \ A".EscapeText());
            Assert.Equal("null", ((string)null).EscapeText());
            Assert.Equal("null", "".EscapeText(1));
            // SQLEscapeText doubles quotes but keeps backslashes as they are; false leaves off the
            // outer quotes.
            Assert.Equal(@"'O''Neil \ A'", MyFunctions.SQLEscapeText(@"O'Neil \ A"));
            Assert.Equal("O''Neil", MyFunctions.SQLEscapeText("O'Neil", false));
            // Date-times come out quoted as year-month-day hours:minutes:seconds, and a null value
            // gives the passed "null". SQLTarih is unquoted, and SQLDecimal uses a dot even under
            // tr-TR.
            Assert.Equal("'2024-03-05 07:08:09'", MyFunctions.SQLTarihSaat(new DateTime(2024, 3, 5, 7, 8, 9), 1, "null", 0));
            Assert.Equal("null", MyFunctions.SQLTarihSaat(null, 1, "null", 0));
            Assert.Equal("2024-03-05", new DateTime(2024, 3, 5).SQLTarih(0));
            Assert.Equal("1.25", MyFunctions.SQLDecimal(1.25m));
        }

        [Fact]
        public void Tutar_yaziyla_okunur()
        {
            // 1250.5 with two decimals reads as thousand, two hundred, fifty TL and fifty kuruş,
            // with the words joined without spaces.
            Assert.Equal("BinİkiYüzElliTLElliKrş", MyFunctions.sayioku(1250.5, "TL", "Krş", 2));
            Assert.Equal("SıfırTL", MyFunctions.sayioku(0, "TL", "Krş", 2));
        }

        [Fact]
        public void Sifreleme_cozulur_bozuk_metin_cozulmez()
        {
            string baglanti = "Host=127.0.0.1;Port=5432;Username=ali";
            // The result differs from the input and decrypts back to it; text that is not
            // encrypted gives null.
            string sifreli = SifreUtils.sifrele(baglanti);
            Assert.NotEqual(baglanti, sifreli);
            Assert.Equal(baglanti, SifreUtils.SifreCoz(sifreli));
            Assert.Null(SifreUtils.SifreCoz("bozuk metin"));
        }

        [Fact]
        public void Parola_ozeti_dogrulanir()
        {
            // Verification is case-sensitive; a valid base64 value that is not a HashPassword
            // result gives false, while text that is not base64 throws FormatException and a null
            // password throws ArgumentNullException.
            string ozet = SifreUtils.HashPassword("gizli");
            Assert.True(SifreUtils.VerifyHashedPassword(ozet, "gizli"));
            Assert.False(SifreUtils.VerifyHashedPassword(ozet, "Gizli"));
            Assert.False(SifreUtils.VerifyHashedPassword(Convert.ToBase64String(new byte[10]), "gizli"));
            Assert.Throws<FormatException>(() => SifreUtils.VerifyHashedPassword("%%%", "gizli"));
            Assert.Throws<ArgumentNullException>(() => SifreUtils.VerifyHashedPassword(ozet, null));
        }

        [Fact]
        public void EncPasswd_md5_onaltilik_verir()
        {
            // Expects a 32-character lowercase hexadecimal digest; null throws
            // ArgumentNullException.
            Assert.Equal("9098b617171e5464c43a69093fed6963", GuvenlikUtil.EncPasswd("abc"));
            Assert.Throws<ArgumentNullException>(() => GuvenlikUtil.EncPasswd(null));
        }
    }
}
