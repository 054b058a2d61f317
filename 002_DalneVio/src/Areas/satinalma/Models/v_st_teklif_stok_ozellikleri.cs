/*
 * Read model over the view db1.v_st_teklif_stok_ozellikleri, with the same columns as the
 * st_teklif_stok_ozellikleri table. It is read alongside quote lines as their attribute values.
 */
using System.Web;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalneVio.Areas.satinalma.Models
{
    [Table("v_st_teklif_stok_ozellikleri", Schema = "db1")]
    public  class v_st_teklif_stok_ozellikleri
    {
        public string acuserkodu { get; set; }
        public string aczman { get; set; }
        public string defdeger { get; set; }
        public string deger { get; set; }
        public string deguserkodu { get; set; }
        public string degzaman { get; set; }
        public int? ststokid { get; set; }
        public int? ststokozellikid { get; set; }
        public int? stteklifdetayid { get; set; }
        /// <summary>
        /// The attribute marks the key even though the property sits mid-list.
        /// </summary>
        [Key]
        public int? stteklifstokozellikid { get; set; }
        public string tanim { get; set; }
        public int? tip { get; set; }
        public string tipadi { get; set; }
    }
}
