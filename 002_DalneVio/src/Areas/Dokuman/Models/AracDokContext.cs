/*
 * Maps three tables or views in the db1 schema to entity classes and exposes them as DbSets on one
 * Entity Framework context. The context connects through the "pgconnection" connection string
 * name. The nullable-keyed view entity carries vehicle and driver detail columns, while the two
 * table entities share aracid and musterihesapkartkodu columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using DalneVio.Areas.Dokuman.Models;

namespace DalneVio.Areas.Dokuman.Models
{
    public class AracDokContext : DbContext
    {
        /// <summary>
        /// Passes the name "pgconnection", so the connection string comes from configuration under
        /// that name rather than from a database named after the context.
        /// </summary>
        public AracDokContext()
            : base(nameOrConnectionString: "pgconnection")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Dropping IncludeMetadataConvention keeps Entity Framework from adding its
            // EdmMetadata model-hash table to the model, so this context expects no such table in
            // the database.
            modelBuilder.Conventions.Remove<IncludeMetadataConvention>();

        }

        /// <summary>
        /// The property name differs from the entity and table name; queries go through
        /// v_w_arac_list_ayrinti, and the class is still mapped to v_w_arac_list_aktif_ayrinti.
        /// </summary>
        public DbSet<v_w_arac_list_aktif_ayrinti> v_w_arac_list_ayrinti { get; set; }
        public DbSet<arac_kira_sozlesmeleri> arac_kira_sozlesmeleri { get; set; }
        public DbSet<pt_arac_hatlari> pt_arac_hatlari { get; set; }

    }
    [Table("arac_kira_sozlesmeleri", Schema = "db1")]
    public class arac_kira_sozlesmeleri 
    {
        [Key]
        public int arackirasozlesmeid { get; set; }
        public int? aracid { get; set; }
        public string fesihaciklama { get; set; }
        public DateTime? fesihtarihi { get; set; }
        public int? musterihesapkartkodu { get; set; }
    }

    [Table("pt_arac_hatlari", Schema = "db1")]
    public class pt_arac_hatlari 
    {
        [Key]
        public int ptarachatid { get; set; }

        public int aracid { get; set; }

        public int aktif { get; set; }
        public int? musterihesapkartkodu { get; set; }
    }

    /// <summary>
    /// The Table attribute maps this class to a database object with the same name in schema db1,
    /// queried like a table.
    /// </summary>
    [Table("v_w_arac_list_aktif_ayrinti", Schema = "db1")]
    public class v_w_arac_list_aktif_ayrinti
    {
        /// <summary>
        /// The key is the nullable aracid, so Entity Framework tracks and identifies rows of this
        /// mapping by that column alone.
        /// </summary>
        [Key]
        public int? aracid { get; set; }
        public string plaka { get; set; }
        public string aracaltmarkaadi { get; set; }
        public int? ehliyet { get; set; }
        public DateTime? kirafesihtarihi { get; set; }
        public string model { get; set; }
        public int? ruhsat { get; set; }
        public string ruhsat_ruhsatsahibi { get; set; }
        public string servisbaslyeri { get; set; }
        public int? sicilkaydi { get; set; }
        public int? soforehliyet { get; set; }
        public string sofortel { get; set; }
        public string taleparactipadi { get; set; }
        public string telefon { get; set; }
        public int? trafik_sig { get; set; }
        public Decimal? yolcusayisi { get; set; }
        public int? ferdikaza { get; set; }
        public string soforadi { get; set; }
        public string yedeksoforadi { get; set; }
        public int? yedesoforehliyet { get; set; }
        public int? soforid { get; set; }
        public int? yedeksoforid { get; set; }
        public int? soforsrc { get; set; }
        public int? soforpsikoteknik { get; set; }
        public int? yedeksoforsrc { get; set; }
        public int? yedeksoforpsikoteknik { get; set; }
        public int? yedeksicilkaydi { get; set; }
        public int? aracvize { get; set; }
    }

}
