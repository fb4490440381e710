/*
 * Maps the TM database for Entity Framework: equipment types and classes, the fields of a class,
 * the spec types and specs that chain through parent links, and roles with their permissions,
 * queues and statuses. Tables are named as the classes. Keys are marked where their names fall
 * outside EF's conventions, and the two join tables carry composite keys. A context is opened for
 * each use, as the user view model does when it reads a TM user's role.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace TMapi.Models
{
    // The TM database: equipment classes, their fields and specs, roles, queues, statuses and users.
    public class TMEntities : DbContext
    {
        /// <summary>
        /// Takes its connection from the connection string named TMEntities; the tables come from
        /// the TM schema file, not from EF.
        /// </summary>
        public TMEntities() : base("name=TMEntities") { }

        public DbSet<USER> USERs { get; set; }
        public DbSet<EQPCLA> EQPCLAS { get; set; }
        public DbSet<EQPTYPE> EQPTYPEs { get; set; }
        public DbSet<EQUIPMENTFIELD> EQUIPMENTFIELDs { get; set; }
        public DbSet<FIELDGROUP> FIELDGROUPs { get; set; }
        public DbSet<FIELDTYPE> FIELDTYPEs { get; set; }
        public DbSet<SPECTYPE> SPECTYPEs { get; set; }
        public DbSet<SPEC> SPECs { get; set; }
        public DbSet<EQUIPMENT_SPEC> EQUIPMENT_SPEC { get; set; }
        public DbSet<ROLE> ROLEs { get; set; }
        public DbSet<ROLE_QUEUE> ROLE_QUEUE { get; set; }
        public DbSet<PERMISSION> PERMISSIONs { get; set; }
        public DbSet<PERMISSION_ROLE> PERMISSION_ROLE { get; set; }
        public DbSet<QUEUE> QUEUEs { get; set; }
        public DbSet<STATUS> STATUS { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables are named as the entities, and deletes cascade only where the code removes rows itself.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
        }
    }

    public class USER
    {
        /// <summary>
        /// The database does not generate this id, so it must be set on insert; the user view model
        /// looks up a TM user by the Central user's USERID.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int USERID { get; set; }
        public string USERNAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public string EMAIL { get; set; }
        /// <summary>
        /// Null when the user has no role; the user view model shows that as role 0.
        /// </summary>
        public int? ROLEID { get; set; }
    }

    public class EQPTYPE
    {
        /// <summary>
        /// EF's convention would look for EQPTYPEID, so TYPEID is marked as the key.
        /// </summary>
        [Key]
        public int TYPEID { get; set; }
        public int TYPE { get; set; }
        public string TYDESC { get; set; }
    }

    public class EQPCLA
    {
        /// <summary>
        /// The convention would look for EQPCLAID and miss CLASSID, so it is marked here.
        /// </summary>
        [Key]
        public int CLASSID { get; set; }
        public string CLASS { get; set; }
        public string CLDESC { get; set; }
        /// <summary>
        /// Links to EQPTYPE by the key name TYPEID; on create, the class screens set CLTYPE from
        /// this type, as the class tests check.
        /// </summary>
        public int TYPEID { get; set; }
        public int CLTYPE { get; set; }
        public string CLSTFG { get; set; }
        public string CLTYCD { get; set; }
        public string CLDES2 { get; set; }
        public string CLUSER { get; set; }
        public int CLDSTP { get; set; }
        public int CLTSTP { get; set; }
        public int CLCRTD { get; set; }
        public int CLCRTT { get; set; }
        public virtual EQPTYPE EQPTYPE { get; set; }
        public virtual ICollection<EQUIPMENTFIELD> EQUIPMENTFIELDs { get; set; }
    }

    public class FIELDTYPE
    {
        public int FIELDTYPEID { get; set; }
        public string DESCRIPTION { get; set; }
    }

    public class FIELDGROUP
    {
        public int FIELDGROUPID { get; set; }
        public string DESCRIPTION { get; set; }
        public int ORDERBY { get; set; }
        public virtual ICollection<EQUIPMENTFIELD> EQUIPMENTFIELDs { get; set; }
    }

    public class EQUIPMENTFIELD
    {
        public int EQUIPMENTFIELDID { get; set; }
        public int CLASSID { get; set; }
        public string FIELDNAME { get; set; }
        public int FIELDTYPEID { get; set; }
        /// <summary>
        /// Null when the field belongs to no group.
        /// </summary>
        public int? FIELDGROUPID { get; set; }
        public int ORDERBY { get; set; }
        public int? PRINTORDERBY { get; set; }
        public string ACTIVE { get; set; }
        public string MAJORSPEC { get; set; }
        public string CHANGECARD { get; set; }
        public string CHANGELABEL { get; set; }
        public virtual FIELDTYPE FIELDTYPE { get; set; }
        public virtual FIELDGROUP FIELDGROUP { get; set; }
        public virtual ICollection<SPECTYPE> SPECTYPEs { get; set; }
    }

    public class SPECTYPE
    {
        public int SPECTYPEID { get; set; }
        public int EQUIPMENTFIELDID { get; set; }
        public string DESCRIPTION { get; set; }
        public string ACTIVE { get; set; }
        /// <summary>
        /// A plain id with no navigation; the field edit page both sets it and clears it back to
        /// null.
        /// </summary>
        public int? DEFAULTSPECID { get; set; }
        public int? PARENTSPECTYPEID { get; set; }
        public virtual EQUIPMENTFIELD EQUIPMENTFIELD { get; set; }
        public virtual ICollection<SPEC> SPECs { get; set; }
        /// <summary>
        /// The children of this spec type: those whose SPECTYPE2 points back here.
        /// </summary>
        [InverseProperty("SPECTYPE2")]
        public virtual ICollection<SPECTYPE> SPECTYPE1 { get; set; }
        /// <summary>
        /// The parent spec type, through PARENTSPECTYPEID; pairing it with SPECTYPE1 makes EF build
        /// one self-link rather than two.
        /// </summary>
        [ForeignKey("PARENTSPECTYPEID")]
        public virtual SPECTYPE SPECTYPE2 { get; set; }
    }

    public class SPEC
    {
        public int SPECID { get; set; }
        public int SPECTYPEID { get; set; }
        public int? PARENTSPECID { get; set; }
        public string DESCRIPTION { get; set; }
        public string PRINTDESC { get; set; }
        public string ACTIVE { get; set; }
        public int ORDERBY { get; set; }
        public virtual SPECTYPE SPECTYPE { get; set; }
        /// <summary>
        /// The child specs: those whose SPEC2 points back here.
        /// </summary>
        [InverseProperty("SPEC2")]
        public virtual ICollection<SPEC> SPEC1 { get; set; }
        /// <summary>
        /// The parent spec, through PARENTSPECID; it pairs with SPEC1 the same way the spec type
        /// links do.
        /// </summary>
        [ForeignKey("PARENTSPECID")]
        public virtual SPEC SPEC2 { get; set; }
        public virtual ICollection<EQUIPMENT_SPEC> EQUIPMENT_SPEC { get; set; }
    }

    public class EQUIPMENT_SPEC
    {
        /// <summary>
        /// Marked as the key because the convention would look for EQUIPMENT_SPECID.
        /// </summary>
        [Key]
        public int EQUIPMENTSPECID { get; set; }
        public int EQUIPMENTFIELDID { get; set; }
        /// <summary>
        /// Null when the row names no spec.
        /// </summary>
        public int? SPECID { get; set; }
    }

    public class ROLE
    {
        public int ROLEID { get; set; }
        public string DESCRIPTION { get; set; }
        public virtual ICollection<ROLE_QUEUE> ROLE_QUEUE { get; set; }
        public virtual ICollection<PERMISSION_ROLE> PERMISSION_ROLE { get; set; }
    }

    public class PERMISSION
    {
        public int PERMISSIONID { get; set; }
        public string DESCRIPTION { get; set; }
        public virtual ICollection<PERMISSION_ROLE> PERMISSION_ROLE { get; set; }
    }

    public class PERMISSION_ROLE
    {
        /// <summary>
        /// Composite key, so there is one row per permission and role pair; Column Order fixes the
        /// key as PERMISSIONID then ROLEID, which EF needs when a composite key is set by
        /// attributes.
        /// </summary>
        [Key, Column(Order = 0)]
        public int PERMISSIONID { get; set; }
        [Key, Column(Order = 1)]
        public int ROLEID { get; set; }
        public virtual PERMISSION PERMISSION { get; set; }
    }

    public class QUEUE
    {
        public int QUEUEID { get; set; }
        public string DESCRIPTION { get; set; }
        public string ACTIVE { get; set; }
    }

    public class ROLE_QUEUE
    {
        /// <summary>
        /// The same rule holds for queues: one row per role and queue, keyed as ROLEID then
        /// QUEUEID.
        /// </summary>
        [Key, Column(Order = 0)]
        public int ROLEID { get; set; }
        [Key, Column(Order = 1)]
        public int QUEUEID { get; set; }
        /// <summary>
        /// The role tests read this back as "Y" or "N"; a queue the role may work without
        /// restriction gets "N".
        /// </summary>
        public string READONLY { get; set; }
        public virtual QUEUE QUEUE { get; set; }
    }

    public class STATUS
    {
        public int STATUSID { get; set; }
        public string DESCRIPTION { get; set; }
        public int ORDERBY { get; set; }
        /// <summary>
        /// Links the status to its queue by the key name QUEUEID.
        /// </summary>
        public int QUEUEID { get; set; }
        public virtual QUEUE QUEUE { get; set; }
    }

    // A customer record of the DB2 customer system, as the customers' create form posts it.
    public class Db2CustomerRecord
    {
    }

    public class Db2CustomerCollection : List<Db2CustomerRecord>
    {
    }
}
