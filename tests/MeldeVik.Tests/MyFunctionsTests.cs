using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    public class MyFunctionsTests
    {
        [Fact]
        public void TamSayiOlarak_metni_okuyamazsa_varsayilani_verir()
        {
            Assert.Equal(12, MyFunctions.TamSayiOlarak("12"));
            Assert.Equal(-1, MyFunctions.TamSayiOlarak("Fatura", -1));
        }
    }
}
