using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.FactoryClasses
{
	/// <summary>
	/// Factory class to produce IEntityField objects which point to the datamodel and its preset contents.
	/// Use this factory to obtain IEntityField objects for the entity type you need the fields for otherwise
	/// the field objects will be null.
	/// Factory uses the FieldInfoProvider singleton to fetch the field information static info, in order to 
	/// generate a field.
	/// </summary>
	public class EntityFieldFactory
	{
		/// <summary>private ctor</summary>
		private EntityFieldFactory()
		{
		}
		
		/// <summary> Creates a new IEntityField object which represents the specified field for the CategoriesEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(CategoriesFieldIndex fieldIndex)
		{
			// The entity name string must match the name the field info provider registered, and
			// the enum value cast to int is taken as the field's position in that entity. The
			// persistence lookup then uses the containing object and field names reported by the
			// field info, not the string passed here, so both lookups resolve to the same field.
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("CategoriesEntity", (int)fieldIndex);
			// A new EntityField is built on every call. A caller may therefore set an expression
			// or aggregate on it, as OrdersCollection.GetScalar does, without changing a field
			// handed out earlier.
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the CustomerCustomerDemoEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(CustomerCustomerDemoFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("CustomerCustomerDemoEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the CustomerDemographicsEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(CustomerDemographicsFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("CustomerDemographicsEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the CustomersEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(CustomersFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("CustomersEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the EmployeesEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(EmployeesFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("EmployeesEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the EmployeeTerritoriesEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(EmployeeTerritoriesFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("EmployeeTerritoriesEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the OrderDetailsEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(OrderDetailsFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("OrderDetailsEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the OrdersEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(OrdersFieldIndex fieldIndex)
		{
			// OrdersCollection.GetScalar builds its single aggregate field through this overload.
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("OrdersEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the ProductsEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(ProductsFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("ProductsEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the RegionEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(RegionFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("RegionEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the ShippersEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(ShippersFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("ShippersEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the SuppliersEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(SuppliersFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("SuppliersEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the specified field for the TerritoriesEntity entity.</summary>
		/// <param name="fieldIndex"></param>
		public static IEntityField Create(TerritoriesFieldIndex fieldIndex)
		{
			IFieldInfo fieldInfo = FieldInfoProviderSingleton.GetInstance().GetFieldInfo("TerritoriesEntity", (int)fieldIndex);
			return new EntityField(fieldInfo, PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(fieldInfo.ContainingObjectName, fieldInfo.Name));
		}

		/// <summary> Creates a new IEntityField object which represents the field specified in fieldName, making use of the fieldInfo object
		/// from instance class fieldInfoObject to obtain the information and uses o/r fieldmapping information from the 
		/// mapping instance.
		/// </summary>
		/// <param name="objectName">the name of the objectname in the static model info objects</param>
		/// <param name="fieldName">the name of the field in the objectName object</param>
		public static IEntityField Create(string objectName, string fieldName)
		{
			// Unlike the enum overloads, both lookups here use the passed names directly, so
			// objectName must be the name the providers use. An example is "OrdersEntity", the
			// name the orders overload passes.
			return new EntityField(FieldInfoProviderSingleton.GetInstance().GetFieldInfo(objectName, fieldName),PersistenceInfoProviderSingleton.GetInstance().GetFieldPersistenceInfo(objectName, fieldName));
		}
	}
}
