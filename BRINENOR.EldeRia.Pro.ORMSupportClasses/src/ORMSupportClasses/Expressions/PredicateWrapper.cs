using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Wraps a predicate so it can be used as an expression operand or a function call parameter: a boolean value.
	/// </summary>
	[Serializable]
	public class PredicateWrapper : IExpression
	{
		#region Class Member Declarations
		private readonly IPredicate _wrappedPredicate;
		[NonSerialized]
		private IDbSpecificCreator _creator;
		[NonSerialized]
		private List<DbParameter> _parameters;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="toWrap">The predicate to wrap.</param>
		public PredicateWrapper(IPredicate toWrap)
		{
			if(toWrap == null)
			{
				throw new ArgumentNullException("toWrap");
			}
			_wrappedPredicate = toWrap;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of the wrapped predicate, using the DatabaseSpecificCreator set.
		/// </summary>
		/// <returns>the SQL text</returns>
		public string ToQueryText()
		{
			return this.ToQueryText(false);
		}


		/// <summary>
		/// Creates the SQL of the wrapped predicate between brackets, using the DatabaseSpecificCreator set.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the predicate is in a having clause.</param>
		/// <returns>the SQL text</returns>
		public string ToQueryText(bool inHavingClause)
		{
			QueryApiHelper.CheckCreator(_creator);
			this.Parameters.Clear();
			return "(" + QueryApiHelper.PredicateToQueryText(_wrappedPredicate, _creator, inHavingClause, _parameters) + ")";
		}


		/// <summary>
		/// Writes this wrapper as an Expression element of type PredicateWrapper. The predicate itself isn't written.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Expression");
			writer.WriteAttributeString("Type", "PredicateWrapper");
			writer.WriteEndElement();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the wrapped predicate.
		/// </summary>
		public IPredicate WrappedPredicate
		{
			get { return _wrappedPredicate; }
		}

		/// <summary>
		/// Gets the left operand: null, the predicate isn't an operand expression.
		/// </summary>
		public IExpressionElement LeftOperand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the right operand: null.
		/// </summary>
		public IExpressionElement RightOperand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the operator: None.
		/// </summary>
		public ExOp Operator
		{
			get { return ExOp.None; }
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
