/*
 * An XObject that keeps one element's name and text value, read from an XElement and rebuilt into
 * a new one.
 */
using System;
using System.Xml.Linq;

namespace MeldeVik
{
    public class XItem : XObject
    {
        public override XElement Xml
        {
            get { return Get(true); }
            set { Set(value); }
        }

        public XItem() : base() { }
        public XItem(XElement x) : this() { Set(x); }

        public void Set(XElement x)
        {
            // Only the name and Value are copied, so attributes are dropped and Value holds the
            // concatenated text of any descendants.
            this.Name = x.Name.ToString();
            this.Value = x.Value;
        }

        public override XElement Get(bool Attribute)
        {
            XElement x = new XElement(this.Name, this.Value);
            // For example, an element a with text 1 comes back with a type attribute of item
            // added.
            if (Attribute) x.SetAttributeValue("type", "item");
            return x;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
