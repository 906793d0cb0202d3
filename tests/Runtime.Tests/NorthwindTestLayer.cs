using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Runtime.Tests
{
	/// <summary>
	/// Fields as the generated Northwind layer (005) declares them: a field info per entity and field index, a persistence info per entity and
	/// field name, and an EntityField created from both (EntityFieldFactory.Create).
	/// </summary>
	internal static class NorthwindTestLayer
	{
		private static readonly Dictionary<string, IFieldInfo[]> _fieldInfos = new Dictionary<string, IFieldInfo[]>
		{
			{ "OrdersEntity", new IFieldInfo[] {
				new EntityFieldInfo("OrderId", "OrdersEntity", typeof(int), true, false, true, false, 0, 0, 0, 10),
				new EntityFieldInfo("CustomerId", "OrdersEntity", typeof(string), false, true, false, true, 1, 5, 0, 0),
				new EntityFieldInfo("EmployeeId", "OrdersEntity", typeof(Nullable<int>), false, true, false, true, 2, 0, 0, 10),
				new EntityFieldInfo("OrderDate", "OrdersEntity", typeof(Nullable<DateTime>), false, false, false, true, 3, 0, 0, 0),
				new EntityFieldInfo("Freight", "OrdersEntity", typeof(Nullable<decimal>), false, false, false, true, 4, 0, 4, 19),
				new EntityFieldInfo("ShipCity", "OrdersEntity", typeof(string), false, false, false, true, 5, 15, 0, 0) } },
			{ "CustomersEntity", new IFieldInfo[] {
				new EntityFieldInfo("CustomerId", "CustomersEntity", typeof(string), true, false, false, false, 0, 5, 0, 0),
				new EntityFieldInfo("CompanyName", "CustomersEntity", typeof(string), false, false, false, false, 1, 40, 0, 0),
				new EntityFieldInfo("Country", "CustomersEntity", typeof(string), false, false, false, true, 2, 15, 0, 0) } },
		};

		private static readonly Dictionary<string, IFieldPersistenceInfo> _persistenceInfos = new Dictionary<string, IFieldPersistenceInfo>
		{
			{ "OrdersEntity.OrderId", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "OrderID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", null, typeof(int)) },
			{ "OrdersEntity.CustomerId", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "CustomerID", true, "NChar", 5, 0, 0, false, "", null, typeof(string)) },
			{ "OrdersEntity.EmployeeId", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "EmployeeID", true, "Int", 0, 0, 10, false, "", null, typeof(int)) },
			{ "OrdersEntity.OrderDate", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "OrderDate", true, "DateTime", 0, 0, 0, false, "", null, typeof(DateTime)) },
			{ "OrdersEntity.Freight", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "Freight", true, "Money", 0, 4, 19, false, "", null, typeof(decimal)) },
			{ "OrdersEntity.ShipCity", new FieldPersistenceInfo("Northwind", "dbo", "Orders", "ShipCity", true, "NVarChar", 15, 0, 0, false, "", null, typeof(string)) },
			{ "CustomersEntity.CustomerId", new FieldPersistenceInfo("Northwind", "dbo", "Customers", "CustomerID", false, "NChar", 5, 0, 0, false, "", null, typeof(string)) },
			{ "CustomersEntity.CompanyName", new FieldPersistenceInfo("Northwind", "dbo", "Customers", "CompanyName", false, "NVarChar", 40, 0, 0, false, "", null, typeof(string)) },
			{ "CustomersEntity.Country", new FieldPersistenceInfo("Northwind", "dbo", "Customers", "Country", true, "NVarChar", 15, 0, 0, false, "", null, typeof(string)) },
		};

		/// <summary>Creates the field with the index specified of the entity specified.</summary>
		internal static EntityField Create(string entityName, int fieldIndex)
		{
			IFieldInfo fieldInfo = _fieldInfos[entityName][fieldIndex];
			return new EntityField(fieldInfo, _persistenceInfos[fieldInfo.ContainingObjectName + "." + fieldInfo.Name]);
		}

		/// <summary>Creates all fields of the entity specified.</summary>
		internal static IEntityFieldCore[] CreateAll(string entityName)
		{
			var toReturn = new IEntityFieldCore[_fieldInfos[entityName].Length];
			for(int i = 0; i < toReturn.Length; i++)
			{
				toReturn[i] = Create(entityName, i);
			}
			return toReturn;
		}

		/// <summary>The relation Orders.CustomerId (fk) - Customers.CustomerId (pk), as the generated relation classes (OrdersRelations) declare it.</summary>
		internal static IEntityRelation CustomersEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.ManyToOne, "Customer", false);
				relation.AddEntityFieldPair(Create("CustomersEntity", 0), Create("OrdersEntity", 1));
				return relation;
			}
		}

		/// <summary>The relation Customers.CustomerId (pk) - Orders.CustomerId (fk), from the Customers side, as CustomersRelations declares it.</summary>
		internal static IEntityRelation OrdersEntityUsingCustomerId
		{
			get
			{
				IEntityRelation relation = new EntityRelation(RelationType.OneToMany, "Orders", true);
				relation.AddEntityFieldPair(Create("CustomersEntity", 0), Create("OrdersEntity", 1));
				return relation;
			}
		}
	}
}
