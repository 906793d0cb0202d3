// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A type converter a field mapping can use to convert between the field's .NET type and the target field's type.
	/// </summary>
	public class TypeConverterDefinition
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeFullName">The full name of the converter's type.</param>
		public TypeConverterDefinition(string typeFullName)
		{
			this.TypeFullName = typeFullName;
		}


		/// <summary>
		/// Returns true if the object specified is a type converter definition of the same converter type.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as TypeConverterDefinition;
			return (other != null) && (other.TypeFullName == this.TypeFullName);
		}


		/// <summary>
		/// Returns the hash code of the converter type's name.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.TypeFullName ?? string.Empty).GetHashCode();
		}


		/// <summary>
		/// Returns the full name of the converter's type.
		/// </summary>
		public override string ToString()
		{
			return this.TypeFullName;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the full name of the converter's type.
		/// </summary>
		public string TypeFullName { get; private set; }

		/// <summary>
		/// Gets or sets the .NET type the converter turns the values into; a field using the converter has this type. Null if unknown.
		/// </summary>
		public Type CoreType { get; set; }
		#endregion
	}
}
