// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// How many instances a document element holds.
	/// </summary>
	public enum CardinalityType
	{
		/// <summary>One instance.</summary>
		One,
		/// <summary>A set of instances.</summary>
		Many
	}
}
