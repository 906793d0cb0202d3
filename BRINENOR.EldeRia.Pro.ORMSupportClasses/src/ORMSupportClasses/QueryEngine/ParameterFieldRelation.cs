using System;
using System.ComponentModel;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Relation between a field and the parameter created for it in a query, used to write output values (e.g. identity values) back into the field.
	/// </summary>
	public class ParameterFieldRelation : IParameterFieldRelation
	{
		#region Class Member Declarations
		private readonly IEntityFieldCore _field;
		private readonly DbParameter _parameter;
		private readonly TypeConverter _typeConverterToUse;
		private readonly bool _parameterValueCanBeNull;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="typeConverterToUse">The type converter to use, or null.</param>
		/// <param name="parameterValueCanBeNull">if set to <c>true</c> a null (DBNull) parameter value is written into the field too.</param>
		public ParameterFieldRelation(IEntityFieldCore field, DbParameter parameter, TypeConverter typeConverterToUse, bool parameterValueCanBeNull)
		{
			_field = field;
			_parameter = parameter;
			_typeConverterToUse = typeConverterToUse;
			_parameterValueCanBeNull = parameterValueCanBeNull;
		}


		/// <summary>
		/// Writes the value of the parameter into the field as its current and database value, converted back with the type converter, if any.
		/// A null (DBNull) value is only written if ParameterValueCanBeNull is set.
		/// </summary>
		public void SyncFieldWithParameterValue()
		{
			if((_field == null) || (_parameter == null))
			{
				return;
			}
			object value = _parameter.Value;
			if(value == DBNull.Value)
			{
				value = null;
			}
			if(value == null)
			{
				if(_parameterValueCanBeNull)
				{
					_field.ForcedCurrentValueWrite(null, null);
				}
				return;
			}
			if(_typeConverterToUse != null)
			{
				value = _typeConverterToUse.ConvertFrom(value);
			}
			else
			{
				Type fieldType = _field.DataType;
				if((fieldType != null) && !fieldType.IsInstanceOfType(value) && (value is IConvertible))
				{
					// e.g. SCOPE_IDENTITY() is returned as decimal while the field is an Int32
					fieldType = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
					value = Convert.ChangeType(value, fieldType);
				}
			}
			_field.ForcedCurrentValueWrite(value, value);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the field.
		/// </summary>
		public IEntityFieldCore Field
		{
			get { return _field; }
		}


		/// <summary>
		/// Gets the parameter.
		/// </summary>
		public DbParameter Parameter
		{
			get { return _parameter; }
		}


		/// <summary>
		/// Gets the type converter to use, or null.
		/// </summary>
		public TypeConverter TypeConverterToUse
		{
			get { return _typeConverterToUse; }
		}


		/// <summary>
		/// Gets a value indicating whether a null (DBNull) parameter value is written into the field too.
		/// </summary>
		public bool ParameterValueCanBeNull
		{
			get { return _parameterValueCanBeNull; }
		}
		#endregion
	}
}
