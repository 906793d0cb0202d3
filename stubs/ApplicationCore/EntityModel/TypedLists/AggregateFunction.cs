// Stand-in of the designer's application core (not among the sources): an enum, written from its callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// The aggregate functions a typed list field can apply.
	/// </summary>
	public enum AggregateFunction
	{
		/// <summary>No aggregate.</summary>
		None,
		/// <summary>Count of the values.</summary>
		Count,
		/// <summary>Count of the distinct values.</summary>
		CountDistinct,
		/// <summary>Sum.</summary>
		Sum,
		/// <summary>Average.</summary>
		Avg,
		/// <summary>Minimum.</summary>
		Min,
		/// <summary>Maximum.</summary>
		Max
	}
}
