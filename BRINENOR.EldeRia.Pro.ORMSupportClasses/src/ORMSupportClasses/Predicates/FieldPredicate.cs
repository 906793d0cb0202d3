using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the predicates on a field: holds the field and its persistence info, and renders the field.
	/// </summary>
	[Serializable]
	public abstract class FieldPredicate : Predicate
	{
		#region Class Member Declarations
		private IEntityFieldCore _field;
		private readonly IFieldPersistenceInfo _persistenceInfo;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. If null, the field itself if it's a SelfServicing field.</param>
		/// <param name="instanceType">The kind of predicate.</param>
		protected FieldPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, PredicateType instanceType)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			_field = field;
			_persistenceInfo = persistenceInfo ?? (field as IFieldPersistenceInfo);
			this.SetInstanceType(instanceType);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Gets the framework elements in this predicate: the field.
		/// </summary>
		/// <returns>list with the field</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			return new List<object>() { _field };
		}


		/// <summary>
		/// Creates the SQL of the field of this predicate; parameters of an expression on the field are added to Parameters.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text of the field</returns>
		protected string FieldToQueryText(bool inHavingClause)
		{
			return QueryApiHelper.FieldToQueryText(_field, _persistenceInfo, this.ObjectAlias, this.DatabaseSpecificCreator, inHavingClause, this.Parameters);
		}


		/// <summary>
		/// Creates a parameter for the value specified, typed after the field's persistence info, adds it to Parameters and returns its name.
		/// If the value is a field, the SQL of that field is returned instead.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of a field value is applied.</param>
		/// <returns>the parameter name, or the field's SQL</returns>
		protected string ValueToQueryText(object value, bool inHavingClause)
		{
			IEntityFieldCore valueAsField = value as IEntityFieldCore;
			if(valueAsField != null)
			{
				return QueryApiHelper.FieldToQueryText(valueAsField, null, string.Empty, this.DatabaseSpecificCreator, inHavingClause, this.Parameters);
			}
			var parameter = this.DatabaseSpecificCreator.CreateParameter(_field, _persistenceInfo, System.Data.ParameterDirection.Input, value);
			this.Parameters.Add(parameter);
			return parameter.ParameterName;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets / sets the field of this predicate.
		/// </summary>
		public IEntityFieldCore FieldCore
		{
			get { return _field; }
			set { _field = value; }
		}

		/// <summary>
		/// Gets the persistence info of the field of this predicate.
		/// </summary>
		public IFieldPersistenceInfo PersistenceInfo
		{
			get { return _persistenceInfo; }
		}
		#endregion
	}
}
