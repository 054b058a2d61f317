namespace telteria
{
    /// <summary>
    /// One note line of a row (Aciklamalar/Aciklama); the line is the element's text.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TelteRiaAciklamalarAciklama
    {
        private string valueField;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get { return this.valueField; } set { this.valueField = value; } }
    }
}
