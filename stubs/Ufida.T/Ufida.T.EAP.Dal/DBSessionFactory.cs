// Stand-in for Ufida.T.EAP.Dal.DBSessionFactory, the platform's data access: hands out sessions on PostgreSQL (setting ERP_DB) in place of SQL Server.
using System;
using Npgsql;

namespace Ufida.T.EAP.Dal
{
    public static class DBSessionFactory
    {
        /// <summary>The setting that names the database: a Npgsql connection string.</summary>
        public const string Setting = "ERP_DB";

        public const string DefaultConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres;Database=erp";

        public static string ConnectionString
        {
            get { return Environment.GetEnvironmentVariable(Setting) ?? DefaultConnectionString; }
        }

        /// <summary>A session on the account's database.</summary>
        public static DBSession getDBSession()
        {
            return new DBSession(ConnectionString);
        }

        /// <summary>A session on the user-control database named by instance; the setting's database where none is named.</summary>
        public static DBSession getUserCtrlTranSession(string instance)
        {
            if (string.IsNullOrEmpty(instance))
            {
                return getDBSession();
            }
            return new DBSession(new NpgsqlConnectionStringBuilder(ConnectionString) { Database = instance }.ConnectionString);
        }

        /// <summary>A session on the account set's database (the setting's).</summary>
        public static DBSession getUserCtrlTranSession()
        {
            return getDBSession();
        }

        public static DBSession getDBSession(string dataSource)
        {
            throw new NotImplementedException();
        }
    }
}
