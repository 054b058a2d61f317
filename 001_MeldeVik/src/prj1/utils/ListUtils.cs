using System.Data;

namespace prj1.utils
{
    public class ListUtils
    {
        /// <summary>
        /// One item of a combo box or grid combo column filled from a query: Deger is the value,
        /// Metin the text shown; combo boxes bind to them by name.
        /// </summary>
        public class DBCombolistItem
        {
            public object Deger { get; set; }
            public string Metin { get; set; }
            /// <summary>The value as text, for lists keyed by strings.</summary>
            public string StrDeger { get { return _isNull || Deger == null ? null : Deger.ToString(); } }
            public string str2;
            public string str3;
            public bool DbNullKullan;
            public bool _isNull;
            public DbType degerTipi;

            public override string ToString()
            {
                return Metin;
            }
        }
    }
}
