using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which stands for the key of the groups of a group by (g.Key), referring to the group by by its alias.
	/// </summary>
	public class GroupByKeyReferenceExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="typeOfKey">The type of the key.</param>
		/// <param name="groupByAlias">The alias of the group by.</param>
		public GroupByKeyReferenceExpression(Type typeOfKey, SetAlias groupByAlias)
			: base((ExpressionType)EldeRiaProExpressionType.GroupByKeyReference, typeOfKey)
		{
			this.GroupByAlias = groupByAlias;
		}

		/// <summary>Called when the visitor visits this element: a key reference holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("GroupByKey({0})", this.GroupByAlias.AliasString);
		}

		#region Class Property Declarations
		/// <summary>Gets the alias of the group by.</summary>
		public SetAlias GroupByAlias { get; private set; }
		#endregion
	}
}
