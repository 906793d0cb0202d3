using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Element of a predicate expression: a predicate or a logical operator.
	/// </summary>
	[Serializable]
	public class PredicateExpressionElement : IPredicateExpressionElement
	{
		#region Class Member Declarations
		private readonly PredicateExpressionElementType _type;
		private readonly object _contents;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="type">The kind of element.</param>
		/// <param name="contents">The contents: an IPredicate for a predicate element, a PredicateExpressionOperator for an operator element.</param>
		public PredicateExpressionElement(PredicateExpressionElementType type, object contents)
		{
			_type = type;
			_contents = contents;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of element.
		/// </summary>
		public PredicateExpressionElementType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// Gets the contents.
		/// </summary>
		public object Contents
		{
			get { return _contents; }
		}
		#endregion
	}
}
