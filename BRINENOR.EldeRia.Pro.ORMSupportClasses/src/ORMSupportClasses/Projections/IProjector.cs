using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a projector: the definition of one value of a projection result (e.g. a property of an object created from a row).
	/// </summary>
	public interface IProjector
	{
		/// <summary>
		/// Gets the name of the projected value, e.g. the name of the property to set.
		/// </summary>
		string ProjectedResultName { get; }
		/// <summary>
		/// Gets or sets the type of the projected value.
		/// </summary>
		Type ValueType { get; set; }
	}
}
