using System;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	#region Supporting types
	/// <summary>
	/// Produces a type relationship in the collection of .NET type to DB type relationships for a certain driver.
	/// </summary>
	public class NETToDBTypeConversion
	{
		/// <summary>Initializes a new instance of the <see cref="NETToDBTypeConversion"/> class.</summary>
		/// <param name="netType">Type of the net.</param>
		/// <param name="dbType">Type of the database.</param>
		/// <param name="lengthOverride">The length override.</param>
		/// <param name="precisionOverride">The precision override.</param>
		/// <param name="scaleOverride">The scale override.</param>
		/// <param name="precedence">The precedence of the rule.</param>
		/// <remarks>An override of -1 (the default) keeps the value the type is converted with.</remarks>
		public NETToDBTypeConversion(Type netType, int dbType, int lengthOverride = -1, int precisionOverride = -1, int scaleOverride = -1, int precedence = 0) : 
			this(netType, null, null, null, dbType, lengthOverride, precisionOverride, scaleOverride, precedence)
		{
		}

		
		/// <summary>Initializes a new instance of the <see cref="NETToDBTypeConversion"/> class.</summary>
		/// <param name="netType">Type of the net.</param>
		/// <param name="lengthFilter">The length filter.</param>
		/// <param name="precisionFilter">The precision filter.</param>
		/// <param name="scaleFilter">The scale filter.</param>
		/// <param name="dbType">Type of the database.</param>
		/// <param name="lengthOverride">The length override.</param>
		/// <param name="precisionOverride">The precision override.</param>
		/// <param name="scaleOverride">The scale override.</param>
		/// <param name="precedence">The precedence of the rule.</param>
		/// <remarks>An override of -1 (the default) keeps the value the type is converted with.</remarks>
		public NETToDBTypeConversion(Type netType, Func<int, bool> lengthFilter, Func<int, bool> precisionFilter, Func<int, bool> scaleFilter,
									 int dbType, int lengthOverride = -1, int precisionOverride = -1, int scaleOverride = -1, int precedence = 0)
		{
			// The filters may be null, as the five-argument constructor passes null for all three;
			// callers must treat a null filter as not restricting that facet.
			this.NETType = netType;
			this.LengthFilter = lengthFilter;
			this.PrecisionFilter = precisionFilter;
			this.ScaleFilter = scaleFilter;
			// DBType is an int, so its meaning depends on the driver's own type enum.
			this.DBType = dbType;
			this.LengthOverride = lengthOverride;
			this.PrecisionOverride = precisionOverride;
			this.ScaleOverride = scaleOverride;
			this.Precedence = precedence;
		}


		/// <summary>Gets the Type of the NET.</summary>
		public Type NETType { get; set; }


		/// <summary>Gets the Length Filter.</summary>
		public Func<int, bool> LengthFilter { get; set; }


		/// <summary>Gets the Precision Filter.</summary>
		public Func<int, bool> PrecisionFilter { get; set; }


		/// <summary>Gets the Scale Filter.</summary>
		public Func<int, bool> ScaleFilter { get; set; }


		/// <summary>Gets the DB Type.</summary>
		public int DBType { get; set; }


		/// <summary>Gets the Length Override.</summary>
		public int LengthOverride { get; set; }


		/// <summary>Gets the Precision Override.</summary>
		public int PrecisionOverride { get; set; }


		/// <summary>Gets the Scale Override.</summary>
		public int ScaleOverride { get; set; }


		/// <summary>Gets the precedence of this rule: when several rules apply, the one with the higher value is preferred. 0 by default.</summary>
		public int Precedence { get; set; }

		/// <summary>
		/// The DBType equivalent as a string which works with a certain DbDataParameter class. Optional and only usable with static code gen.
		/// </summary>
		public string DBTypeAsString { get; set; }
	}
	#endregion
}
