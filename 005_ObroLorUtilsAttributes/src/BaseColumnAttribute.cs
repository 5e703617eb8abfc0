using System;

namespace ObroLor.Utils.Attributes
{
	/// <summary>
	/// Attribute to associate a property with a database column.
	/// </summary>
	public class BaseColumnAttribute : Attribute
	{
		/// <summary>
		/// Gets or sets the name of the database column.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseColumnAttribute"/> class.
		/// </summary>
		/// <param name="name">The name of the column in the database.</param>
		public BaseColumnAttribute(String name)
		{
			// The name is stored exactly as passed, null or empty included; a named Name argument
			// overrides it afterwards.
			this.Name = name;
		}
	}
}
