/*
 * Table model for a stock attribute value recorded on a quote line, mapped to
 * db1.st_teklif_stok_ozellikleri. It links to the line, stock and attribute by id. It does not
 * derive from BaseModel, so the context stamps no times on it; its times are strings.
 */
using System.Web;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DalneVio.Models;

namespace DalneVio.Areas.satinalma.Models
{
    [Table("st_teklif_stok_ozellikleri", Schema = "db1")]
    public  class st_teklif_stok_ozellikleri
    {
        [Key]
        public int? stteklifstokozellikid { get; set; }
        
        public string acuserkodu { get; set; }
        public string aczman { get; set; }
        public string defdeger { get; set; }
        public string deger { get; set; }
        public string deguserkodu { get; set; }
        public string degzaman { get; set; }
        public int? ststokid { get; set; }
        public int? ststokozellikid { get; set; }
        public int? stteklifdetayid { get; set; }
        public string tanim { get; set; }
        public int? tip { get; set; }
        public string tipadi { get; set; }

        
        
    }
}
