using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Extension methods on fields used by the query API.
	/// </summary>
	public static class FieldExtensionMethods
	{
		/// <summary>
		/// Returns the field as a SelfServicing field (IEntityField): the field itself if it is one, otherwise a SelfServicing field with the same name,
		/// expression, type, alias, object alias and aggregate function (the fields the query API creates for expressions are Adapter fields).
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>the SelfServicing field; null if field is null</returns>
		public static IEntityFieldCore CoerceToSelfServicingField(this IEntityFieldCore field)
		{
			if((field == null) || (field is IEntityField))
			{
				return field;
			}
			var toReturn = new EntityField(field.Name, field.ExpressionToApply, field.DataType);
			toReturn.Alias = field.Alias;
			toReturn.ObjectAlias = field.ObjectAlias;
			toReturn.AggregateFunctionToApply = field.AggregateFunctionToApply;
			return toReturn;
		}


		/// <summary>
		/// Sets the object alias of the field: the alias of the element (entity or derived table) the field is read from. Returns the field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="objectAlias">The alias of the element.</param>
		/// <returns>the field</returns>
		public static IEntityFieldCore Source(this IEntityFieldCore field, string objectAlias)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			field.ObjectAlias = objectAlias;
			return field;
		}


		/// <summary>
		/// Clones the field. As a column of a derived table, the field's expression and aggregate function are already applied inside the derived table:
		/// with asResultsetColumn set, the clone has neither.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="asResultsetColumn">if set to <c>true</c> the clone has no expression and no aggregate function.</param>
		/// <returns>the clone</returns>
		public static object Clone(this IEntityFieldCore field, bool asResultsetColumn)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			IEntityFieldCore toReturn = field.Clone();
			if(asResultsetColumn)
			{
				toReturn.ExpressionToApply = null;
				toReturn.AggregateFunctionToApply = AggregateFunction.None;
			}
			return toReturn;
		}
	}
}
