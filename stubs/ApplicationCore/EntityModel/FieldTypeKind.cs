// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The kinds of field types.
	/// </summary>
	public enum FieldTypeKind
	{
		/// <summary>A .NET type through one of the system type shortcuts.</summary>
		Scalar,
		/// <summary>A value type definition of the project.</summary>
		ValueType,
		/// <summary>A .NET type through a type shortcut the user defined, e.g. an enum.</summary>
		Custom,
		// Other names used by callers for the values above.
		/// <summary>Alias of Scalar.</summary>
		DotNetType = Scalar,
		/// <summary>Alias of Scalar.</summary>
		Primitive = Scalar
	}
}
