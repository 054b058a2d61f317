/*
 * Read model over the view db1.v_st_teklif_detay. It carries the quote line columns plus names and
 * codes for the stock, service, expense and item. Display attributes give the grid labels. Unlike
 * st_teklif_detay, its creation and edit times come back as strings. It navigates to its header
 * view and to the attribute values of the line.
 */
using System.Collections.Generic;
using System.Web;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalneVio.Areas.satinalma.Models
{
    //StStokİslem ekranında satfınalma teklfi sekmesindeki lsiteleme için
    [Table("v_st_teklif_detay", Schema = "db1")]
    public  class v_st_teklif_detay
    {
        public v_st_teklif_detay() 
        { 
        }
        /// <summary>
        /// The key is nullable here, though the table column it mirrors is a required int.
        /// </summary>
        [Key]
        public virtual int? stteklifdetayid { get; set; }
        [Display(Name = "Açıklama")] 
        public virtual string aciklama { get; set; }
        public virtual string acuserkodu { get; set; }
        public virtual string aczaman { get; set; }
        public virtual int? aracid { get; set; }
        [Display(Name = "Birim Fiyat")] 
        public virtual double? birimfiyat { get; set; }
        public virtual string deguserkodu { get; set; }
        public virtual string degzaman { get; set; }
        public virtual double? dovizkuru { get; set; }
        public virtual string giderdetay { get; set; }
        public virtual int? gidertipi { get; set; }
        public virtual int? hesapkartkodugider { get; set; }
        public virtual string hizmetadi { get; set; }
        public virtual string hizmetbilgi { get; set; }
        public virtual int? hizmetid { get; set; }
        public virtual string hizmetkodu { get; set; }
        public virtual string hizmettipadi { get; set; }
        public virtual string isletmegideradi { get; set; }
        public virtual int? isletmegiderid { get; set; }
        [Display(Name = "Adı")]
        public virtual string kalemadi { get; set; }
        [Display(Name = "Kodu")] 
        public virtual string kalemkodu { get; set; }
        [Display(Name = "Miktar")]
        public virtual double? miktar { get; set; }
        [Display(Name = "Para Bir.")] 
        public virtual string parabirimi { get; set; }
        public virtual int? personelid { get; set; }
        [Display(Name = "No")] 
        public virtual int? satirno { get; set; }
        public virtual int? satirtipi { get; set; }
        public virtual string serino { get; set; }
        public virtual string stokadi { get; set; }
        public virtual string stokbilgi { get; set; }
        public virtual string stokkodu { get; set; }
        public virtual int? ststokid { get; set; }
        public virtual int? stteklifid { get; set; }
        public virtual double? tutar { get; set; }
        /// <summary>
        /// The grid shows tutartl under the "Tutar" label; tutar itself has no label.
        /// </summary>
        [Display(Name = "Tutar")] 
        public virtual double? tutartl { get; set; }
        /// <summary>
        /// Header view row for this line; with proxies off it is filled only through Include.
        /// </summary>
        public virtual v_st_teklifler vStTeklif { get; set; }
        /// <summary>
        /// Attribute value rows for this line; they carry the same stteklifdetayid column and load
        /// only when included.
        /// </summary>
        public virtual IList<v_st_teklif_stok_ozellikleri> Ozellikler { get; set; }

    }
}
