/*
 * Abstract base holding an integer value and its description for XML serialization, with each
 * subclass supplying how a command argument is turned into a result.
 */
namespace telteria {
    using System.Xml.Serialization;
    using MelneZa.melneZaUtils;
    
    
    public abstract class DorlariaFatura : ITelteRia {
        
        private int evrakField;
        
        private string evrakDescField;
        
        /// <summary>
        /// Unqualified form makes XmlSerializer write this element with no namespace, and the
        /// setter stores any value unchecked.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Evrak {
            get {
                return this.evrakField;
            }
            set {
                this.evrakField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EvrakDesc {
            get {
                return this.evrakDescField;
            }
            set {
                this.evrakDescField = value;
            }
        }
        
        /// <summary>
        /// Each concrete subclass decides how the argument is handled and what comes back.
        /// </summary>
        public abstract DorlariaKomutArg EvrakGonder(DorlariaKomutArg komutArgs);
    }
}
