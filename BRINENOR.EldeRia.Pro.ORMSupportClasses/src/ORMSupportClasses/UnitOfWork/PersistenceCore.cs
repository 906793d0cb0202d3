namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Persistence logic shared by the flavours.
	/// </summary>
	public static partial class PersistenceCore
	{
		/// <summary>
		/// Creates the filter on the FK side of the relation specified which matches the rows related to the rows on its PK side (the start side)
		/// the filter specified matches: FK field IN (SELECT PK field FROM start side WHERE filter), per field of the relation.
		/// </summary>
		/// <param name="relation">The relation, PK side first.</param>
		/// <param name="relationsOfStartSide">The relations the filter on the start side uses. Can be null.</param>
		/// <param name="filterOnStartSide">The filter on the start side; null gives no filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of start side rows; 0 means all.</param>
		/// <param name="sorterOfStartSide">The sort of the start side rows. Can be null.</param>
		/// <param name="objectAlias">The alias of the FK side.</param>
		/// <returns>the filter, or null when there's no filter on the start side</returns>
		internal static PredicateExpression CreateFilterForRelation(IEntityRelation relation, IRelationCollection relationsOfStartSide, IPredicate filterOnStartSide,
																	long maxNumberOfItemsToReturn, ISortExpression sorterOfStartSide, string objectAlias)
		{
			if(filterOnStartSide == null)
			{
				return null;
			}
			PredicateExpression toReturn = new PredicateExpression();
			for(int i = 0; i < relation.AmountFields; i++)
			{
				IEntityFieldCore fkField = relation.GetFKEntityFieldCore(i);
				IEntityFieldCore pkField = relation.GetPKEntityFieldCore(i);
				toReturn.Add(new FieldCompareSetPredicate(fkField, fkField as IFieldPersistenceInfo, pkField, pkField as IFieldPersistenceInfo, SetOperator.In, filterOnStartSide,
														  relationsOfStartSide, objectAlias, maxNumberOfItemsToReturn, sorterOfStartSide, false, null));
			}
			return toReturn;
		}
	}
}
