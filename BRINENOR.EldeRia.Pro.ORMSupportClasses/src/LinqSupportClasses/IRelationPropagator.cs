using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// An element of a handled tree which carries the relations it needs (e.g. a field reached over a navigator), to be merged into the query
	/// which uses it.
	/// </summary>
	public interface IRelationPropagator
	{
		/// <summary>Gets the relations the element needs.</summary>
		IRelationCollection RelationsToUse { get; }
	}
}
