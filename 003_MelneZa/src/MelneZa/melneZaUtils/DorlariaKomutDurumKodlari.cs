/*
 * Command status codes with explicit integer values, declared out of numeric order.
 */
namespace MelneZa.melneZaUtils
{
    public enum DorlariaKomutDurumKodlari
    {
        Talep = 10
        ,Operasyon = 20
        ,Basarili = 40
        , Basarisiz = 30
        , Iptal = 5
    }
}
