using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity OrdersEntity</summary>
	public class OrdersFields
	{
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.OrderId</summary>
		public static EntityField OrderId { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.OrderId);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.CustomerId</summary>
		public static EntityField CustomerId { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.CustomerId);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.EmployeeId</summary>
		public static EntityField EmployeeId { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.EmployeeId);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.OrderDate</summary>
		public static EntityField OrderDate { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.OrderDate);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.RequiredDate</summary>
		public static EntityField RequiredDate { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.RequiredDate);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShippedDate</summary>
		public static EntityField ShippedDate { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShippedDate);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipVia</summary>
		public static EntityField ShipVia { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipVia);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.Freight</summary>
		public static EntityField Freight { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.Freight);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipName</summary>
		public static EntityField ShipName { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipName);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipAddress</summary>
		public static EntityField ShipAddress { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipAddress);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipCity</summary>
		public static EntityField ShipCity { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipCity);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipRegion</summary>
		public static EntityField ShipRegion { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipRegion);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipPostalCode</summary>
		public static EntityField ShipPostalCode { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipPostalCode);}}
		/// <summary>Creates a new OrdersFields for the Field with index OrdersFieldIndex.ShipCountry</summary>
		public static EntityField ShipCountry { get { return (EntityField)EntityFieldFactory.Create(OrdersFieldIndex.ShipCountry);}}
	}
}
