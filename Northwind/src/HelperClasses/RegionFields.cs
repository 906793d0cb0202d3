using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity RegionEntity</summary>
	public class RegionFields
	{
		/// <summary>Creates a new RegionFields for the Field with index RegionFieldIndex.RegionId</summary>
		public static EntityField RegionId { get { return (EntityField)EntityFieldFactory.Create(RegionFieldIndex.RegionId);}}
		/// <summary>Creates a new RegionFields for the Field with index RegionFieldIndex.RegionDescription</summary>
		public static EntityField RegionDescription { get { return (EntityField)EntityFieldFactory.Create(RegionFieldIndex.RegionDescription);}}
	}
}
