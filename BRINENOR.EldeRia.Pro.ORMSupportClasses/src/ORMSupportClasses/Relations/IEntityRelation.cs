using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a relation between two entities over one or more primary key - foreign key field pairs.
	/// </summary>
	public interface IEntityRelation : IRelation
	{
		/// <summary>
		/// Adds a primary key field - foreign key field pair to the relation.
		/// </summary>
		/// <typeparam name="TField">The type of the fields.</typeparam>
		/// <param name="primaryKeyField">The primary key side field.</param>
		/// <param name="foreignKeyField">The foreign key side field.</param>
		void AddEntityFieldPair<TField>(TField primaryKeyField, TField foreignKeyField) where TField : IEntityFieldCore;
		/// <summary>
		/// Gets the primary key side field of the pair with the index specified.
		/// </summary>
		/// <param name="index">The index of the pair.</param>
		/// <returns>the field</returns>
		IEntityFieldCore GetPKEntityFieldCore(int index);
		/// <summary>
		/// Gets the foreign key side field of the pair with the index specified.
		/// </summary>
		/// <param name="index">The index of the pair.</param>
		/// <returns>the field</returns>
		IEntityFieldCore GetFKEntityFieldCore(int index);
		/// <summary>
		/// Gets the primary key side fields of all pairs.
		/// </summary>
		/// <returns>list of the fields</returns>
		List<IEntityFieldCore> GetAllPKEntityFieldCoreObjects();
		/// <summary>
		/// Gets the foreign key side fields of all pairs.
		/// </summary>
		/// <returns>list of the fields</returns>
		List<IEntityFieldCore> GetAllFKEntityFieldCoreObjects();
		/// <summary>
		/// Sets the aliases of the start entity and the end entity of this relation.
		/// </summary>
		/// <param name="aliasStartEntity">The alias of the start entity. Empty if none.</param>
		/// <param name="aliasEndEntity">The alias of the end entity. Empty if none.</param>
		void SetAliases(string aliasStartEntity, string aliasEndEntity);

		/// <summary>
		/// Gets the number of field pairs.
		/// </summary>
		int AmountFields { get; }
		/// <summary>
		/// Gets the kind of relation, seen from the start entity.
		/// </summary>
		RelationType TypeOfRelation { get; }
		/// <summary>
		/// Gets a value indicating whether the start entity is the primary key side.
		/// </summary>
		bool StartEntityIsPkSide { get; }
		/// <summary>
		/// Gets the name of the field the relation is mapped on in the start entity.
		/// </summary>
		string MappedFieldName { get; }
		/// <summary>
		/// Gets the alias of the start entity. Empty if none.
		/// </summary>
		string AliasStartEntity { get; }
		/// <summary>
		/// Gets the alias of the end entity. Empty if none.
		/// </summary>
		string AliasEndEntity { get; }
		/// <summary>
		/// Gets or sets the kind of join to use for this relation.
		/// </summary>
		JoinHint HintForJoins { get; set; }
		/// <summary>
		/// Gets or sets an extra filter which is added to the ON clause of the join with AND. Null if none.
		/// </summary>
		IPredicateExpression CustomFilter { get; set; }
		/// <summary>
		/// Gets or sets the inheritance info of the primary key side entity. Null if it isn't in a hierarchy.
		/// </summary>
		IInheritanceInfo InheritanceInfoPkSideEntity { get; set; }
		/// <summary>
		/// Gets or sets the inheritance info of the foreign key side entity. Null if it isn't in a hierarchy.
		/// </summary>
		IInheritanceInfo InheritanceInfoFkSideEntity { get; set; }
	}
}
