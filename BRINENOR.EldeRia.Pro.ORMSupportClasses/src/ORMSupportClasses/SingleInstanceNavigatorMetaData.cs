using System;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// DTO object for passing arguments related to the creation of SingleInstanceNavigator wrappers.
	/// </summary>
	internal class SingleInstanceNavigatorMetaData
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the member setter function (often setting a property backing field).
		/// </summary>
		public Action<IEntityCore, IEntityCore> MemberSetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the property setter function (public API).
		/// </summary>
		public Action<IEntityCore, IEntityCore> PropertySetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the member getter function.
		/// </summary>
		public Func<IEntityCore, IEntityCore> MemberGetterFunc { get; set; }

		/// <summary>
		/// Gets or sets the relationship factory function.
		/// </summary>
		public Func<IEntityRelation> RelationshipCreatorFunc { get; set; }
		/// <summary>
		/// Gets or sets the forf property changed handler function.
		/// </summary>
		public Func<IEntityCore, PropertyChangedEventHandler> ForfPropertyChangedHandlerFunc { get; set; }

		/// <summary>
		/// Gets or sets the FK field indices.
		/// </summary>
		public int[] FkFieldIndices { get; set; }


		/// <summary>
		/// Gets or sets the FORF field names.
		/// </summary>
		public string[] ForfFieldNames { get; set; }

		/// <summary>
		/// Gets or sets the name of the field in the container class in which the navigator is stored
		/// </summary>
		public string NavigatorName { get; set; }
		
		/// <summary>
		/// Gets or sets the name of the reference in the related entity to the owning container.
		/// </summary>
		public string NavigatorNameInRelatedEntity { get; set; }

		/// <summary>
		/// Gets or sets the static relationship for this navigator.
		/// </summary>
		public IEntityRelation StaticRelationship { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this navigator points to an entity on the PK side of the relationship.
		/// </summary>
		public bool IsOnPkSide { get; set; }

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
}
