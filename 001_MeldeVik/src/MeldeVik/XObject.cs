using System;
using System.Xml.Linq;

namespace MeldeVik
{
    /// <summary>
    /// Absztakt konfigurációs objektum.
    /// </summary>
    public class XObject
    {
        /// <summary>
        /// Az elem azonosítója.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Az elem értéke.
        /// </summary>
        public virtual object Value { get; set; }

        /// <summary>
        /// Az objektum azonosítóval és értékkel rendelkező element struktúra.
        /// </summary>
        public virtual XElement Xml { get; set; }

        /// <summary>
        /// Visszaadja az objektumot element xml formájában.
        /// </summary>
        /// <param name="Attribute">Ha igaz (def: false), akkor az Xml pröpertyben lévő elem attribútumként adja vissza, egyéb esetben elemként kapjuk vissza.</param>
        public virtual XElement Get(bool Attribute)
        {
            // This base returns Xml whatever Attribute is. Overrides decide what the flag changes.
            return this.Xml;
        }
    }
}
