using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers
{
	/// <summary>
	/// Visitor of the provider's own expression classes: each class calls the Handle overload of its kind (CommonExpression.Handle). The default
	/// handling of a set goes on with the set it's built on.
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
	}
}
