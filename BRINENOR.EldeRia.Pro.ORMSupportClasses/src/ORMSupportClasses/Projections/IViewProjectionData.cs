using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the definition of a projection of entities onto objects of another entity type.
	/// </summary>
	public interface IViewProjectionData
	{
		/// <summary>
		/// Gets or sets the projectors, one per projected value.
		/// </summary>
		List<IEntityPropertyProjector> Projectors { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether duplicate results are allowed.
		/// </summary>
		bool AllowDuplicates { get; set; }
		/// <summary>
		/// Gets the type of the entities to project onto.
		/// </summary>
		Type TypeOfTargetEntity { get; }
		/// <summary>
		/// Gets the filter the entities to project have to match. Null if none.
		/// </summary>
		IPredicate AdditionalFilter { get; }
	}
}
