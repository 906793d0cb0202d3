// Stand-in of the designer's application core (not among the sources): the members of mappings the code generator and the
// TDL interpreter call.
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a field onto a target field: the members the code generator uses.
	/// </summary>
	public partial class FieldMapping
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets the field mapped, with the path to it (in the stand-in the path is the field itself).
		/// </summary>
		public MappableFieldWrapper MappedFieldWrapper
		{
			get { return new MappableFieldWrapper(null, this.MappedFieldInstance); }
		}

		/// <summary>
		/// Gets whether the mapping covers a field (the stand-in maps fields one to one, so when it has one).
		/// </summary>
		public bool MappingCoversField
		{
			get { return this.MappedFieldInstance != null; }
		}

		/// <summary>
		/// Gets whether the field mapped is of a value type of the model.
		/// </summary>
		public bool MappedFieldIsValueTypedField
		{
			get { return (this.MappedFieldInstance != null) && (this.MappedFieldInstance.FieldType != null) && (this.MappedFieldInstance.FieldType.KindOfType == FieldTypeKind.ValueType); }
		}

		/// <summary>
		/// Gets whether the field's .NET type and the target's .NET type are different numeric types, so a value has to be
		/// converted at run time.
		/// </summary>
		public bool RequiresImplicitNumericConversionAtRuntime
		{
			get
			{
				Type fieldType = ((this.MappedFieldInstance == null) || (this.MappedFieldInstance.FieldType == null)) ? null : this.MappedFieldInstance.FieldType.RepresentedType;
				Type targetType = ((this.MappedTarget == null) || (this.MappedTarget.TypeDefinition == null)) ? null : this.MappedTarget.TypeDefinition.DBTypeAsNETType;
				return (fieldType != null) && (targetType != null) && (fieldType != targetType) && IsNumeric(fieldType) && IsNumeric(targetType);
			}
		}
		#endregion


		/// <summary>
		/// Gets whether a type is a numeric type.
		/// </summary>
		private static bool IsNumeric(Type type)
		{
			switch(Type.GetTypeCode(Nullable.GetUnderlyingType(type) ?? type))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
