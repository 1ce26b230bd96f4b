/*
 * Checks client registration and verification in Utils against a new database for each test. The
 * constructor registers the provider, deletes tests.db and lays the schema, so no state carries
 * over between tests. Execute runs extra SQL with values bound as @P0, @P1 and so on. The first
 * test shows a client is enabled only when registered while the AutoPostClient option is "1", and
 * keeps that state on later registrations.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Dorvitec.DB;
using Dorvitec.Stubs;
using Xunit;

namespace Dorvitec.Commons.Tests
{
    public class ClientTests
    {
        // Each test starts on a new database, with the schema laid as a calling program lays it.
        public ClientTests()
        {
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlServerStandIn.Instance);
            // File.Delete does nothing when the file is absent, so the first test run needs no
            // existing database.
            File.Delete("tests.db");
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")));
        }

        private static void Execute(string sql, params string[] values)
        {
            DataAccess dal = new DataAccess();
            DataAccess.CommandStruct command = new DataAccess.CommandStruct();
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            // With no values this is an empty array rather than null, so CreateCommand adds
            // nothing.
            command.Parameters = new IDataParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters[i] = dal.AddParameter("@P" + i, DataAccess.DataType.Varchar);
                command.Parameters[i].Value = values[i];
            }
            dal.ExecuteNonQuery(command);
        }

        [Fact]
        public void ClientIsEnabledOnlyWhenAutoPostClientIsOnAndStaysEnabled()
        {
            Utils.RegisterClient("app", "client", "Client", "host", "");
            Assert.False(Utils.VerifyClient("client"));

            // Sets the AutoPostClient option to "1" before the second registration.
            Execute("INSERT INTO Options (Name,DATA) VALUES(@P0,@P1)", "AutoPostClient", "1");
            Utils.RegisterClient("app", "client", "Client", "host", "");
            Assert.True(Utils.VerifyClient("client"));

            // Removes every option, so the third registration runs with AutoPostClient unset.
            Execute("DELETE FROM Options");
            Utils.RegisterClient("app", "client", "Client", "host", "again");
            // The client registered while the option was on stays enabled even though the option
            // is gone and the description changed.
            Assert.True(Utils.VerifyClient("client"));
        }

        [Fact]
        public void UnknownClientIsNotVerified()
        {
            Utils.RegisterClient("app", "client", "Client", "host", "");
            // Verification is per client ID: "other" was never registered.
            Assert.False(Utils.VerifyClient("other"));
        }
    }
}
