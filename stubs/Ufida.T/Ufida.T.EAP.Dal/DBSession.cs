// Stand-in for Ufida.T.EAP.Dal.DBSession: runs the given SQL, as it is, on PostgreSQL through Npgsql.
using System.Data;
using Npgsql;

namespace Ufida.T.EAP.Dal
{
    /// <summary>Each call takes a pooled connection and gives it back, so a session that is never closed holds none.</summary>
    public class DBSession : IDBSession
    {
        private readonly string connectionString;

        public DBSession(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataTable findDataTable(string sql)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(sql, connection))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public int executeNonQuery(string sql)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object executeScalar(string sql)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        public void close()
        {
        }

        private NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        public IDbCommand Command { get; set; }
        public dynamic Conn { get; set; }

        /// <summary>The rows that the SQL selects.</summary>
        public Ufida.T.EAP.Data.UFTable findTable(string sql)
        {
            return new Ufida.T.EAP.Data.UFTable(findDataTable(sql));
        }

        public object executeScalar(string p0, bool p1)
        {
            throw new System.NotImplementedException();
        }

        public void execute(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void openConn()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The rows that the SQL selects, with the parameters given by name (@name).</summary>
        public Ufida.T.EAP.Data.UFTable findTable(string querySql, System.Collections.Generic.Dictionary<string, object> queryParamaters)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand(querySql, connection))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                foreach (var parameter in queryParamaters ?? new System.Collections.Generic.Dictionary<string, object>())
                {
                    command.Parameters.AddWithValue(parameter.Key.TrimStart('@'), parameter.Value ?? System.DBNull.Value);
                }
                DataTable table = new DataTable();
                adapter.Fill(table);
                return new Ufida.T.EAP.Data.UFTable(table);
            }
        }

        /// <summary>The first column of the first row that the SQL selects, or null.</summary>
        public object findValue(string sql)
        {
            object value = executeScalar(sql);
            return value == System.DBNull.Value ? null : value;
        }

        public int getCount(string p0, string p1)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFDataTable search(string sql)
        {
            throw new System.NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFDataTable Search(string sql, System.Data.SqlClient.SqlParameter[] parameters)
        {
            throw new System.NotImplementedException();
        }

        public void executeNonQuery(string sql, System.Data.SqlClient.SqlParameter[] parameters)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.List<dynamic> getReader(object sql)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.IList find(string p0)
        {
            throw new System.NotImplementedException();
        }
    }
}
