/*
 * Read model over the view db1.v_st_teklifler. It repeats the quote header columns and adds the
 * supplier customer code and the state name resolved from durumid. It links to line entities from
 * the table rather than the view.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace DalneVio.Areas.satinalma.Models
{
    //StStokİslem ekranında satfınalma teklfi sekmesindeki lsiteleme için
    [System.ComponentModel.DataAnnotations.Schema.Table("v_st_teklifler", Schema = "db1")]
    public class v_st_teklifler
    {
        public v_st_teklifler() 
        { 
        }

        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "No")] 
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
        /// <summary>
        /// Added by the view, not stored on the st_teklifler table.
        /// </summary>
        public string tedmusterikodu { get; set; }
        public string durumadi { get; set; }
        /// <summary>
        /// Holds st_teklif_detay table entities, which carry stteklifid. With proxies off, this
        /// stays empty unless included.
        /// </summary>
        public virtual ICollection<st_teklif_detay> ls_st_teklif_detay { get; set; }

    }    

}
