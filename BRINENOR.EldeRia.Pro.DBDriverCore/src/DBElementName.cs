using System;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The name of a schema element (table, view, stored procedure, table valued function) as found in the database, with its description.
	/// Two instances are equal when their names are equal (case sensitive); the other values don't take part.
	/// </summary>
	public class DBElementName : IEquatable<DBElementName>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBElementName"/> class, with an empty description.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		public DBElementName(string name) : this(name, string.Empty)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DBElementName"/> class.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="description">The description of the element.</param>
		public DBElementName(string name, string description)
		{
			this.Name = name;
			this.Description = description;
		}


		#region Class Method Declarations
		/// <summary>
		/// Determines whether the other instance has the same name as this instance.
		/// </summary>
		/// <param name="other">The instance to compare with.</param>
		/// <returns>true if the names are equal, false otherwise</returns>
		public bool Equals(DBElementName other)
		{
			return (other != null) && string.Equals(this.Name, other.Name, StringComparison.Ordinal);
		}


		/// <summary>
		/// Determines whether the object specified is a DBElementName with the same name as this instance.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>true if the names are equal, false otherwise</returns>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as DBElementName);
		}


		/// <summary>
		/// Returns the hash code of the name.
		/// </summary>
		/// <returns>the hash code</returns>
		public override int GetHashCode()
		{
			return this.Name == null ? 0 : this.Name.GetHashCode();
		}


		/// <summary>
		/// Returns the name.
		/// </summary>
		/// <returns>the name</returns>
		public override string ToString()
		{
			return this.Name;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the element.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the description of the element.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the retrieval of the element has to perform post processing, e.g. a stored procedure whose
		/// resultsets have to be retrieved again.
		/// </summary>
		public bool PerformPostProcessing { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the element is a materialized view.
		/// </summary>
		public bool IsMaterializedView { get; set; }
		#endregion
	}
}
