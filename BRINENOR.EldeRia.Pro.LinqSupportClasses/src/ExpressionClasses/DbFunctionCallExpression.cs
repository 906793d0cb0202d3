using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents a database method call expression inside a query.
	/// </summary>
	public class DbFunctionCallExpression : CommonExpression
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfResult">The type of result.</param>
		/// <param name="mappingToUse">The mapping object which contains the mapping for the function expressed in a DBMS independent way</param>
		/// <param name="arguments">The arguments.</param>
		public DbFunctionCallExpression(Type typeOfResult, FunctionMapping mappingToUse, ReadOnlyCollection<Expression> arguments) : base((ExpressionType)EldeRiaProExpressionType.DbFunctionCall, typeOfResult)
		{
			// Arguments may not be null, because ToString walks them without a null check.
			this.MappingToUse = mappingToUse;
			this.Arguments = arguments;
		}
		
		/// <summary>
		/// Gets or sets the mapping to use for this function. 
		/// </summary>
		/// <value>The function mapping object to use.</value>
		public FunctionMapping MappingToUse { get; set; }
		
		/// <summary>
		/// Gets or sets the arguments to use with the function.
		/// </summary>
		/// <value>The arguments.</value>
		public ReadOnlyCollection<Expression> Arguments { get; set; }


		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}


		/// <summary>
		/// Returns the <see cref="System.String"/> equivalent of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> equivalent of this instance.
		/// </returns>
		public override string ToString()
		{
			StringBuilder argumentsToString = new StringBuilder();
			bool isFirst = true;
			foreach(Expression argument in this.Arguments)
			{
				if(!isFirst)
				{
					argumentsToString.Append(", ");
				}
				argumentsToString.Append(LinqUtils.SafeExpressionToString(argument));
				isFirst = false;
			}
			// For a mapping M with two arguments a and b this gives "DbFunctionCall( M (a, b)".
			return string.Format("DbFunctionCall( {0} ({1})", this.MappingToUse, argumentsToString);
		}
	}
}
