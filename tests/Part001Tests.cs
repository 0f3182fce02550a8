using System;
using System.Collections.Generic;
using System.IO;
using Lanmeria.TP.Web.Interface;
using Lanmeria.TP.Web.Service;
using Npgsql;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Xunit;

namespace Tests
{
    /// <summary>001: the web API's controller mapping, read from Appserver/config/tapiroutes.xml and its table on PostgreSQL.</summary>
    public class Part001Tests : IDisposable
    {
        /// <summary>
        /// The service's own type, so a row naming it resolves.
        /// </summary>
        private const string Service = "Lanmeria.TP.Web.Service.ControllerMappingService, Lanmeria.TP.WebService";

        // Where the code looks: beside the base directory, as on the server.
        private static readonly string ConfigPath = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName, "Appserver", "config", "tapiroutes.xml");

        /// <summary>
        /// xUnit builds the class for each test, so every test starts from the checked-in
        /// tapiroutes.xml. It is copied beside the base directory from the folder holding
        /// Directory.Build.props, since one test overwrites that file.
        /// </summary>
        public Part001Tests()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Directory.Build.props")))
            {
                // TrimEnd stops GetDirectoryName returning the same folder for a path ending in
                // '/'.
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.Copy(Path.Combine(root, "Appserver", "config", "tapiroutes.xml"), ConfigPath, true);
            // Clears rows that a stopped run left.
            Dispose();
        }

        public void Dispose()
        {
            // The tests use ids 9001 to 9009 only.
            Sql("delete from tapiroutes where id between 9001 and 9009");
        }

        [Fact]
        public void MapsEachCodeToItsTypeAndSkipsATypeThatDoesNotResolve()
        {
            Sql("insert into tapiroutes (id, code, assemblyPath, versionNo) values (9001, 'mapping', @p, '1')", Service);
            Sql("insert into tapiroutes (id, code, assemblyPath, versionNo) values (9002, 'gone', @p, '1')", "Lanmeria.TP.Web.Service.NoSuchController, Lanmeria.TP.WebService");

            Dictionary<string, Type> mapping = ServiceFactory.getService<IControllerMapping>().GetControllerMapping();

            // Codes come back upper-cased: 'mapping' is found as MAPPING.
            Assert.Equal(typeof(ControllerMappingService), mapping["MAPPING"]);
            Assert.False(mapping.ContainsKey("gone"));
        }

        [Fact]
        public void CodesThatDifferOnlyByCaseAbortTheLoad()
        {
            Sql("insert into tapiroutes (id, code, assemblyPath, versionNo) values (9001, 'mapping', @p, '1')", Service);
            Sql("insert into tapiroutes (id, code, assemblyPath, versionNo) values (9002, 'Mapping', @p, '1')", Service);

            // 'mapping' and 'Mapping' meet on one key, and the load throws rather than keep
            // either.
            Assert.Throws<ArgumentException>(() => new ControllerMappingService().GetControllerMapping());
        }

        [Fact]
        public void ATableNameThatIsNotAPlainNameIsRefused()
        {
            // The table name carries a where clause, and it is refused before any query.
            File.WriteAllText(ConfigPath, "<tapiroutes><db><instance></instance><table>tapiroutes where 1=1</table></db></tapiroutes>");

            Assert.Throws<InvalidOperationException>(() => new ControllerMappingService().GetControllerMapping());
        }

        private static void Sql(string sql, string p = null)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(DBSessionFactory.ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                if (p != null)
                {
                    command.Parameters.AddWithValue("p", p);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
