using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which encapsulates new elements to execute a projection onto a context focus tree.
	/// </summary>
	internal class ProjectionExecutionElements
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectionExecutionElements"/> class.
		/// </summary>
		internal ProjectionExecutionElements()
		{
			// Starts with an empty bucket, so Filter can be appended to before
			// SetFilterAndRelations is called.
			this.Filter = new RelationPredicateBucket();
		}


		/// <summary>
		/// Sets up the parameters.
		/// </summary>
		internal void SetupParameters(QueryParameters parameters)
		{
			parameters.FieldsForQuery = this.Fields;
			// A clone is passed so the query can change the predicate and relations without
			// touching this instance's Filter.
			var safeCloneBucket = GeneralUtils.CreateUsableBucketClone(this.Filter);
			parameters.FilterToUse = safeCloneBucket.PredicateExpression;
			parameters.RelationsToUse = safeCloneBucket.Relations;
		}


		/// <summary>
		/// Appends the filter and relations to the current filter if additionalFilter is not empty.
		/// </summary>
		/// <param name="additionalFilter">The additional filter.</param>
		internal void AppendAdditionalFilterIfNecessary(IRelationPredicateBucket additionalFilter)
		{
			if(additionalFilter != null)
			{
				AppendAdditionalFilterIfNecessary(additionalFilter.PredicateExpression);
			}
		}


		/// <summary>
		/// Appends the filter and relations to the current filter if additionalFilter is not empty.
		/// </summary>
		/// <param name="additionalFilter">The additional filter.</param>
		internal void AppendAdditionalFilterIfNecessary(IPredicate additionalFilter)
		{
			// additionalFilter is not checked for null in this overload; the bucket overload does
			// check its argument for null.
			if(!additionalFilter.IsEmpty())
			{
				// Appended with AND, so each extra filter narrows the existing one.
				this.Filter.PredicateExpression.AddWithAnd(additionalFilter);
			}
		}


		/// <summary>
		/// Sets the filter and relations.
		/// </summary>
		/// <param name="relationCollection">The relation collection.</param>
		/// <param name="predicateExpression">The predicate expression.</param>
		internal void SetFilterAndRelations(IRelationCollection relationCollection, IPredicateExpression predicateExpression)
		{
			this.Filter = new RelationPredicateBucket(predicateExpression, relationCollection);
		}


		/// <summary>
		/// Gets or sets the fields.
		/// </summary>
		/// <value>The fields.</value>
		internal IEntityFieldsCore Fields { get; set; }

		/// <summary>
		/// Gets or sets the value projectors.
		/// </summary>
		/// <value>The value projectors.</value>
		internal List<IDataValueProjector> ValueProjectors { get; set; }

		/// <summary>
		/// Gets or sets the projector.
		/// </summary>
		/// <value>The projector.</value>
		internal IGeneralDataProjector Projector { get; set; }

		/// <summary>
		/// Gets or sets the results.
		/// </summary>
		/// <value>The results.</value>
		internal IList Results { get; set; }

		/// <summary>
		/// Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		internal RelationPredicateBucket Filter { get; set; }
	}
}
