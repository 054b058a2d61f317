/*
 * Entity for one line of a purchase quote, mapped to db1.st_teklif_detay and tied to its header
 * through stteklifid. It derives from BaseModel, so the context's SaveChanges calls OnSaveChanges
 * on it to stamp times. TutarHesapla derives the line amounts from quantity and unit price.
 */
using System;
using System.Web;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DalneVio.Models;

namespace DalneVio.Areas.satinalma.Models
{
    //StStokİslem ekranında satfınalma teklfi sekmesindeki lsiteleme için
    [Table("st_teklif_detay", Schema = "db1")]
    public  class st_teklif_detay: BaseModel
    {
        public st_teklif_detay() 
        { 
        }
        [Key, Display(Name = "No")]
        public virtual int stteklifdetayid { get; set; }
        [Display(Name = "Açıklama")] 
        public virtual string aciklama { get; set; }
        public virtual string acuserkodu { get; set; }
        public virtual DateTime? aczaman { get; set; }
        public virtual int? aracid { get; set; }
        public virtual double? birimfiyat { get; set; }
        public virtual string deguserkodu { get; set; }
        public virtual DateTime? degzaman { get; set; }
        public virtual double? dovizkuru { get; set; }
        public virtual int? gidertipi { get; set; }
        public virtual int? hesapkartkodugider { get; set; }
        public virtual int? hizmetid { get; set; }
        public virtual int? isletmegiderid { get; set; }
        public virtual double? miktar { get; set; }
        public virtual string parabirimi { get; set; }
        public virtual int? personelid { get; set; }
        [Required]
        public virtual int satirno { get; set; }
        [Required]
        public virtual int satirtipi { get; set; }
        public virtual string serino { get; set; }
        public virtual int? ststokid { get; set; }
        [Required]
        public virtual int stteklifid { get; set; }
        public virtual double? tutar { get; set; }
        public virtual double? tutartl { get; set; }
        /// <summary>
        /// Navigation to the owning quote header; with proxies off it stays null unless included.
        /// </summary>
        public virtual st_teklifler st_teklifler { get; set; }

        /// <summary>
        /// Sets tutar to quantity times unit price and copies it to tutartl without applying a
        /// rate. For example, miktar 3 and birimfiyat 2.5 give tutar 7.5 and tutartl 7.5. If either
        /// input is null, both amounts become null.
        /// </summary>
        public void TutarHesapla() 
        {
            tutar = miktar * birimfiyat;
            // A null rate also compares unequal to 1, so null and any other rate are both reset to
            // 1.
            if (dovizkuru != 1)
            {
                dovizkuru = 1;
            }
            tutartl = tutar;
        }

        /// <summary>
        /// On Added it sets the creation time; otherwise it sets the edit time, which means
        /// Modified, the only other state the context passes. Both use local time.
        /// </summary>
        public override void OnSaveChanges<T>(T Obj, EntityState state)
        {            
            if (state == EntityState.Added)
                aczaman = DateTime.Now;
            else
                degzaman = DateTime.Now;
        }

    }
}
