/*
 * Takes four arguments, registers a client with Dorvitec.Commons and prints what the Utils calls
 * report for it. The provider factory is registered first because the DataAccess constructor looks
 * it up by name. Before any Utils call, the schema from Schema.sql is laid if the database file
 * named by the "Dorvitec" connection string is absent. A wrong argument count prints usage and
 * returns 2; otherwise 0.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using Dorvitec.Commons;
using Dorvitec.DB;
using Dorvitec.Stubs;
using Microsoft.Data.Sqlite;

namespace Dorvitec.Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("usage: Example <app ID> <client ID> <client name> <description>");
                return 2;
            }

            // A calling program registers its provider; here it is the SQL Server stand-in.
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlServerStandIn.Instance);
            string connectionString = ConfigurationManager.ConnectionStrings["Dorvitec"].ConnectionString;
            // The connection string is read as a SQLite one only to find its file; opening a
            // SQLite connection creates that file, so after the first run the schema step is
            // skipped.
            if (!File.Exists(new SqliteConnectionStringBuilder(connectionString).DataSource))
            {
                DataAccess.CommandStruct schema = new DataAccess.CommandStruct();
                schema.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
                schema.CommandType = CommandType.Text;
                new DataAccess().ExecuteNonQuery(schema);
            }

            // The arguments map as app ID, client ID, client name, then this machine's name, then
            // the description as the last value.
            Utils.RegisterClient(args[0], args[1], args[2], Environment.MachineName, args[3]);
            Console.WriteLine("VerifyClient: " + Utils.VerifyClient(args[1]));
            Console.WriteLine("HashString: " + Utils.HashString(args[1]));
            Console.WriteLine("GetDiskID: " + Utils.GetDiskID());
            Console.WriteLine("GetDiskNumber: " + Utils.GetDiskNumber());
            return 0;
        }
    }
}
