using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Base class for custom expressions which represent a set, derived from <see cref="CommonExpression"/>
	/// </summary>
	public class SetExpression : CommonExpression
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="setElementType">The type of the set element.</param>
		public SetExpression(Type setElementType) : this(setElementType, (ExpressionType)EldeRiaProExpressionType.SetExpressionBase)
		{
		}
		

		/// <summary>
		/// CTor. Made protected to allow dummy elements which extend a SetExpression in certain cases
		/// </summary>
		/// <param name="setElementType">The type of the set element.</param>
		/// <param name="typeOfExpression">the expression type</param>
		protected SetExpression(Type setElementType, ExpressionType typeOfExpression): base(typeOfExpression, setElementType)
		{
			// Every set starts with an empty alias, so AssignNewAliasIfRequired will give it one
			// later.
			this.Alias = new SetAlias();
			this.RequiresProjection = false;
		}
		
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the current source.
		/// </summary>
		/// <value>The source.</value>
		public SetExpression Source { get; set; }

		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		/// <value>The alias.</value>
		public SetAlias Alias { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this set requires projection.
		/// </summary>
		/// <value>true if [needs projection]; otherwise, false.</value>
		public bool RequiresProjection { get; set; }

		/// <summary>
		/// Gets or sets the registered aliases in this projection.
		/// </summary>
		public AliasContainer ContainedAliases { get; set; }

		/// <summary>
		/// gets or sets a flag which signals whether this expression is locked for extraction. This flag is to protect expression
		/// which have already been handled by the creator, like a PrefetchPathExpression which nests another expression which then would be extracted, instead
		/// of getting handled by the creator method of this PPpEpxr instance. As there's no generic method to extract fields, and we have to handle
		/// only fields which are extracted, we need this lock to be sure not to handle parts of expressions twice
		/// </summary>
		public bool IsExtractionLocked { get; set; }

		/// <summary>
		/// Gets / sets the sets unioned with this set.
		/// </summary>
		public UnionList<SetExpression> UnionedQueries { get; set; }

		/// <summary>
		/// Gets / sets whether this set is merged with its source when the source has a projection.
		/// </summary>
		public bool MergeIfSourceHasProjection { get; set; }

		/// <summary>
		/// Gets whether sets are unioned with this set.
		/// </summary>
		public bool UnionedQueriesSpecified
		{
			get { return (this.UnionedQueries != null) && (this.UnionedQueries.Count > 0); }
		}
		#endregion

		/// <summary>
		/// Assigns a new alias if required. If the alias in this expression is not previously assigned,
		/// a new one is created, otherwise not. Calls NewAliasAssigned if a new alias is created, to allow
		/// inheriting classes to take appropriate actions on the event.
		/// </summary>
		/// <param name="mappings">The mappings to use.</param>
		public void AssignNewAliasIfRequired(MappingTracker mappings)
		{
			// A set that already has an alias keeps it; only an empty alias is replaced, and
			// NewAliasAssigned runs only then.
			if(this.Alias.IsEmpty)
			{
				this.Alias = mappings.CreateNewAlias();
				this.NewAliasAssigned(mappings);
			}
		}


		/// <summary>
		/// Sets the requires projection flag.
		/// </summary>
		public void SetRequiresProjectionFlag()
		{
			// Entity sets keep the current flag value, which the constructor sets to false.
			switch(this.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.Join:
					// join should be checked whether it's a full query or not (i.e. contains all joins inside this set)
					this.RequiresProjection = LinqUtils.CheckifJoinIsFullQuery((JoinExpression)this);
					break;
				case EldeRiaProExpressionType.GroupJoin:
					// take the flag from the left operand
					this.RequiresProjection = ((GroupJoinExpression)this).Left.RequiresProjection;
					break;
				case EldeRiaProExpressionType.Entity:
					// always false
					break;
				default:
					// always true
					this.RequiresProjection = true;
					break;
			}
		}

		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}


		/// <summary>
		/// Gets the value for the requires projection flag on the current hierarchy, where this SetExpression is the owning set expression element.
		/// </summary>
		/// <returns></returns>
		internal bool GetRequiresProjectionFlagValueForCompleteHierarchy()
		{
			bool requiresProjectionFlagValue = this.RequiresProjection;
			// The search stops at the first set that needs projection; a hierarchy with no such
			// set returns false.
			if(!requiresProjectionFlagValue && null != this.Source)
			{
				requiresProjectionFlagValue = this.Source.GetRequiresProjectionFlagValueForCompleteHierarchy();
			}
			return requiresProjectionFlagValue;
		}

		/// <summary>
		/// Called when a new alias is assigned. Meant to be overridden by inheriting classes.
		/// </summary>
		/// <param name="mappings">The mappings.</param>
		protected virtual void NewAliasAssigned(MappingTracker mappings)
		{
		}
	}
}
