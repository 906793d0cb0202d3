// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The kinds of project elements settings and rules can target.
	/// </summary>
	public enum FrameworkSettingTargetElementType
	{
		/// <summary>Entities.</summary>
		Entities,
		/// <summary>Value types.</summary>
		ValueTypes,
		/// <summary>Typed lists.</summary>
		TypedLists,
		/// <summary>Typed views.</summary>
		TypedViews,
		/// <summary>Stored procedure calls.</summary>
		SPCalls,
		/// <summary>Table valued function calls.</summary>
		TvfCalls,
		/// <summary>Elements of derived models.</summary>
		RootDerivedElements,
		// Other names used by callers for the values above.
		/// <summary>Alias of Entities.</summary>
		Entity = Entities,
		/// <summary>Alias of SPCalls.</summary>
		SPCall = SPCalls
	}
}
