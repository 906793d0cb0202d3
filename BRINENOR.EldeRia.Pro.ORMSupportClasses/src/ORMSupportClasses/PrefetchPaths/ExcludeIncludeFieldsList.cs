using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// List of fields to exclude from a fetch, or to include in it (the other fields are excluded), as ExcludeContainedFields says.
	/// </summary>
	[Serializable]
	public class ExcludeIncludeFieldsList : List<IEntityFieldCore>
	{
		/// <summary>
		/// Gets or sets a value indicating whether the fields in this list are excluded (true) or the only ones included (false).
		/// </summary>
		public bool ExcludeContainedFields { get; set; }
	}
}
