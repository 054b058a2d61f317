/*
 * Plain model of a stock attribute definition: a required name (tanim) and type code (tip), plus a
 * value and creator and editor codes and times kept as strings.
 */
using System.Web;

namespace DalneVio.Areas.satinalma.Models
{
    /// <summary>
    /// Tanımlamalarını Yönetim bölgemden ayarlıyacağımız tipler
    /// tanımlaması
    /// </summary>
    public class st_stok_ozellikleri
    {
        public st_stok_ozellikleri() 
        { 
        }
        public int ststokozellikid { get; set; }        
        public int st_stoklar { get; set; }
        public string acuserkodu { get; set; }
        public string aczaman { get; set; }
        public string deger { get; set; }
        public string deguserkodu { get; set; }
        public string degzaman { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string tanim { get; set; }
        /// <summary>
        /// Since tip is a non-nullable int, an unset value arrives as 0 and Required cannot reject
        /// it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int tip { get; set; }

    }
}
