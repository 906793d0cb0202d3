using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity TerritoriesEntity</summary>
	public class TerritoriesFields
	{
		/// <summary>Creates a new TerritoriesFields for the Field with index TerritoriesFieldIndex.TerritoryId</summary>
		public static EntityField TerritoryId { get { return (EntityField)EntityFieldFactory.Create(TerritoriesFieldIndex.TerritoryId);}}
		/// <summary>Creates a new TerritoriesFields for the Field with index TerritoriesFieldIndex.TerritoryDescription</summary>
		public static EntityField TerritoryDescription { get { return (EntityField)EntityFieldFactory.Create(TerritoriesFieldIndex.TerritoryDescription);}}
		/// <summary>Creates a new TerritoriesFields for the Field with index TerritoriesFieldIndex.RegionId</summary>
		public static EntityField RegionId { get { return (EntityField)EntityFieldFactory.Create(TerritoriesFieldIndex.RegionId);}}
	}
}
