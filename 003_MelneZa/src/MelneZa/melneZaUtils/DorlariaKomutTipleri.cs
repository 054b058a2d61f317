/*
 * Two enums with explicit integer values: TelteRiaTipleri has two members (0 and 63), and
 * DorlariaKomutTipleri has Yok = 0 followed by eight members numbered 1 to 8.
 */
namespace MelneZa.melneZaUtils
{
    public enum TelteRiaTipleri
    {
        AlisFaturasi = 0
        , SatisFaturasi = 63
    }

    public enum DorlariaKomutTipleri
    {
        Yok = 0
        , HizmetSatisFaturaGonder = 1
        , HizmetAlisFaturaGonder = 2
        , MalSatisFaturaGonder = 3
        , MalAlisFaturaGonder = 4
        , HizmetSatisIadeFaturaGonder = 5
        , HizmetAlisIadeFaturaGonder = 6
        , MalSatisIadeFaturaGonder = 7
        , MalAlisIadeFaturaGonder = 8
    }
}
