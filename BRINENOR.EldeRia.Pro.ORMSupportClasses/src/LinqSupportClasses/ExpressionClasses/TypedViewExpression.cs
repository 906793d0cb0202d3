using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Set Expression for a typed view constant
	/// </summary>
	public class TypedViewExpression : HintableElementExpression
	{
		#region Class Member Declarations
		/// <summary>
		/// Kept only for resolving field objects by name; it may be null.
		/// </summary>
		private IEntityFieldsCore _typedViewFields;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typedViewType">Type of the typed view.</param>
		/// <param name="typedViewTypeEnumValue">Value of the typed view type enum, as Int32.</param>
		/// <param name="typedViewFields">The typed view fields index object.</param>
		public TypedViewExpression(Type typedViewType, int typedViewTypeEnumValue, IEntityFieldsCore typedViewFields) : base(typedViewType, (ExpressionType)EldeRiaProExpressionType.TypedView)
		{
			this.TypedViewType = typedViewType;
			this.TypedViewTypeEnumValue = typedViewTypeEnumValue;
			_typedViewFields = typedViewFields;
		}


		/// <summary>Called when the visitor visits this element. Implementation calls the handle method of the scope handler supplied</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			// The cast to SetExpression picks the handler overload for set expressions, so a typed
			// view is handled as a plain data source rather than through a dedicated overload.
			handler.Handle((SetExpression)this);
		}


		/// <summary>
		/// Gets the object which represents this typed view for dynamic queries
		/// </summary>
		public object GetRepresentingObjectForDynamicRelationSide()
		{
			if(this.WrappedTvfCall == null)
			{
				// Without a wrapped TVF call, the view type itself represents this source on the
				// relation side.
				return this.TypedViewType;
			}
			else
			{
				// The TVF call takes this expression's alias before it is returned, so the dynamic
				// relation side and the rest of the query refer to the same alias; this assumes an
				// alias has already been assigned.
				this.WrappedTvfCall.Alias = this.Alias.AliasString;
				return this.WrappedTvfCall;
			}
		}


		/// <summary>
		/// Debug helper, converting this instance to a string representation
		/// </summary>
		public override string ToString()
		{
			// Only the view type name is shown, not the alias or a wrapped TVF call.
			return $"TypedView({this.TypedViewType.Name})";
		}

	
		/// <summary>
		/// Gets the typed view field object specified by the field name.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <remarks>Used by type derivators for retrieving the type of a field with name <i>fieldName</i>, which
		/// is used as sort operator for sort expressions of the form <i>myTypedView as x ... .sortby(x.f1, ....</i></remarks>
		internal IEntityFieldCore GetTypedViewFieldObject(string fieldName)
		{
			// No fields index means no field can be resolved, so callers must accept null here.
			if(_typedViewFields == null)
			{
				return null;
			}
			if(string.IsNullOrEmpty(fieldName))
			{
				// An empty or null field name falls back to the first field, so a sort on the view
				// as a whole still gets a field to derive its type from.
				return _typedViewFields[0];
			}
			return _typedViewFields[fieldName];
		}


		/// <summary>
		/// Method which is called by the ScopeAliasAssigner after an alias is assigned.
		/// </summary>
		/// <param name="mappings">MappingTracker to register alias changes at.</param>
		protected override void NewAliasAssigned(MappingTracker mappings)
		{
			// Registering the view under its new alias lets later lookups by alias find this
			// expression.
			mappings.AddTypedViewExpressionForAlias(this, this.Alias);
		}




		#region Class Property Declarations
		/// <summary>Gets the type of the typed view.</summary>
		public Type TypedViewType { get; private set; }

		/// <summary>Gets the value of the typed view type enum</summary>
		public int TypedViewTypeEnumValue { get; private set; }


		/// <summary>Used if the typed view version is a TVF caller typed view</summary>
		internal TableValuedFunctionCall WrappedTvfCall { get;set;}
		#endregion
	}
}
