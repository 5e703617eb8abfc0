/*
 * Runs raw SQL text against one Oracle connection and at most one transaction. The expected order
 * is construct, Open, BeginTransaction, run statements, Commit or Rollback, and finally Close or
 * Dispose, which release both objects. The insert, delete, update and sequence methods throw
 * unless a transaction exists, while ExecuteDataReader starts one itself. The four Execute methods
 * refuse text led by another statement's keyword, and on a database error they attach the query to
 * the exception before rethrowing.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Data.OracleClient;
using ObroLor.Utils.Contracts;

namespace ObroLor.Data.Connections
{
    public class OracleServerConnection : IBaseConnection, IDisposable
    {
        readonly OracleConnection _Connection;
        /// <summary>
        /// Null until BeginTransaction or ExecuteDataReader sets it. Every command is bound to it,
        /// and the write methods treat null as a missing precondition.
        /// </summary>
        OracleTransaction _Transaction = null;

        #region [Constructor]
        public OracleServerConnection()
        {
            // Reads the configuration entry named "connectionString"; if that entry is absent the
            // indexer returns null and this line throws. The connection is created here but not
            // opened.
            _Connection = new OracleConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        }
        #endregion

        #region [Connections]
        public void Open()
        {
            if (_Connection.State != ConnectionState.Open)
                _Connection.Open();
        }
        public void Close()
        {
            if (_Transaction != null)
                _Transaction.Dispose();
            if (_Connection != null)
                _Connection.Dispose();
        }
        public void BeginTransaction()
        {
            // Any earlier transaction is disposed before it is replaced. BeginTransaction needs an
            // open connection, so Open must come first.
            if (_Transaction != null)
                _Transaction.Dispose();
            _Transaction = _Connection.BeginTransaction();
        }
        public void RollbackTransaction()
        {
            // Needs a prior BeginTransaction; while the field is still null this call throws.
            _Transaction.Rollback();
        }
        public void CommitTransaction()
        {
            _Transaction.Commit();
        }
        #endregion

        #region [Queries]
        public decimal NextSequence(String sequenceName)
        {
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            StringBuilder sql = new StringBuilder();
            // The name is inserted as given: a sequence named S yields SELECT S.NEXTVAL FROM DUAL,
            // and the scalar result is converted to decimal.
            sql.AppendFormat("SELECT {0}.NEXTVAL FROM DUAL", sequenceName);
            using(OracleCommand command = new OracleCommand(sql.ToString(), _Connection, _Transaction))
            {
                return Convert.ToDecimal(command.ExecuteScalar());
            }
        }
        public Int32 ExecuteInsert(String query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            // Only the statement's own keyword is checked, so a column or value that holds such a word passes.
            String auxiliar = query.ToUpper().Trim();
            // Uppercasing and trimming make the test case-insensitive and ignore leading spaces,
            // so "  select x" is refused. Any leading word outside these five is accepted.
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("DELETE") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteInsert permite somente inserts.");
            ///END VALIDATION
            try
            {
                using (OracleCommand command = new OracleCommand(query, _Connection, _Transaction))
                {
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // The failing statement is stored under the key "query" in the exception's Data
                // for handlers to log. The validation exceptions above are thrown outside this try
                // and carry no such entry.
                e.Data.Add("query", query);
                throw e;
            }
        }
        public Int32 ExecuteDelete(String query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            String auxiliar = query.ToUpper().Trim();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteDelete permite somente deletes.");
            ///END VALIDATION
            try
            {
                using (OracleCommand command = new OracleCommand(query, _Connection, _Transaction))
                {
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                e.Data.Add("query", query);
                throw e;
            }
        }
        public Int32 ExecuteUpdate(String query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                throw new Exception("Transaction not found");
            String auxiliar = query.ToUpper().Trim();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("DELETE") || auxiliar.StartsWith("SELECT"))
                throw new Exception("Query inválida. O Método ExecuteUpdate permite somente updates.");
            ///END VALIDATION
            try
            {
                using (OracleCommand command = new OracleCommand(query, _Connection, _Transaction))
                {
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                e.Data.Add("query", query);
                throw e;
            }
        }
        /// <summary>
        /// Unlike the write methods, a missing transaction is not an error here. One is begun
        /// before validation, so even a refused query leaves a transaction open until Close.
        /// </summary>
        public IDataReader ExecuteDataReader(String query)
        {
            ///START VALIDATION
            if (_Transaction == null)
                BeginTransaction();
            String auxiliar = query.ToUpper().Trim();
            if (auxiliar.StartsWith("DROP") || auxiliar.StartsWith("CREATE") || auxiliar.StartsWith("INSERT") || auxiliar.StartsWith("UPDATE") || auxiliar.StartsWith("DELETE"))
                throw new Exception("Query inválida. O Método ExecuteDataReader permite somente selects.");
            ///END VALIDATION
            try
            {
                using (OracleCommand command = new OracleCommand(query, _Connection, _Transaction))
                {
                    // The caller owns the returned reader and must dispose it; only the command is
                    // disposed here.
                    return command.ExecuteReader();
                }
            }
            catch (Exception e)
            {
                e.Data.Add("query", query);
                throw e;
            }
        }
        #endregion

        #region [Dispose]
        public void Dispose()
        {
            Close();
        }
        #endregion
    }
}
