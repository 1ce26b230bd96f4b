/*
 * Runs SQL through whichever ADO.NET provider the "Dorvitec" config entry names. The constructor
 * reads the provider and connection string once. Each Execute call then opens a new connection
 * with Open, builds the command with CreateCommand and disposes the connection when it returns.
 * Parameters come from AddParameter so they are made by the same factory as the connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Dorvitec.DB
{
    /// <summary>
    /// Data access layer: the connection string named "Dorvitec" in the calling program's config
    /// file gives the connection string and the provider name.
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// Only two kinds; AddParameter maps Bool to DbType.Boolean and every other value to
        /// DbType.AnsiString.
        /// </summary>
        public enum DataType
        {
            Varchar,
            Bool
        }

        /// <summary>
        /// A value type, so each assignment copies it; a null Parameters array means the command
        /// takes no parameters.
        /// </summary>
        public struct CommandStruct
        {
            public string CommandText;
            public CommandType CommandType;
            public IDataParameter[] Parameters;
        }

        private DbProviderFactory factory;
        private string connectionString;

        public DataAccess()
        {
            // A "Dorvitec" entry must exist; the lookup gives null otherwise and reading
            // ProviderName throws.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["Dorvitec"];
            // The calling program registers the provider with DbProviderFactories.RegisterFactory.
            factory = DbProviderFactories.GetFactory(settings.ProviderName);
            connectionString = settings.ConnectionString;
        }

        /// <summary>
        /// Only the name and type are set; the caller assigns Value before running the command.
        /// </summary>
        public IDataParameter AddParameter(string name, DataType type)
        {
            DbParameter parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = type == DataType.Bool ? DbType.Boolean : DbType.AnsiString;
            return parameter;
        }

        /// <summary>
        /// Shorthand for a plain text command with no parameters.
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            CommandStruct command = new CommandStruct();
            command.CommandText = sql;
            command.CommandType = CommandType.Text;
            return ExecuteScalar(command);
        }

        public object ExecuteScalar(CommandStruct command)
        {
            // The scalar is read inside the using, so it is in hand before the connection is
            // disposed.
            using (DbConnection connection = Open())
            {
                return CreateCommand(connection, command).ExecuteScalar();
            }
        }

        public int ExecuteNonQuery(CommandStruct command)
        {
            using (DbConnection connection = Open())
            {
                return CreateCommand(connection, command).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose.
        /// </summary>
        private DbConnection Open()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        private static DbCommand CreateCommand(DbConnection connection, CommandStruct command)
        {
            DbCommand dbCommand = connection.CreateCommand();
            dbCommand.CommandText = command.CommandText;
            dbCommand.CommandType = command.CommandType;
            // Parameters are added in array order; when the array is null the command runs with
            // none.
            if (command.Parameters != null)
            {
                foreach (IDataParameter parameter in command.Parameters)
                {
                    dbCommand.Parameters.Add(parameter);
                }
            }
            return dbCommand;
        }
    }
}
