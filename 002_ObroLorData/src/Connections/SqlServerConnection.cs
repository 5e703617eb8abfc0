/*
 * Runs raw SQL text against one SQL Server connection and at most one transaction, in the same
 * call order as the Oracle class: construct, Open, BeginTransaction, run statements, Commit or
 * Rollback, then Close or Dispose. The insert, delete, update and sequence methods throw unless a
 * transaction exists, while ExecuteDataReader begins one. Unlike the Oracle class, query text is
 * uppercased but not trimmed, and database errors reach the caller without the query attached.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Connections
{
    /// <summary>
    /// SQL Server counterpart. Its guards check only the query's leading keyword, as the Oracle
    /// version does.
    /// </summary>
    public class SqlServerConnection : IBaseConnection, IDisposable
    {
        readonly SqlConnection _Connection;
        /// <summary>
        /// Set by BeginTransaction or ExecuteDataReader, and every command here is enlisted in it.
        /// SqlClient refuses to run a command on a connection with a pending local transaction
        /// unless the command carries that transaction.
        /// </summary>
        SqlTransaction _Transaction = null;

        #region [Constructor]
        public SqlServerConnection()
        {
            // Uses the same "connectionString" configuration entry as the Oracle class. A missing
            // entry makes this line throw, and the connection is left closed.
            _Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        }
        #endregion

        #region [Connections]
        public void Open()
        {
            if (_Connection.State != ConnectionState.Open)
                _Connection.Open();
        }
        /// <summary>
        /// Disposes the transaction before its connection; disposing an uncommitted SqlTransaction
        /// rolls it back.
        /// </summary>
        public void Close()
        {
            if (_Transaction != null)
                _Transaction.Dispose();
            if (_Connection != null)
                _Connection.Dispose();
        }
        public void BeginTransaction()
        {
            // The earlier transaction is disposed before it is replaced. The connection must be
            // open, or BeginTransaction throws.
            if (_Transaction != null)
                _Transaction.Dispose();
            _Transaction = _Connection.BeginTransaction();
        }
        public void RollbackTransaction()
        {
            // Throws if no transaction has been begun, because the field is still null.
            _Transaction.Rollback();
        }
        public void CommitTransaction()
        {
            _Transaction.Commit();
        }
        #endregion

        #region [Queries]
        public int ExecuteInsert(string query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            // There is no Trim here, so the keyword must sit at the very first character. Text
            // that begins with a space or a line break matches none of the five checks.
            String auxiliar = query.ToUpper();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("DELETE") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteInsert permite somente inserts.");
            ///END VALIDATION

            using (SqlCommand command = new SqlCommand(query, _Connection, _Transaction))
            {
                // Returns the affected-row count, and a SqlException passes to the caller
                // unchanged.
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteDelete(string query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            String auxiliar = query.ToUpper();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteDelete permite somente deletes.");
            ///END VALIDATION

            using (SqlCommand command = new SqlCommand(query, _Connection, _Transaction))
            {
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteUpdate(string query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            String auxiliar = query.ToUpper();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("DELETE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteUpdate permite somente updates.");
            ///END VALIDATION

            using (SqlCommand command = new SqlCommand(query, _Connection, _Transaction))
            {
                return command.ExecuteNonQuery();
            }
        }

        public IDataReader ExecuteDataReader(String query)
        {
            // Begins a transaction before validation when none exists, so a refused query still
            // leaves one open until Close.
            if (_Transaction == null)
                this.BeginTransaction();

            ///START VALIDATION
            String auxiliar = query.ToUpper();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("DELETE"))
                throw new Exception("Query inválida. O Método ExecuteDataReader permite somente selects.");  
            ///END VALIDATION

            using (SqlCommand command = new SqlCommand(query, _Connection, _Transaction))
            {
                // The returned reader belongs to the caller, who must dispose it.
                return command.ExecuteReader();
            }
        }
        #endregion

        #region [Dispose]
        public void Dispose()
        {
            Close();
        }
        #endregion

        public decimal NextSequence(string sequenceName)
        {
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            StringBuilder sql = new StringBuilder();
            // Uses the NEXT VALUE FOR syntax: a sequence named S yields SELECT NEXT VALUE FOR S;,
            // and the ExecuteScalar result is converted to decimal.
            sql.AppendFormat("SELECT NEXT VALUE FOR {0};", sequenceName);
            using (SqlCommand command = new SqlCommand(sql.ToString(), _Connection, _Transaction))
            {
                return Convert.ToDecimal(command.ExecuteScalar());
            }
        }
    }
}
