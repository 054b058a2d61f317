namespace telteria
{
    using MelneZa.melneZaUtils;

    /// <summary>
    /// A service invoice document: one row per invoice line. Sent by DorlariaKomutUtils, which
    /// builds and imports it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Dorlaria", Namespace = "", IsNullable = false)]
    public class DorlariaFaturaHizmet : DorlariaFatura
    {
        private DorlariaRow[] rowField;

        [System.Xml.Serialization.XmlElementAttribute("row", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DorlariaRow[] row { get { return this.rowField; } set { this.rowField = value; } }

        public override DorlariaKomutArg EvrakGonder(DorlariaKomutArg komutArgs)
        {
            return new DorlariaKomutUtils().HizmetFaturasiGonder(komutArgs);
        }
    }
}
