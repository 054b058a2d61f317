/*
 * An Entity Framework context for the purchasing quote tables and views. It connects through the
 * "pgconnection" setting and has proxy creation turned off. Its SaveChanges override walks every
 * tracked entry. For each added or modified entity that derives from BaseModel, it calls that
 * entity's OnSaveChanges hook with the entry's state. The base save runs only after all hooks, so
 * values they set go into the same write.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.ComponentModel.DataAnnotations.Schema;
using DalneVio.Models;

namespace DalneVio.Areas.satinalma.Models
{
    public class SatinAlmaContext : System.Data.Entity.DbContext
    {
        public SatinAlmaContext()
            : base("pgconnection")
        {
            // Without proxies, entities are plain instances, so virtual navigation properties are
            // not lazy loaded and must be fetched with Include.
            base.Configuration.ProxyCreationEnabled = false;
        }

        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            // Removing this convention stops the model from expecting an EdmMetadata table in the
            // database.
            modelBuilder.Conventions.Remove<System.Data.Entity.Infrastructure.IncludeMetadataConvention>();
        }

        //Tablolarımızı oluşturuyoruz.
        public System.Data.Entity.DbSet<st_teklifler> st_teklifler { get; set; }
        public System.Data.Entity.DbSet<v_st_teklifler> v_st_teklifler { get; set; }

        public System.Data.Entity.DbSet<st_teklif_detay> st_teklif_detay { get; set; }
        public System.Data.Entity.DbSet<v_st_teklif_detay> v_st_teklif_detay { get; set; }

        public override int SaveChanges()
        {
            foreach (var dbEntityEntry in ChangeTracker.Entries())
            {                
                // Type.GetType can return null for a name it cannot resolve, and such entries are
                // skipped.
                var entityType = Type.GetType(dbEntityEntry.Entity.GetType().ToString());
                if (entityType != null && entityType.IsSubclassOf(typeof(BaseModel)))
                {
                    var entity = (BaseModel)Convert.ChangeType(dbEntityEntry.Entity, entityType);
                    // Unchanged and deleted entries get no hook call.
                    if (Entry(dbEntityEntry.Entity).State == System.Data.Entity.EntityState.Added || Entry(dbEntityEntry.Entity).State == System.Data.Entity.EntityState.Modified)
                    {                                            
                        entity.OnSaveChanges(dbEntityEntry.Entity, Entry(dbEntityEntry.Entity).State);
                    }
                }
            }
            return base.SaveChanges();
        }


    }

}
