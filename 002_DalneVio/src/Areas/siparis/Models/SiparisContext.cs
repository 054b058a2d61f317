/*
 * Entity Framework context bound to the "pgconnection" connection string, exposing the order list
 * view and the two user-group permission tables as sets.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalneVio.Areas.siparis.Models
{
    public class SiparisContext : DbContext
    {
        /// <summary>
        /// With proxy creation off, loaded entities are plain instances without lazy-loading or
        /// change-tracking proxies.
        /// </summary>
        public SiparisContext()
            : base("pgconnection")
        {
            // lookup icin 
            this.Configuration.ProxyCreationEnabled = false;
        }

        public DbSet<v_w_siparis_list> v_w_siparis_list { get; set; }
        public DbSet<kull_grup_ind> kull_grup_ind { get; set; }
        public DbSet<guven_snr_grp_hsp_karti_yetki> guven_snr_grp_hsp_karti_yetki { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Removing IncludeMetadataConvention stops EF from creating or checking its
            // EdmMetadata model-hash table in the database.
            modelBuilder.Conventions.Remove<System.Data.Entity.Infrastructure.IncludeMetadataConvention>();
        }

    }
}
