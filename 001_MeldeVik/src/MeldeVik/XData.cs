using System;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace MeldeVik
{
    /// <summary>
    /// XCollection segédosztály XSettings-hez és XParams számára.
    /// </summary>
    public class XData
    {
        /// <summary>
        /// XData példány neve.
        /// </summary>
        protected string Name { get; set; }

        /// <summary>
        /// Az általános beállításokat tartalmazó XLM.
        /// </summary>
        protected XElement Xml { get { return Get(); } }

        /// <summary>
        /// Létrehozza az XData példányát. Ebben az osztályban tárólhatók általános 
        /// beállítások.
        /// </summary>
        /// <param name="name">XCollection név.</param>
        public XData(string name)
        {
            Name = name;
        }

        /// <summary>
        /// A példányban tárolt általános beállítások.
        /// </summary>
        /// <returns>Az általános beállításokat tartalmazó XML.</returns>
        protected XElement Get()
        {
            // Rebuilt on every call, so Xml, GetXml and Save always reflect current property
            // values.
            XCollection xc = new XCollection(Name);
            // GetType() is the runtime type, so public properties of derived classes are
            // collected; protected Name and Xml are not.
            foreach (PropertyInfo pi in GetType().GetProperties())
            {   // publikus property-k összegyüjtése
                // A throwing getter aborts the whole snapshot.
                xc[pi.Name] = pi.GetValue(this, null);
            }
            return xc.Get(false);
        }

        /// <summary>
        /// Az általános beállítások mentése.
        /// </summary>
        /// <param name="fname">File név.</param>
        protected void Save(String fname)
        {
            // An existing file at fname is overwritten.
            Xml.Save(fname);
        }

        /// <summary>
        /// Az általános beállítások XML formátumban.
        /// </summary>
        /// <returns>Az általános beállításokat tartalmazó XML.</returns>
        public XElement GetXml()
        {
            return Xml;
        }
    }
}
