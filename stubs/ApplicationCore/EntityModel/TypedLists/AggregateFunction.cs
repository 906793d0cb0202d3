// Stand-in of the designer's application core (not among the sources): the aggregate function a typed list field applies.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// The aggregate function a typed list field applies.
	/// </summary>
	public enum AggregateFunction
	{
		/// <summary>No aggregate.</summary>
		None,
		/// <summary>COUNT.</summary>
		Count,
		/// <summary>SUM.</summary>
		Sum,
		/// <summary>AVG.</summary>
		Avg,
		/// <summary>MIN.</summary>
		Min,
		/// <summary>MAX.</summary>
		Max
	}
}
