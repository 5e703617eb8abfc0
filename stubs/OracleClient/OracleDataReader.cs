// Stands in for System.Data.OracleClient.OracleDataReader (Microsoft's Oracle provider). It holds the
// rows read from MySqlConnector, and gives every number as decimal, the way Oracle's NUMBER arrives.
using System.Collections.Generic;
using System.Globalization;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public sealed class OracleDataReader : IDataReader
    {
        readonly string[] _Names;
        readonly Type[] _Types;
        readonly string[] _TypeNames;
        readonly List<object[]> _Rows = new List<object[]>();
        int _Index = -1;

        internal OracleDataReader(MySqlDataReader reader)
        {
            _Names = new string[reader.FieldCount];
            _Types = new Type[reader.FieldCount];
            _TypeNames = new string[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                _Names[i] = reader.GetName(i);
                _Types[i] = IsNumber(reader.GetFieldType(i)) ? typeof(decimal) : reader.GetFieldType(i);
                _TypeNames[i] = reader.GetDataTypeName(i);
            }
            // All rows are read into memory here, in the constructor, whereas the provider's
            // reader fetches rows from the server as Read advances.
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                for (int i = 0; i < row.Length; i++)
                    row[i] = ToOracle(row[i]);
                _Rows.Add(row);
            }
            RecordsAffected = reader.RecordsAffected;
        }

        internal static object ToOracle(object value)
        {
            return value != null && IsNumber(value.GetType()) ? Convert.ToDecimal(value, CultureInfo.InvariantCulture) : value;
        }

        static bool IsNumber(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double:
                    return true;
                default:
                    return false;
            }
        }

        object[] Row
        {
            get
            {
                if (_Index < 0 || _Index >= _Rows.Count)
                    throw new InvalidOperationException("No data exists for the row/column.");
                return _Rows[_Index];
            }
        }

        public bool Read() => ++_Index < _Rows.Count;
        public bool NextResult() => false;
        public void Close() => IsClosed = true;
        public void Dispose() => Close();
        public int Depth => 0;
        public bool IsClosed { get; private set; }
        public int RecordsAffected { get; }
        public int FieldCount => _Names.Length;

        /// <summary>
        /// Throws in this stub, whereas the provider's reader returns a DataTable describing the
        /// columns.
        /// </summary>
        public DataTable GetSchemaTable() => throw new NotSupportedException();

        public string GetName(int i) => _Names[i];
        public string GetDataTypeName(int i) => _TypeNames[i];
        public Type GetFieldType(int i) => _Types[i];

        // Like the Framework's provider: an exact name first, then the same name in another case.
        public int GetOrdinal(string name)
        {
            int i = Array.IndexOf(_Names, name);
            if (i < 0)
                i = Array.FindIndex(_Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                throw new IndexOutOfRangeException(name);
            return i;
        }

        public object GetValue(int i) => Row[i];
        public int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(Row, values, count);
            return count;
        }
        public bool IsDBNull(int i) => Row[i] is DBNull;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));

        public bool GetBoolean(int i) => Convert.ToBoolean(Row[i], CultureInfo.InvariantCulture);
        public byte GetByte(int i) => Convert.ToByte(Row[i], CultureInfo.InvariantCulture);
        public char GetChar(int i) => Convert.ToChar(Row[i], CultureInfo.InvariantCulture);
        public DateTime GetDateTime(int i) => Convert.ToDateTime(Row[i], CultureInfo.InvariantCulture);
        public decimal GetDecimal(int i) => Convert.ToDecimal(Row[i], CultureInfo.InvariantCulture);
        public double GetDouble(int i) => Convert.ToDouble(Row[i], CultureInfo.InvariantCulture);
        public float GetFloat(int i) => Convert.ToSingle(Row[i], CultureInfo.InvariantCulture);
        public Guid GetGuid(int i) => Row[i] is Guid guid ? guid : new Guid(Convert.ToString(Row[i], CultureInfo.InvariantCulture));
        public short GetInt16(int i) => Convert.ToInt16(Row[i], CultureInfo.InvariantCulture);
        public int GetInt32(int i) => Convert.ToInt32(Row[i], CultureInfo.InvariantCulture);
        public long GetInt64(int i) => Convert.ToInt64(Row[i], CultureInfo.InvariantCulture);
        public string GetString(int i) => Convert.ToString(Row[i], CultureInfo.InvariantCulture);
        public IDataReader GetData(int i) => throw new NotSupportedException();

        /// <summary>
        /// Both throw in this stub, whereas the provider's reader copies bytes or characters of a
        /// column into the caller's buffer.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
    }
}
