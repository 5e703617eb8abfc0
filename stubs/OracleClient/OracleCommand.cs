// Stands in for System.Data.OracleClient.OracleCommand (Microsoft's Oracle provider), handing on to
// MySqlConnector. Text commands run as given (a DELETE without FROM gets one); a stored procedure is called by parameter name, the
// way the Framework's provider binds "SP(p => :p, ...)".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public sealed class OracleCommand : IDisposable
    {
        // Oracle takes "DELETE table WHERE ..." without FROM; MariaDB needs the FROM.
        static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase);

        public OracleCommand()
        {
        }

        public OracleCommand(string cmdText, OracleConnection connection, OracleTransaction tx)
        {
            CommandText = cmdText;
            Connection = connection;
            Transaction = tx;
        }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleConnection Connection { get; set; }
        internal OracleTransaction Transaction { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public int ExecuteNonQuery()
        {
            if (CommandType == CommandType.StoredProcedure)
                return ExecuteProcedure();
            using (var command = Create(DeleteWithoutFrom.Replace(CommandText, "DELETE FROM ")))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (var command = Create(CommandText))
                return OracleDataReader.ToOracle(command.ExecuteScalar());
        }

        // The rows are read at once, so the reader outlives this command and other commands can run while it is open.
        public OracleDataReader ExecuteReader()
        {
            using (var command = Create(CommandText))
            using (var reader = command.ExecuteReader())
                return new OracleDataReader(reader);
        }

        public void Dispose()
        {
        }

        MySqlCommand Create(string text)
        {
            // A committed or rolled-back transaction counts as none, as the Framework's provider drops a completed one.
            return new MySqlCommand(text, Connection.Inner, Transaction?.Inner.Connection != null ? Transaction.Inner : null);
        }

        // MariaDB procedures have no parameter defaults: every declared parameter is passed in its
        // declared order, and an input that was not added or has no value goes as NULL.
        int ExecuteProcedure()
        {
            var declared = new List<KeyValuePair<string, string>>();
            using (var command = Create("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS "
                                      + "WHERE SPECIFIC_SCHEMA = DATABASE() AND UPPER(SPECIFIC_NAME) = UPPER(@name) AND ROUTINE_TYPE = 'PROCEDURE' "
                                      + "AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION"))
            {
                command.Parameters.AddWithValue("@name", CommandText);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        declared.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
            }
            var unknown = Parameters.Items.FirstOrDefault(p => !declared.Any(d => string.Equals(d.Key, p.ParameterName, StringComparison.OrdinalIgnoreCase)));
            if (unknown != null)
                throw new Exception("PLS-00306: wrong number or types of arguments in call to '" + CommandText + "' (" + unknown.ParameterName + ")");

            var outputs = new List<KeyValuePair<string, OracleParameter>>();
            using (var call = Create(null))
            {
                var arguments = new List<string>();
                for (int i = 0; i < declared.Count; i++)
                {
                    var parameter = Parameters.Find(declared[i].Key);
                    if (declared[i].Value != "IN")
                    {
                        arguments.Add("@ora_out" + i);
                        if (parameter != null)
                            outputs.Add(new KeyValuePair<string, OracleParameter>("@ora_out" + i, parameter));
                    }
                    else if (parameter == null || parameter.Value == null)
                        arguments.Add("NULL");
                    else
                    {
                        arguments.Add("@ora_in" + i);
                        call.Parameters.AddWithValue("@ora_in" + i, InputValue(parameter));
                    }
                }
                call.CommandText = "CALL " + CommandText + "(" + string.Join(", ", arguments) + ")";
                call.ExecuteNonQuery();
            }
            if (outputs.Count > 0)
            {
                using (var select = Create("SELECT " + string.Join(", ", outputs.Select(o => o.Key))))
                using (var reader = select.ExecuteReader())
                {
                    reader.Read();
                    for (int i = 0; i < outputs.Count; i++)
                        outputs[i].Value.Value = OutputValue(reader.GetValue(i), outputs[i].Value.OracleType);
                }
            }
            return -1;
        }

        static object InputValue(OracleParameter parameter)
        {
            // A VarChar input longer than its Size is cut to Size, as DbParameter does.
            if (parameter.Value is string text && parameter.OracleType == OracleType.VarChar && parameter.Size > 0 && text.Length > parameter.Size)
                return text.Substring(0, parameter.Size);
            return parameter.Value;
        }

        static object OutputValue(object value, OracleType type)
        {
            if (value == null || value is DBNull)
                return DBNull.Value;
            if (value is byte[] bytes)
                value = Encoding.UTF8.GetString(bytes);
            switch (type)
            {
                case OracleType.Number:
                    return value is string s ? decimal.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case OracleType.Int32:
                    return value is string n ? (int)decimal.Parse(n, CultureInfo.InvariantCulture) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case OracleType.DateTime:
                    return value is string d ? DateTime.Parse(d, CultureInfo.InvariantCulture) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
