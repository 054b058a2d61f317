
/*
 * Carries one command with its inputs and results between a caller and whatever handles it. The
 * command type, master id, database connection, DataSet and Genel reference go in. The result
 * code, message, uuid and user code are settable fields that either side can fill.
 */
using System.Data;

namespace MelneZa.melneZaUtils
{
    public class DorlariaKomutArg
    {
        private DorlariaKomutTipleri komut;
        private Npgsql.NpgsqlConnection conn;
        private int zalrilioMasterId;
        private DataSet ds;        
        private int sonuc;
        private string mesaj;
        private string uuid;
        private string userkodu;
        public prj1.utils.Genel genel { get; set; }
        public DorlariaKomutTipleri Komut
        {
            get { return komut; }
            set { komut = value; }
        }

        public Npgsql.NpgsqlConnection Conn
        {
            get { return conn; }
            set { conn = value; }
        }

        public int ZalrilioMasterId
        {
            get { return zalrilioMasterId; }
            set { zalrilioMasterId = value; }
        }

        public DataSet DataSet
        {
            get { return ds; }
            set { ds = value; }
        }

        /// <summary>
        /// Only the command and master id are set here, and the connection, DataSet, genel and
        /// every result field stay null or 0 until assigned.
        /// </summary>
        public DorlariaKomutArg(DorlariaKomutTipleri komut
            , int zalrilioMasterId)
        {
            this.komut = komut;
            this.zalrilioMasterId = zalrilioMasterId;
        }

        public int Sonuc
        {
            get { return sonuc; }
            set { sonuc = value; }
        }

        public string Mesaj
        {
            get { return mesaj; }
            set { mesaj = value; }
        }

        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }
        public string Userkodu
        {
            get { return userkodu; }
            set { userkodu = value; }
        }
    }


}
