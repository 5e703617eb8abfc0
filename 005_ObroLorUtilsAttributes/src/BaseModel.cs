using System;
using System.Data;
using System.Reflection;
using ObroLor.Utils.Attributes;

namespace ObroLor.Utils
{
	/// <summary>
	/// Base of the models: fills the properties marked with BaseColumn from a data reader.
	/// </summary>
	public class BaseModel
	{
		/// <summary>
		/// Reads the current row: each [BaseColumn] property takes the column of that name (any case);
		/// a column missing from the reader is skipped and DBNull leaves the default.
		/// </summary>
		public void Load(IDataReader reader)
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				foreach (PropertyInfo property in GetType().GetProperties())
				{
					BaseColumnAttribute column = property.GetCustomAttribute<BaseColumnAttribute>();
					if (column == null || !property.CanWrite || !String.Equals(column.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase))
						continue;

					object value = reader.GetValue(i);
					if (value == null || value is DBNull)
						continue;

					Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
					if (type.IsEnum)
						value = Enum.ToObject(type, Convert.ToInt32(value));
					else if (type == typeof(Boolean) && value is String)
						value = value.ToString() == "1" || value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase);
					else if (type != value.GetType())
						value = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);

					property.SetValue(this, value);
				}
			}
		}
	}
}
