/*
 * Maps the Central database for Entity Framework: business units, users, and the rows that place a
 * user in a unit, each stored in a table named exactly as its class.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace TMapi.Models.Central
{
    // The Central database: business units, users and which user belongs to which unit.
    public class CentralEntities : DbContext
    {
        public CentralEntities() : base("name=CentralEntities") { }

        public DbSet<BUSINESS> BUSINESSes { get; set; }
        public DbSet<BUSINESS_USER> BUSINESS_USERs { get; set; }
        public DbSet<USER> USERs { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, EF would look for tables such as BUSINESS_USERs instead of
            // BUSINESS_USER.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // With this removed, no one-to-many link here deletes the dependent rows along with
            // their parent.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
        }
    }

    public class BUSINESS
    {
        public int BUSINESSID { get; set; }
        public string DESCRIPTION { get; set; }
    }

    public class USER
    {
        public int USERID { get; set; }
        public string USERNAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public string EMAIL { get; set; }
        public string ACTIVE { get; set; }
        public string KEYWORD { get; set; }
        /// <summary>
        /// The user view model reads the user's BUSINESSID values from these rows.
        /// </summary>
        public virtual ICollection<BUSINESS_USER> BUSINESS_USER { get; set; }
    }

    public class BUSINESS_USER
    {
        /// <summary>
        /// EF's key convention looks for ID or BUSINESS_USERID, so BUSINESSUSERID is marked as the
        /// key here.
        /// </summary>
        [Key]
        public int BUSINESSUSERID { get; set; }
        public int BUSINESSID { get; set; }
        public int USERID { get; set; }
        public virtual BUSINESS BUSINESS { get; set; }
        public virtual USER ACCOUNT { get; set; }
    }
}
