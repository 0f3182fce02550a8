// Stand-in for Ufida.T.EAP.Dal.DBSession: runs the given SQL on PostgreSQL through Npgsql, with the T-SQL forms that
// PostgreSQL can't take rewritten (TSqlDialect).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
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
            return Run(sql, null, Fill);
        }

        public int executeNonQuery(string sql)
        {
            return Run(sql, null, command => command.ExecuteNonQuery());
        }

        public object executeScalar(string sql)
        {
            return Run(sql, null, command => command.ExecuteScalar());
        }

        /// <summary>Runs the SQL, in PostgreSQL's dialect, with the parameters given by name (@name). A string goes as an
        /// untyped literal, which the server takes as the type that its place needs, as SQL Server converts it.</summary>
        private T Run<T>(string sql, IEnumerable<KeyValuePair<string, object>> parameters, Func<NpgsqlCommand, T> work)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand(TSqlDialect.ToPostgreSql(sql), connection))
            {
                foreach (KeyValuePair<string, object> parameter in parameters ?? new Dictionary<string, object>())
                {
                    NpgsqlParameter value = new NpgsqlParameter(parameter.Key.TrimStart('@'), parameter.Value ?? DBNull.Value);
                    if (parameter.Value is string)
                    {
                        value.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
                    }
                    command.Parameters.Add(value);
                }
                return work(command);
            }
        }

        private static DataTable Fill(NpgsqlCommand command)
        {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        private static IEnumerable<KeyValuePair<string, object>> Values(SqlParameter[] parameters)
        {
            return (parameters ?? new SqlParameter[0]).Select(p => new KeyValuePair<string, object>(p.ParameterName, p.Value));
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

        /// <summary>The session's command for the given code that runs through SQL Server's client itself: that client's, with no
        /// connection (SQL Server can't be had), so what runs through it refuses.</summary>
        public IDbCommand Command { get; set; } = new SqlCommand();
        public dynamic Conn { get; set; }

        /// <summary>The rows that the SQL selects.</summary>
        public Ufida.T.EAP.Data.UFTable findTable(string sql)
        {
            return new Ufida.T.EAP.Data.UFTable(findDataTable(sql));
        }

        /// <summary>The first column of the first row, as executeScalar.</summary>
        public object executeScalar(string p0, bool p1)
        {
            return executeScalar(p0);
        }

        /// <summary>Runs the statement, as executeNonQuery.</summary>
        public void execute(string p0)
        {
            executeNonQuery(p0);
        }

        public void openConn()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>The rows that the SQL selects, with the parameters given by name (@name).</summary>
        public Ufida.T.EAP.Data.UFTable findTable(string querySql, System.Collections.Generic.Dictionary<string, object> queryParamaters)
        {
            return new Ufida.T.EAP.Data.UFTable(Run(querySql, queryParamaters, Fill));
        }

        /// <summary>The first column of the first row that the SQL selects, or null.</summary>
        public object findValue(string sql)
        {
            object value = executeScalar(sql);
            return value == System.DBNull.Value ? null : value;
        }

        /// <summary>How many rows of the table (p0) meet the caller's condition (p1).</summary>
        public int getCount(string p0, string p1)
        {
            return System.Convert.ToInt32(executeScalar("select count(*) from " + p0 + " where " + p1));
        }

        /// <summary>The rows that the SQL selects.</summary>
        public Ufida.T.EAP.Data.UFDataTable search(string sql)
        {
            return new Ufida.T.EAP.Data.UFDataTable(findDataTable(sql));
        }

        /// <summary>The rows that the SQL selects, with SQL Server's parameters (@name) given.</summary>
        public Ufida.T.EAP.Data.UFDataTable Search(string sql, System.Data.SqlClient.SqlParameter[] parameters)
        {
            return new Ufida.T.EAP.Data.UFDataTable(Run(sql, Values(parameters), Fill));
        }

        public void executeNonQuery(string sql, System.Data.SqlClient.SqlParameter[] parameters)
        {
            Run(sql, Values(parameters), command => command.ExecuteNonQuery());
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
