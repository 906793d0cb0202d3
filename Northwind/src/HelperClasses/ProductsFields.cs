using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Field Creation Class for entity ProductsEntity</summary>
	public class ProductsFields
	{
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.ProductId</summary>
		public static EntityField ProductId { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.ProductId);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.ProductName</summary>
		public static EntityField ProductName { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.ProductName);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.SupplierId</summary>
		public static EntityField SupplierId { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.SupplierId);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.CategoryId</summary>
		public static EntityField CategoryId { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.CategoryId);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.QuantityPerUnit</summary>
		public static EntityField QuantityPerUnit { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.QuantityPerUnit);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.UnitPrice</summary>
		public static EntityField UnitPrice { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.UnitPrice);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.UnitsInStock</summary>
		public static EntityField UnitsInStock { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.UnitsInStock);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.UnitsOnOrder</summary>
		public static EntityField UnitsOnOrder { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.UnitsOnOrder);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.ReorderLevel</summary>
		public static EntityField ReorderLevel { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.ReorderLevel);}}
		/// <summary>Creates a new ProductsFields for the Field with index ProductsFieldIndex.Discontinued</summary>
		public static EntityField Discontinued { get { return (EntityField)EntityFieldFactory.Create(ProductsFieldIndex.Discontinued);}}
	}
}
