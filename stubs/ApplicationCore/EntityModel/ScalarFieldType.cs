// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The type of a field which is a .NET type (chosen through a type shortcut): a scalar.
	/// </summary>
	public class ScalarFieldType : IFieldType
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="representedType">The .NET type.</param>
		public ScalarFieldType(Type representedType)
		{
			this.RepresentedType = representedType;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets Scalar.
		/// </summary>
		public FieldTypeKind KindOfType
		{
			get { return FieldTypeKind.Scalar; }
		}

		/// <summary>
		/// Gets the .NET type.
		/// </summary>
		public Type RepresentedType { get; private set; }

		/// <summary>
		/// Gets the full name of the .NET type.
		/// </summary>
		public string TypeName
		{
			get { return this.RepresentedType.FullName; }
		}

		/// <summary>
		/// Gets the name of the type as a project file names it as a field's type: the full name of the .NET type.
		/// </summary>
		public string FieldTypeForXml
		{
			get { return this.RepresentedType.FullName; }
		}
		#endregion
	}
}
