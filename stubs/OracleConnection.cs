// Stand-in for the Oracle client and server, which can't be had here: the members that
// src/Program.cs calls, handed on to PostgreSQL through Npgsql. Built with -p:OracleStandIn=true.
using System.Data.Common;

using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// A connection to the stand-in server, made from an Oracle connection string.
    /// </summary>
    public class OracleConnection
    {
        /// <summary>
        /// Data Source is the host; the database is the one named after the user.
        /// </summary>
        /// <param name="connectionString"></param>
        public OracleConnection(string connectionString)
        {
            var oracle = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = (string) oracle["Data Source"],
                Username = (string) oracle["User ID"],
                Password = (string) oracle["Password"]
            };
            connection = new NpgsqlConnection(builder.ConnectionString);
        }

        public void Open() => connection.Open();

        public NpgsqlCommand CreateCommand() => connection.CreateCommand();

        public void Close() => connection.Close();

        /* Private storage */
        private readonly NpgsqlConnection connection;
    }
}
