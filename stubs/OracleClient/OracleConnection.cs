// Stands in for System.Data.OracleClient.OracleConnection (Microsoft's Oracle provider), handing on to
// MySqlConnector against MariaDB, whose session runs in Oracle mode.
using MySqlConnector;

namespace System.Data.OracleClient
{
    public sealed class OracleConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public OracleConnection(string connectionString)
        {
            // User variables carry the OUT parameters of procedure calls; TINYINT and CHAR(36) stay numbers and text.
            var builder = new MySqlConnectionStringBuilder(connectionString)
            {
                AllowUserVariables = true,
                TreatTinyAsBoolean = false,
                GuidFormat = MySqlGuidFormat.None
            };
            Inner = new MySqlConnection(builder.ConnectionString);
        }

        public ConnectionState State => Inner.State;

        public void Open()
        {
            Inner.Open();
            // Oracle rejects over-long values and takes '' and backslashes literally; its default isolation is read committed.
            using (var command = new MySqlCommand("SET SESSION sql_mode='ORACLE,STRICT_ALL_TABLES,NO_BACKSLASH_ESCAPES'; "
                                                + "SET SESSION TRANSACTION ISOLATION LEVEL READ COMMITTED", Inner))
                command.ExecuteNonQuery();
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(Inner.BeginTransaction(IsolationLevel.ReadCommitted));
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    // Stands in for System.Data.OracleClient.OracleTransaction.
    public sealed class OracleTransaction : IDisposable
    {
        internal readonly MySqlTransaction Inner;

        internal OracleTransaction(MySqlTransaction inner)
        {
            Inner = inner;
        }

        public void Commit() => Inner.Commit();
        public void Rollback() => Inner.Rollback();
        public void Dispose() => Inner.Dispose();
    }
}
