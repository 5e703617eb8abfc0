// Stands in for System.Data.OracleClient.OracleParameter, OracleParameterCollection and OracleType
// (Microsoft's Oracle provider); only the members the callers use.
using System.Collections.Generic;

namespace System.Data.OracleClient
{
    /// <summary>
    /// Four members only, whereas the provider's OracleType lists many more Oracle types.
    /// </summary>
    public enum OracleType
    {
        DateTime,
        Int32,
        Number,
        VarChar
    }

    public sealed class OracleParameter
    {
        /// <summary>
        /// Internal here, so parameters come only from the collection's Add. The provider's
        /// OracleParameter has public constructors and settable ParameterName, OracleType and Size.
        /// </summary>
        internal OracleParameter(string name, OracleType type, int size)
        {
            ParameterName = name;
            OracleType = type;
            Size = size;
        }

        public string ParameterName { get; }
        public OracleType OracleType { get; }
        public int Size { get; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public object Value { get; set; }
    }

    public sealed class OracleParameterCollection
    {
        readonly List<OracleParameter> _Items = new List<OracleParameter>();

        internal IEnumerable<OracleParameter> Items => _Items;

        public OracleParameter Add(string parameterName, OracleType dataType)
        {
            return Add(parameterName, dataType, 0);
        }

        public OracleParameter Add(string parameterName, OracleType dataType, int size)
        {
            var parameter = new OracleParameter(parameterName, dataType, size);
            _Items.Add(parameter);
            return parameter;
        }

        public void Clear()
        {
            _Items.Clear();
        }

        // Like the Framework's provider: an exact name first, then the same name in another case.
        public OracleParameter this[string parameterName]
        {
            get
            {
                var parameter = _Items.Find(p => p.ParameterName == parameterName)
                             ?? Find(parameterName);
                if (parameter == null)
                    throw new IndexOutOfRangeException("Invalid index for this OracleParameterCollection: " + parameterName);
                return parameter;
            }
        }

        internal OracleParameter Find(string parameterName)
        {
            return _Items.Find(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
