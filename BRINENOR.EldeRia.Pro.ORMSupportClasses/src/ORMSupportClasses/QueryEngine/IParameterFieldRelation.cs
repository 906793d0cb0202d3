using System.ComponentModel;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the relation between a field and the parameter created for it in a query.
	/// </summary>
	public interface IParameterFieldRelation
	{
		/// <summary>
		/// Writes the value of the parameter into the field, converted back with the type converter, if any.
		/// </summary>
		void SyncFieldWithParameterValue();

		/// <summary>
		/// Gets the field.
		/// </summary>
		IEntityFieldCore Field { get; }

		/// <summary>
		/// Gets the parameter.
		/// </summary>
		DbParameter Parameter { get; }

		/// <summary>
		/// Gets the type converter to use, or null.
		/// </summary>
		TypeConverter TypeConverterToUse { get; }

		/// <summary>
		/// Gets a value indicating whether a null (DBNull) parameter value is written into the field too.
		/// </summary>
		bool ParameterValueCanBeNull { get; }
	}
}
