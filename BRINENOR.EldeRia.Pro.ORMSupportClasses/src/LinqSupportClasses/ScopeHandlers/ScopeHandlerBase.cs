using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers
{
	/// <summary>
	/// Visitor of the provider's own expression classes: each class calls the Handle overload of its kind (CommonExpression.Handle). The default
	/// handling of a set goes on with the set it's built on; the other nodes have nothing to go on with by default.
	/// </summary>
	public abstract class ScopeHandlerBase
	{
		/// <summary>Handles the set specified: by default its source set.</summary>
		/// <param name="toHandle">The set.</param>
		public virtual void Handle(SetExpression toHandle)
		{
			if(toHandle.Source != null)
			{
				toHandle.Source.Handle(this);
			}
		}

		/// <summary>Handles an All / Any node.</summary>
		public virtual void Handle(AllAnyExpression toHandle)
		{
		}

		/// <summary>Handles a Contains node.</summary>
		public virtual void Handle(ContainsExpression toHandle)
		{
		}

		/// <summary>Handles a database function call node.</summary>
		public virtual void Handle(DbFunctionCallExpression toHandle)
		{
		}

		/// <summary>Handles an ExcludeFields / IncludeFields node.</summary>
		public virtual void Handle(ExcludeIncludeFieldsExpression toHandle)
		{
		}

		/// <summary>Handles a prefetch path edge node.</summary>
		public virtual void Handle(PathEdgeExpression toHandle)
		{
		}

		/// <summary>Handles a prefetch path node.</summary>
		public virtual void Handle(PrefetchPathExpression toHandle)
		{
		}
	}
}
