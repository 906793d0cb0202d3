using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity ShippersEntity</summary>
	public class ShippersFields
	{
		/// <summary>Creates a new ShippersFields for the Field with index ShippersFieldIndex.ShipperId</summary>
		public static EntityField ShipperId { get { return (EntityField)EntityFieldFactory.Create(ShippersFieldIndex.ShipperId);}}
		/// <summary>Creates a new ShippersFields for the Field with index ShippersFieldIndex.CompanyName</summary>
		public static EntityField CompanyName { get { return (EntityField)EntityFieldFactory.Create(ShippersFieldIndex.CompanyName);}}
		/// <summary>Creates a new ShippersFields for the Field with index ShippersFieldIndex.Phone</summary>
		public static EntityField Phone { get { return (EntityField)EntityFieldFactory.Create(ShippersFieldIndex.Phone);}}
	}
}
