using MelneZa.melneZaUtils;

namespace telteria
{
    /// <summary>
    /// Internal contract for a document sender: an Evrak number with a description, and
    /// EvrakGonder, which maps one DorlariaKomutArg to another.
    /// </summary>
    interface ITelteRia
    {
        int Evrak { get; set; }
        string EvrakDesc { get; set; }
        DorlariaKomutArg EvrakGonder(DorlariaKomutArg komutArgs);
    }
}
