using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Adapter entity field: an entity field without persistence information; the persistence information is supplied separately.
	/// </summary>
	[Serializable]
	public class EntityField2 : EntityFieldCore, IEntityField2
	{
		#region Class Constructors
		/// <summary>
		/// CTor for a field which still has to be defined, e.g. by ReadDefinitionFromXml.
		/// </summary>
		public EntityField2()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldInfo">The definition of the field.</param>
		public EntityField2(IFieldInfo fieldInfo) : base(fieldInfo)
		{
		}


		/// <summary>
		/// CTor for a field which represents the expression specified.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="expressionToApply">The expression the field represents.</param>
		public EntityField2(string name, IExpression expressionToApply) : base(name, expressionToApply, typeof(object))
		{
		}


		/// <summary>
		/// CTor for a field which represents the expression specified.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="expressionToApply">The expression the field represents.</param>
		/// <param name="dataType">The .NET type of the expression's values.</param>
		public EntityField2(string name, IExpression expressionToApply, Type dataType) : base(name, expressionToApply, dataType)
		{
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Sets the aggregate function to apply to this field.
		/// </summary>
		/// <param name="function">The function.</param>
		/// <returns>this field</returns>
		public EntityField2 SetAggregateFunction(AggregateFunction function)
		{
			this.SetAggregateFunctionCore(function);
			return this;
		}
		#endregion
	}
}
