using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TMapi.Models.Central;

namespace TMapi.Models
{
    // EF6 settings for SQLite, which stands in here for the SQL Server and DB2 databases.
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            // On Mono a SQLiteConnection names no provider factory of its own.
            SetProviderFactoryResolver(new FactoryResolver());
            // The tables come from the schema files, not from EF.
            SetDatabaseInitializer<TMEntities>(null);
            SetDatabaseInitializer<CentralEntities>(null);
        }

        class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }

        // Creates the tables of a database that has none from its schema file.
        public static void CreateFromSchema(DbContext context, string schemaFile)
        {
            using (context)
            {
                if (context.Database.SqlQuery<long>("SELECT COUNT(*) FROM sqlite_master").Single() == 0)
                    context.Database.ExecuteSqlCommand(File.ReadAllText(schemaFile));
            }
        }
    }
}
