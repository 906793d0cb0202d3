// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The type of a field: a type shortcut or a value type definition.
	/// </summary>
	public interface IFieldType
	{
		/// <summary>
		/// Gets the kind of type.
		/// </summary>
		FieldTypeKind KindOfType { get; }

		/// <summary>
		/// Gets the .NET type represented; null for a value type definition.
		/// </summary>
		Type RepresentedType { get; }

		/// <summary>
		/// Gets the name of the type as the user sees it.
		/// </summary>
		string TypeName { get; }

		/// <summary>
		/// Gets the name of the type as a project file names it as a field's type.
		/// </summary>
		string FieldTypeForXml { get; }
	}
}
