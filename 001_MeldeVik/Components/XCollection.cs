using System.Collections.Generic;
using System.Xml.Linq;

namespace MeldeVik
{
    /// <summary>
    /// A named collection of XItems (XData's snapshot of its public properties): setting a name
    /// adds an item or replaces its value; Get gives one element holding the items in the order
    /// they were first set.
    /// </summary>
    public class XCollection : XObject
    {
        private List<XItem> _Items = new List<XItem>();

        public XCollection(string name)
        {
            Name = name;
        }

        public object this[string name]
        {
            set
            {
                XItem item = _Items.Find(x => x.Name == name);
                if (item == null)
                {
                    item = new XItem { Name = name };
                    _Items.Add(item);
                }
                item.Value = value;
            }
        }

        public override XElement Get(bool Attribute)
        {
            // Attribute true marks the element type="collection" and its items type="item".
            XElement x = new XElement(Name);
            if (Attribute) x.SetAttributeValue("type", "collection");
            foreach (XItem item in _Items)
            {
                x.Add(item.Get(Attribute));
            }
            return x;
        }
    }
}
