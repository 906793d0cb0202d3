using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the predicates. A predicate renders its SQL through the DatabaseSpecificCreator set; values become parameters.
	/// </summary>
	[Serializable]
	public abstract class Predicate : IPredicate
	{
		#region Class Member Declarations
		private bool _negate;
		private string _objectAlias;
		private int _instanceType;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		protected Predicate()
		{
			_objectAlias = string.Empty;
			_instanceType = (int)PredicateType.Undefined;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Evaluates the predicate on the entity specified, in memory.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if the entity matches the predicate</returns>
		public bool Interpret(IEntityCore entity)
		{
			return this.InterpretPredicate(entity);
		}


		/// <summary>
		/// Creates the SQL of this predicate for a WHERE clause, using the DatabaseSpecificCreator set.
		/// </summary>
		/// <returns>the SQL text</returns>
		public virtual string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of this predicate, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the predicate is in a having clause: aggregate functions of fields are applied.</param>
		/// <returns>the SQL text</returns>
		public abstract string ToQueryText(bool inHavingClause);


		/// <summary>
		/// Gets the framework elements (fields, expressions, sub query elements) used in this predicate.
		/// </summary>
		/// <returns>list of the elements; empty by default</returns>
		public virtual List<object> GetFrameworkElementsInPredicate()
		{
			return new List<object>();
		}


		/// <summary>
		/// Evaluates the predicate on the entity specified, in memory. Only predicates which work on entity objects can do so.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if the entity matches the predicate</returns>
		/// <exception cref="NotSupportedException">if the predicate can only be evaluated by the database</exception>
		protected virtual bool InterpretPredicate(IEntityCore entity)
		{
			throw new NotSupportedException(string.Format("A predicate of type '{0}' can only be evaluated by the database.", this.GetType().Name));
		}


		/// <summary>
		/// Prepares a ToQueryText call: checks the creator and clears the parameters.
		/// </summary>
		/// <exception cref="InvalidOperationException">if no DatabaseSpecificCreator is set</exception>
		protected void PrepareToQueryText()
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
		}


		/// <summary>
		/// Sets the kind of this predicate.
		/// </summary>
		/// <param name="instanceType">A PredicateType value.</param>
		protected void SetInstanceType(PredicateType instanceType)
		{
			_instanceType = (int)instanceType;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of this predicate, a PredicateType value.
		/// </summary>
		public int InstanceType
		{
			get { return _instanceType; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the predicate is negated (NOT).
		/// </summary>
		public bool Negate
		{
			get { return _negate; }
			set { _negate = value; }
		}

		/// <summary>
		/// Gets or sets the alias of the object the field(s) of this predicate belong to. Empty if none: the field's own object alias is used.
		/// </summary>
		public string ObjectAlias
		{
			get { return _objectAlias; }
			set { _objectAlias = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		public IDbSpecificCreator DatabaseSpecificCreator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		public List<DbParameter> Parameters
		{
			get { return _parameters ?? (_parameters = new List<DbParameter>()); }
		}
		#endregion
	}
}
