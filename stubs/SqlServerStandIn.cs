// Stand-in for SQL Server: a provider factory that hands on to SQLite (Microsoft.Data.Sqlite) over
// a database file, and does what SQL Server does with the T-SQL that Dorvitec.Commons sends where
// SQLite differs: the IF NOT EXISTS(...) BEGIN ... END block, and COUNT answered as an int.
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Dorvitec.Stubs
{
    public class SqlServerStandIn : DbProviderFactory
    {
        public static readonly SqlServerStandIn Instance = new SqlServerStandIn();

        public override DbConnection CreateConnection()
        {
            return new Connection();
        }

        public override DbParameter CreateParameter()
        {
            return new SqliteParameter();
        }

        private class Connection : SqliteConnection
        {
            public override SqliteCommand CreateCommand()
            {
                return new Command { Connection = this };
            }
        }

        private class Command : SqliteCommand
        {
            private static readonly Regex IfNotExists = new Regex(
                @"^\s*IF\s+NOT\s+EXISTS\s*\((?<condition>.*?)\)\s*BEGIN\b(?<body>.*)\bEND\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // T-SQL needs no ';' between statements; here each one starts on a line of its own.
            private static readonly Regex StatementStart = new Regex(
                @"^(?=\s*(DELETE|INSERT|UPDATE)\b)", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            private static readonly Regex Count = new Regex(@"^\s*SELECT\s+COUNT\s*\(", RegexOptions.IgnoreCase);

            public override int ExecuteNonQuery()
            {
                Match block = IfNotExists.Match(CommandText);
                if (!block.Success) return base.ExecuteNonQuery();

                string text = CommandText;
                try
                {
                    CommandText = "SELECT EXISTS(" + block.Groups["condition"].Value + ")";
                    if ((long)base.ExecuteScalar() != 0) return -1;
                    CommandText = StatementStart.Replace(block.Groups["body"].Value, ";");
                    return base.ExecuteNonQuery();
                }
                finally
                {
                    CommandText = text;
                }
            }

            public override object ExecuteScalar()
            {
                object value = base.ExecuteScalar();
                if (value is long && Count.IsMatch(CommandText)) return (int)(long)value;
                return value;
            }
        }
    }
}
