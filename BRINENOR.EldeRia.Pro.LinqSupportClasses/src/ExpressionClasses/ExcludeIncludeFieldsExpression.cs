using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Expression which represents the exclusion or inclusion of fields in a query which selects a type which contains the fields, e.g., an entity. It contains the expressions which represent the fields
	/// </summary>
	public class ExcludeIncludeFieldsExpression : CommonExpression
	{
		#region Class Member Declarations
		/// <summary>
		/// This value lies outside the framework's ExpressionType members and marks the node as
		/// this custom expression type; it must not clash with other custom node types in this
		/// framework.
		/// </summary>
		private const ExpressionType ExcludeIncludeFieldsNodeType = (ExpressionType)EldeRiaProExpressionType.ExcludeIncludeFields;
		private ReadOnlyCollection<Expression> _fieldSpecifications;
		private bool _containsExcludedFields;
		private ExcludeIncludeFieldsList _excludeIncludeFieldsListToUse;
		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets/sets the field specification expressions
		/// </summary>
		public ReadOnlyCollection<Expression> FieldSpecifications
		{
			get { return _fieldSpecifications; }
			set { _fieldSpecifications = value; }
		}

		/// <summary>
		/// Gets/sets a value indicating whether this exclude include expression excludes specified fields
		/// </summary>
		public bool ContainsExcludedFields
		{
			get { return _containsExcludedFields; }
			set { _containsExcludedFields = value; }
		}


		/// <summary>
		/// Gets/sets the ExcludeIncludeFieldsList to use
		/// </summary>
		public ExcludeIncludeFieldsList ExcludeIncludeFieldsListToUse
		{
			get { return _excludeIncludeFieldsListToUse; }
			set { _excludeIncludeFieldsListToUse = value; }
		}
		#endregion
		#region Class Member Methods
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="expressionType">the expression type to use</param>
		/// <param name="containsExcludedFields">True if the list of fields excludes fields, false if it includes the fields</param>
		/// <param name="fieldSpecifications">Fields to specify</param>
		public ExcludeIncludeFieldsExpression(Type expressionType, bool containsExcludedFields, ReadOnlyCollection<System.Linq.Expressions.Expression> fieldSpecifications) : base(ExcludeIncludeFieldsNodeType, expressionType)
		{
			this.FieldSpecifications = fieldSpecifications;
			this.ContainsExcludedFields = containsExcludedFields;
		}
		#endregion


		#region Interface Implementations

		#region CommonExpression implementation
		/// <summary>
		/// Method to process the current node, implemented by all derived Expressions, using a ScopeHandler
		/// </summary>
		/// <param name="handler">Handler to use to process this expression</param>
		public override void Handle(ScopeHandlers.ScopeHandlerBase handler)
		{
			// Double dispatch: the handler overload for ExcludeIncludeFieldsExpression does the
			// processing.
			handler.Handle(this);
		}
		#endregion
		#endregion


		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			StringBuilder fields = new StringBuilder();
			// FieldSpecifications must be set here; a null collection throws. An empty one yields
			// e.g. "IncludedFields()".
			for (int i = 0; i < this.FieldSpecifications.Count; i++)
			{
				if (i > 0)
				{
					fields.Append(", ");
				}
				fields.Append(this.FieldSpecifications[i]);
			}
			string methodName = "ExcludedFields";
			// The method name follows the flag, e.g. two fields with ContainsExcludedFields true
			// give "ExcludedFields(a, b)".
			if (!this.ContainsExcludedFields)
			{
				methodName = "IncludedFields";
			}
			return string.Format("{0}({1})", methodName, fields);
		}
	}
}
