/*
 * Carries the header fields of a stock invoice through XmlSerializer. Each public property becomes
 * an unqualified element named after it, followed by repeated detail elements and an Aciklamalar
 * note list. Its cha_ fields match DorlariaRow's, except that cha_kasa_hizkod, cha_miktari and
 * cha_ebelge_cinsi are absent. The class stores values and never derives or validates them.
 * DorlariaFaturaMal holds these under repeated row elements.
 */
namespace telteria
{
    /// <summary>
    /// The single row of a stock invoice: the header's cha_* fields, with one detail per stock
    /// line.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DorlariaRowMal
    {
        /// <summary>
        /// Only the public properties reach the XML, and these private fields are their storage.
        /// The numeric fields stay 0 until set, and 0 is also what gets written for them.
        /// </summary>
        private int cha_satir_noField;
        private string cha_kasa_hizmetField;
        private string cha_d_cinsField;
        private decimal cha_d_kurField;
        private string cha_grupnoField;
        private decimal cha_altd_kurField;
        private string cha_tarihiField;
        private string cha_belge_tarihField;
        private string cha_aciklamaField;
        private decimal cha_vergi1Field;
        private decimal cha_vergi2Field;
        private decimal cha_vergi3Field;
        private decimal cha_vergi4Field;
        private string cha_vergipntrField;
        private int cha_Tevkifat_turuField;
        private decimal cha_tevkifat4105Field;
        private decimal cha_tevkifat491Field;
        private decimal cha_tevkifat3105Field;
        private decimal cha_tevkifat391Field;
        private decimal cha_tevkifat2105Field;
        private decimal cha_tevkifat291Field;
        private decimal cha_tevkifat_toplamField;
        private decimal cha_meblagField;
        private decimal cha_aratoplamField;
        private string cha_tipField;
        private string cha_normal_IadeField;
        private string cha_evrak_tipField;
        private string cha_evrakno_seriField;
        private string cha_evrakno_siraField;
        private string cha_kodField;
        private string cha_ciro_cari_koduField;
        private string cha_cari_cinsField;
        private string cha_tpozField;
        private string cha_vadeField;
        private int cha_firmanoField;
        private int cha_subenoField;
        private string cha_cinsiField;

        /// <summary>
        /// No name is passed to these XmlElement attributes, so each element is named exactly as
        /// its property. A rename changes the output, and incoming XML that still uses the old name
        /// is then ignored instead of being read into the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int cha_satir_no { get { return this.cha_satir_noField; } set { this.cha_satir_noField = value; } }

        /// <summary>
        /// Strings are emitted only when they are not null. A null drops the element, an empty
        /// string produces an empty element, and a missing element on input leaves the property
        /// null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_kasa_hizmet { get { return this.cha_kasa_hizmetField; } set { this.cha_kasa_hizmetField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_d_cins { get { return this.cha_d_cinsField; } set { this.cha_d_cinsField = value; } }

        /// <summary>
        /// Decimal text is written and parsed with invariant rules, so a rate of 1.25 appears as
        /// 1.25 in the XML whatever the thread culture is. No rounding is applied.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_d_kur { get { return this.cha_d_kurField; } set { this.cha_d_kurField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_grupno { get { return this.cha_grupnoField; } set { this.cha_grupnoField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_altd_kur { get { return this.cha_altd_kurField; } set { this.cha_altd_kurField = value; } }

        /// <summary>
        /// The date fields are strings, so the serializer neither checks nor reformats them. The
        /// receiver gets the caller's text exactly, in whatever format it was built.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_tarihi { get { return this.cha_tarihiField; } set { this.cha_tarihiField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_belge_tarih { get { return this.cha_belge_tarihField; } set { this.cha_belge_tarihField = value; } }

        /// <summary>
        /// This is one description string, separate from the Aciklamalar note list at the end of
        /// the row.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_aciklama { get { return this.cha_aciklamaField; } set { this.cha_aciklamaField = value; } }

        /// <summary>
        /// Tax values are plain stored decimals. Nothing here adds them into cha_meblag or
        /// cha_aratoplam, so the caller has to keep all of them consistent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_vergi1 { get { return this.cha_vergi1Field; } set { this.cha_vergi1Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_vergi2 { get { return this.cha_vergi2Field; } set { this.cha_vergi2Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_vergi3 { get { return this.cha_vergi3Field; } set { this.cha_vergi3Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_vergi4 { get { return this.cha_vergi4Field; } set { this.cha_vergi4Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_vergipntr { get { return this.cha_vergipntrField; } set { this.cha_vergipntrField = value; } }

        /// <summary>
        /// The element name keeps the capital T exactly, because XML names are case-sensitive.
        /// Being an int, the value is always written, and a non-numeric value on input makes
        /// deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int cha_Tevkifat_turu { get { return this.cha_Tevkifat_turuField; } set { this.cha_Tevkifat_turuField = value; } }

        /// <summary>
        /// These tevkifat amounts and cha_tevkifat_toplam have separate setters, and the total is
        /// never computed from the six parts.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat4105 { get { return this.cha_tevkifat4105Field; } set { this.cha_tevkifat4105Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat491 { get { return this.cha_tevkifat491Field; } set { this.cha_tevkifat491Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat3105 { get { return this.cha_tevkifat3105Field; } set { this.cha_tevkifat3105Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat391 { get { return this.cha_tevkifat391Field; } set { this.cha_tevkifat391Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat2105 { get { return this.cha_tevkifat2105Field; } set { this.cha_tevkifat2105Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat291 { get { return this.cha_tevkifat291Field; } set { this.cha_tevkifat291Field = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_tevkifat_toplam { get { return this.cha_tevkifat_toplamField; } set { this.cha_tevkifat_toplamField = value; } }

        /// <summary>
        /// The caller supplies this amount. No detail entry feeds into it here, so any total across
        /// the details has to be computed before serializing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_meblag { get { return this.cha_meblagField; } set { this.cha_meblagField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal cha_aratoplam { get { return this.cha_aratoplamField; } set { this.cha_aratoplamField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_tip { get { return this.cha_tipField; } set { this.cha_tipField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_normal_Iade { get { return this.cha_normal_IadeField; } set { this.cha_normal_IadeField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_evrak_tip { get { return this.cha_evrak_tipField; } set { this.cha_evrak_tipField = value; } }

        /// <summary>
        /// Series and sequence stay strings, so a sequence like 00042 keeps its zeros. The two
        /// values are never combined here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_evrakno_seri { get { return this.cha_evrakno_seriField; } set { this.cha_evrakno_seriField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_evrakno_sira { get { return this.cha_evrakno_siraField; } set { this.cha_evrakno_siraField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_kod { get { return this.cha_kodField; } set { this.cha_kodField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_ciro_cari_kodu { get { return this.cha_ciro_cari_koduField; } set { this.cha_ciro_cari_koduField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_cari_cins { get { return this.cha_cari_cinsField; } set { this.cha_cari_cinsField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_tpoz { get { return this.cha_tpozField; } set { this.cha_tpozField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_vade { get { return this.cha_vadeField; } set { this.cha_vadeField = value; } }

        /// <summary>
        /// The company and branch numbers are ints, so they are always present in the XML and are 0
        /// when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int cha_firmano { get { return this.cha_firmanoField; } set { this.cha_firmanoField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int cha_subeno { get { return this.cha_subenoField; } set { this.cha_subenoField = value; } }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cha_cinsi { get { return this.cha_cinsiField; } set { this.cha_cinsiField = value; } }

        /// <summary>
        /// This field is declared among the properties, but because it is private it has no effect
        /// on the XML layout.
        /// </summary>
        private DorlariaRowDetail[] detailField;

        /// <summary>
        /// This uses XmlElement rather than XmlArray, so each entry is written as its own detail
        /// element directly inside row, with no wrapper. A null or empty array writes no detail
        /// elements, and reading a row that has none leaves this property null rather than an empty
        /// array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("detail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DorlariaRowDetail[] detail { get { return this.detailField; } set { this.detailField = value; } }

        private TelteRiaAciklamalarAciklama[] aciklamalarField;

        /// <summary>
        /// This is written as an Aciklamalar wrapper with one Aciklama child per entry, each
        /// holding that entry's Value as text. A null array omits the wrapper, an empty array
        /// writes it empty, and null entries are skipped because IsNullable is false.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Aciklama", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public TelteRiaAciklamalarAciklama[] Aciklamalar { get { return this.aciklamalarField; } set { this.aciklamalarField = value; } }
    }
}
