// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A value type: a named set of fields which is used as the type of a field of another element.
	/// </summary>
	public class ValueTypeDefinition : EntityBaseElement, IFieldType
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the value type.</param>
		/// <param name="groupName">The group the value type is placed in; empty for none.</param>
		public ValueTypeDefinition(string name, string groupName) : base(name, groupName)
		{
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "value type".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "value type"; }
		}

		/// <summary>
		/// Gets ValueTypes.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.ValueTypes; }
		}

		/// <summary>
		/// Gets ValueType.
		/// </summary>
		public FieldTypeKind KindOfType
		{
			get { return FieldTypeKind.ValueType; }
		}

		/// <summary>
		/// Gets null: a value type isn't a .NET type.
		/// </summary>
		public Type RepresentedType
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the full name of the value type.
		/// </summary>
		public string TypeName
		{
			get { return this.FullName; }
		}

		/// <summary>
		/// Gets the name of the type as a project file names it as a field's type: its full name.
		/// </summary>
		public string FieldTypeForXml
		{
			get { return this.FullName; }
		}
		#endregion
	}
}
