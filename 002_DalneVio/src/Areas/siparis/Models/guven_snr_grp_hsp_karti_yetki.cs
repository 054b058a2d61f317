/*
 * Entity mapped to the db1.guven_snr_grp_hsp_karti_yetki table, linking a hesapkartkodu to a
 * kullgrupid, with creator and modifier user codes and times held as strings.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalneVio.Areas.siparis.Models
{
    [Table("guven_snr_grp_hsp_karti_yetki", Schema="db1")]
    public class guven_snr_grp_hsp_karti_yetki
    {
        [Key]
        public int guvensnrgrphspkartiyetkiid { get; set; }
        public string acuserkodu { get; set; }
        public string aczaman { get; set; }
        public string deguserkodu { get; set; }
        public string degzaman { get; set; }
        [Required]
        public int hesapkartkodu { get; set; }
        [Required]
        public int kullgrupid { get; set; }
        [Required]
        public int personeltasima { get; set; }
    }
}
