/*
 * Read model for the db1.v_w_siparis_list view, one row per order keyed by siparisid. The get-only
 * GrdVarisYeri, GrdYuklemeYeri and SevkIrsaliyeText properties have no setters, so EF does not map
 * them as columns. They are built from the loaded fields for display.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web.Mvc;
using System.Web;

namespace DalneVio.Areas.siparis.Models
{
    [Table("v_w_siparis_list", Schema="db1")]
    public class v_w_siparis_list
    {
        [Key]
        [Display(Name = "Sip. No")]
        public int? siparisid { get; set; }
        public int? musterikartkodu { get; set; }
        public DateTime sipariszamani { get; set; }
        public string irsaliyeno { get; set; }
        public DateTime? tahminibitiszamani { get; set; }
        public int? durumid { get; set; }
        public double? yukagirligi { get; set; }

        public string GrdVarisYeri 
        { 
            get 
            {
                // Null strings concatenate as empty text, so a missing part leaves extra spaces:
                // il "A", ilce null and konum "B" give "A  B".
                return varisyeriiladi + " " + varisyeriilceadi + " " + varisyerisipariskonumadi;
            } 
        }

        public string varisyeriiladi { get; set; }
        public string varisyeriilceadi { get; set; }
        public string varisyerisipariskonumadi { get; set; }

        public string GrdYuklemeYeri
        {
            get 
            {
                // Built the same way as GrdVarisYeri, from the three loading-place fields.
                return yuklemeyeriiladi + " " + yuklemeyeriilceadi + " " + yuklemeyerisipariskonumadi;
            }
        }


        public string yuklemeyeriiladi { get; set; }
        public string yuklemeyeriilceadi { get; set; }
        public string yuklemeyerisipariskonumadi { get; set; }
        public string kargo_aliciadi { get; set; }
        public string kargo_teslimalan { get; set; }
        public DateTime? issonlanmazamani { get; set; }
        public string sevk_aciklama { get; set; }
        public int? faturakesilmeyecek { get; set; }
        public string musteriirsaliyeno { get; set; }
        public int? karmerkezid { get; set; }
        public string musterireferansno { get; set; }

        public int? sevkirsaliyeid { get; set; }
        public String SevkIrsaliyeText  
        {
            get 
            {

                int? x = this.sevkirsaliyeid;
                // This is a lifted comparison: a null id compares false. So null, 0 and negative
                // ids all show the placeholder, and only a positive id shows "Göster".
                if (x > 0)
                    return "Göster";
                else
                    return " ---  ";
            }
        }

    }

}
