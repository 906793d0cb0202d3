using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity SuppliersEntity</summary>
	public class SuppliersFields
	{
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.SupplierId</summary>
		public static EntityField SupplierId { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.SupplierId);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.CompanyName</summary>
		public static EntityField CompanyName { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.CompanyName);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.ContactName</summary>
		public static EntityField ContactName { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.ContactName);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.ContactTitle</summary>
		public static EntityField ContactTitle { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.ContactTitle);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.Address</summary>
		public static EntityField Address { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.Address);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.City</summary>
		public static EntityField City { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.City);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.Region</summary>
		public static EntityField Region { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.Region);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.PostalCode</summary>
		public static EntityField PostalCode { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.PostalCode);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.Country</summary>
		public static EntityField Country { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.Country);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.Phone</summary>
		public static EntityField Phone { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.Phone);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.Fax</summary>
		public static EntityField Fax { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.Fax);}}
		/// <summary>Creates a new SuppliersFields for the Field with index SuppliersFieldIndex.HomePage</summary>
		public static EntityField HomePage { get { return (EntityField)EntityFieldFactory.Create(SuppliersFieldIndex.HomePage);}}
	}
}
