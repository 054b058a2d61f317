/*
 * Header entity for a purchase quote, mapped to db1.st_teklifler. It holds the supplier account
 * code, a required start date, optional end and cancel dates, a required state id and an optional
 * term. It does not derive from BaseModel, so saves stamp no times on it. A small JSON result
 * class sits alongside it.
 */
using System;
using System.Web;

namespace DalneVio.Areas.satinalma.Models
{
    //StStokİslem ekranında satfınalma teklfi sekmesindeki lsiteleme için
    [System.ComponentModel.DataAnnotations.Schema.Table("st_teklifler", Schema = "db1")]
    public class st_teklifler
    {
        public st_teklifler() 
        { 
        }
        [System.ComponentModel.DataAnnotations.Key]
        public int stteklifid { get; set; }
        public int tedarikcihesapkartkodu { get; set; }
        public string aciklama { get; set; }
        public string acuserkodu { get; set; }
        public string aczaman { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public DateTime basltarihi { get; set; }
        public DateTime? bitistarihi { get; set; }
        public string deguserkodu { get; set; }
        public string degzaman { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public int durumid { get; set; }
        public DateTime? iptaltarihi { get; set; }
        public int? vade { get; set; }
        
    }

    //Json
    public class js_st_teklifList
    {
        /// <summary>
        /// Every new instance reports "Success" unless the caller overwrites it.
        /// </summary>
        public string result = "Success";
    }
}
