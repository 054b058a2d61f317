/*
 * Entity for db1.kull_grup_ind, the user-to-group membership rows; the composite key, ordered
 * kullgrupid then userkodu, lets one user belong to several groups.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalneVio.Areas.siparis.Models
{
    [Table("kull_grup_ind", Schema="db1")]
    public class kull_grup_ind
    {
        [Key]
        [Column(Order=0)]
        public int kullgrupid { get; set; }
        [Key]
        [Column(Order=1)]
        public string userkodu { get; set; }
    }
}
