using System;


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// DTO object for passing arguments related to the creation of MultiInstanceNavigator wrappers.
	/// </summary>
	internal class MultiInstanceNavigatorMetaData
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the member that refers to the navigator itself. The navigator can be an IEntityCollection, or an IEntity.
		/// </summary>
		public string NavigatorName { get; set; }

		/// <summary>
		/// Gets or sets the member getter function.
		/// </summary>
		public Func<IEntityCore, IEntityCollectionCore> MemberGetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the member setter function.
		/// </summary>
		public Action<IEntityCore, IEntityCollectionCore> MemberSetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the property getter function.
		/// </summary>
		public Func<IEntityCore, IEntityCollectionCore> PropertyGetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the relationship creator function.
		/// </summary>
		public Func<IEntityRelation> RelationshipCreatorFunc { get; set; }

		/// <summary>
		/// Gets or sets the type of the related entity.
		/// </summary>
		public Type TypeOfRelatedEntity { get; set; }

		/// <summary>
		/// Gets or sets the related entity enum type value.
		/// </summary>
		public int RelatedEntityEnumTypeValue { get; set; }
		#endregion
	}


	/// <summary>
	/// DTO object for passing arguments related to ManyToMany navigator constructions for a navigator.
	/// </summary>
	internal class ManyToManyNavigatorMetaData : MultiInstanceNavigatorMetaData
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the second relationship creator function.
		/// </summary>
		public Func<IEntityRelation> SecondRelationshipCreatorFunc { get; set; }

		/// <summary>
		/// Gets or sets the name of the start entity alias.
		/// </summary>
		public string AliasStartEntity { get; set; }

		/// <summary>
		/// Gets or sets the name of the intermediate entity alias.
		/// </summary>
		public string AliasIntermediateEntity { get; set; }
		#endregion
	}
}
