using System;
using System.Xml.Linq;

namespace MeldeVik {
    /// <summary>
    /// StatusItem egy elemet tárol egy Name, and Status tagokban.
    /// A Name string típusú, és eltárolja a elem nevét,
    /// a Status, pedig eltárolja az elem állapotát valamilyen állapottartó vezérlés számára.
    /// Létrehozva egy StatusItem objektumot el kell látni a Name tag-et a megfelelő értékkel,
    /// a Status tagot viszont létrehozás után nem kell beállítani,
    /// mivel alapbból false értéket ad neki. Azonban természetesen, ha Status értéket 
    /// is szeretnénk hogy tárolja, akkor azt a Status tagban kell beállítani, 
    /// 
    /// Amennyiben valamilyen hiba történik a programozó elnik a beállítás során,
    /// kivételt dob.
    /// </summary>
    public class StatusItem {
        /// <summary>
        /// Root XML tag.
        /// </summary>
        public static readonly string XRoot = "StatusItem";
        /// <summary>
        /// Name XML tag.
        /// </summary>
        public static readonly string XName = "Name";
        /// <summary>
        /// Status XML tag.
        /// </summary>
        public static readonly string XStatus = "Status";
        /// <summary>
        /// Az elem nevének tárolója.
        /// </summary>
        private string _Name { get; set; }
        /// <summary>
        /// Az elem státuszának tárolója. Alapértelmezett értéke false.
        /// </summary>
        private bool _Status { get; set; }
        /// <summary>
        /// Setter függvény a Name tagnak. Elemek neve csak nem üres string tipusú lehet.
        /// </summary>
        public string Name {
            get { return _Name; }
            set {
                // Null and empty names raise different exception types, so callers must catch
                // both. The parameterless constructor is the only way to leave Name null.
                if (value == null) throw new Exception("Az elem neve nem lehet null.");
                if (value == "")   throw new StatusCheckerException("Az elem neve nem lehet üres.");
                _Name = value;
            }
        }
        /// <summary>
        /// Setter függvény a Status tagnak. Státuszok csak boolean típusúak lehetnek.
        /// Alapértelmezett értéke false.
        /// </summary>
        public bool Status {
            get { return _Status;  }
            set { _Status = value; }
        }
        /// <summary>
        /// Az objektum tartalmának XElement-é konvertálása.
        /// A tartalmak betöltéséhez lásd a Set() metódust.
        /// </summary>
        public XElement XElement {
            // Reading this throws while Name is still unset.
            get { return GetXElement(); }
            set { Set(value); }
        }
        /// <summary>
        /// Alapértelmezett, paraméter nélküli konstruktor.
        /// Az elem neve null, a státusza false lesz.
        /// </summary>
        public StatusItem() { }
        /// <summary>
        /// Alapértelmezett konstruktor. Beállítja a Name tag értékét, a Status-át
        /// viszont nem, mivel ez alapból false értéket kap. Amennyiben szükséges
        /// lehet módosítani.
        /// </summary>
        /// <param name="Name">Elem neve. Nem lehet null sem üres string.</param>
        public StatusItem(string Name) : this(Name, false) { }
        /// <summary>
        /// Alapértelmezett konstruktor. Beállítja az elem nevét és státuszát is.
        /// </summary>
        /// <param name="Name">Elem neve. Nem lehet null sem üres string.</param>
        /// <param name="Status">Elem státusza. Alapból false értéket kap.</param>
        public StatusItem(string Name, bool Status) {
            this.Name   = Name;
            this.Status = Status;
        }
        /// <summary>
        /// XElement-ből létrehoz egy StatusItem objektumot.<br />
        /// A XElement megkell feleljen a StatusItem szerkezetének.<br />
        /// A GetXElement() metódus kimenetével megegyezik.
        /// </summary>
        /// <param name="e">Az elem leírását tartalmazó XElement objektum.</param>
        public StatusItem(XElement e) {
            XElement = e;
        }
        /// <summary>
        /// XElement objektum tartalmának betöltése az objektum tartalmába.
        /// </summary>
        /// <param name="e">A XElement elem, aminek a tartalma betöltődik.</param>
        private void Set(XElement e) {
            // The full element name must equal "StatusItem", so a namespaced element fails. A null
            // e throws NullReferenceException here, before the try block.
            if (e.Name.ToString() != XRoot) throw new Exception("Az XElement nem megfelelő formátumú.");
            try {
                // A missing child makes Element return null and .Value throw, which is reported as
                // a format error. An empty Name child throws from the setter and is not caught
                // here. Name is assigned before Status is parsed, so a bad Status value leaves the
                // new Name in place.
                Name   = e.Element(XName).Value;
                // This accepts "true" or "false" in any case. GetXElement writes "true" or
                // "false", so its own output always reads back.
                Status = Convert.ToBoolean(e.Element(XStatus).Value);
            } catch (NullReferenceException) {
                throw new Exception("Az XElement nem megfelelő formátumú.");
            } catch (FormatException) {
                throw new Exception("Az XElement Status elemének értéke nem boolean típusú."); 
            }
        }
        /// <summary>
        /// Az objektum tartalma XElement formában.
        /// </summary>
        /// <returns></returns>
        public XElement GetXElement() {
            // This is reachable only after the parameterless constructor. Both sides are
            // evaluated, which does no harm because == handles null.
            if (Name == null | Name == "") throw new Exception("Az elem neve még nem lett beállítva.");
            // The output has the form
            // <StatusItem><Name>a</Name><Status>false</Status></StatusItem>, which is the shape
            // Set expects.
            return new XElement(XRoot,
                new XElement(XName,   Name),
                new XElement(XStatus, Status)
            );
        }
        /// <summary>
        /// Az elem nevét adja vissza.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Returns null for an item built with the parameterless constructor.
            return Name;
        }
    }
}
