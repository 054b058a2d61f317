/*
 * Holds one vehicle rental contract used in personnel transport as plain public fields: the
 * vehicle and its plate, the general and the transport-specific contract ids, the fee, the
 * supplier account code and customer code, the driver id and name, and the vehicle's optional
 * profit-centre and region ids. PTUtils.AracSozlesmeleri creates one of these for each matching
 * contract row it reads.
 */
using Npgsql;
using NpgsqlTypes;
using MeldeVik;
using System.Windows.Forms;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using static prj1.utils.Sabitler;

namespace MeldeVik.personeltasima
{
    public class PTAracSozlesme
    {

        public int aracId;
        public string plaka;
        public int aracKiraSozlesmeId;
        public int ptAracKiraSozlesmeId;
        public decimal ucret;
        public string parabirimi;

        public int tedarikciHesapKartKodu;
        public string tedarikciMusteriKodu;
        public string sofor;
        public int pysSoforId;

        public int? aracKarMerkezId ;
        public int? aracBolgeId  ;



        public PTAracSozlesme(int aracId, string plaka, int aracKiraSozlesmeId, int ptAracKiraSozlesmeId, decimal ucret
            , int tedarikciHesapKartKodu,
              string tedarikciMusteriKodu, int pysSoforId ,
              string sofor, int? arackarmerkezid , int? aracbolgeid)
        {
            this.aracId = aracId;
            this.plaka = plaka;
            this.aracKiraSozlesmeId = aracKiraSozlesmeId;
            this.ptAracKiraSozlesmeId = ptAracKiraSozlesmeId;
            // The fee is passed through OndalikSayiOlarak before it is stored. parabirimi is not a
            // constructor argument, so it keeps its default until it is assigned directly.
            this.ucret = ucret.OndalikSayiOlarak();
            this.tedarikciHesapKartKodu = tedarikciHesapKartKodu;
            this.tedarikciMusteriKodu = tedarikciMusteriKodu;
            this.pysSoforId = pysSoforId;
            this.sofor = sofor;
            this.aracKarMerkezId = arackarmerkezid;
            this.aracBolgeId = aracbolgeid;
        }
    }
}
