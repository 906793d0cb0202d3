using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an expression (e.g. field * value) which can be applied to a field or used in a predicate. The expression renders its SQL
	/// through the DatabaseSpecificCreator set; the values in it become parameters, available in Parameters after ToQueryText.
	/// </summary>
	public interface IExpression
	{
		/// <summary>
		/// Creates the SQL of this expression, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <returns>the SQL text of this expression</returns>
		string ToQueryText();
		/// <summary>
		/// Creates the SQL of this expression, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the expression is emitted in a having clause: aggregate functions of fields are applied.</param>
		/// <returns>the SQL text of this expression</returns>
		string ToQueryText(bool inHavingClause);
		/// <summary>
		/// Writes this expression to the writer specified.
		/// </summary>
		/// <param name="writer">The writer.</param>
		void WriteXml(XmlWriter writer);

		/// <summary>
		/// Gets the left operand.
		/// </summary>
		IExpressionElement LeftOperand { get; }
		/// <summary>
		/// Gets the right operand. Null for a single operand expression.
		/// </summary>
		IExpressionElement RightOperand { get; }
		/// <summary>
		/// Gets the operator between the operands.
		/// </summary>
		ExOp Operator { get; }
		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		IDbSpecificCreator DatabaseSpecificCreator { get; set; }
		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		List<DbParameter> Parameters { get; }
	}
}
