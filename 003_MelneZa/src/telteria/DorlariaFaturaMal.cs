namespace telteria
{
    using MelneZa.melneZaUtils;

    /// <summary>
    /// A stock invoice document: one row holding the lines as its details. Sent by
    /// DorlariaKomutUtils, which builds and imports it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Dorlaria", Namespace = "", IsNullable = false)]
    public class DorlariaFaturaMal : DorlariaFatura
    {
        private DorlariaRowMal[] rowField;

        [System.Xml.Serialization.XmlElementAttribute("row", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DorlariaRowMal[] row { get { return this.rowField; } set { this.rowField = value; } }

        public override DorlariaKomutArg EvrakGonder(DorlariaKomutArg komutArgs)
        {
            return new DorlariaKomutUtils().HizmetFaturasiGonder(komutArgs);
        }
    }
}
