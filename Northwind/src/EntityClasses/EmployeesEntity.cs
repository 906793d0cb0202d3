using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.CollectionClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.EntityClasses
{
	/// <summary>Entity class which represents the entity 'Employees' (table "Employees"). It fetches, saves and deletes itself through EmployeesDAO.</summary>
	[Serializable]
	public class EmployeesEntity : CommonEntityBase
	{
		#region Class Member Declarations
		private OrdersCollection _orders;
		private bool _alreadyFetchedOrders;
		private EmployeeTerritoriesCollection _employeeTerritories;
		private bool _alreadyFetchedEmployeeTerritories;
		private EmployeesCollection _employees;
		private bool _alreadyFetchedEmployees;
		private EmployeesEntity _reportsToEmployee;
		private bool _alreadyFetchedReportsToEmployee;
		private static readonly EmployeesEntityStaticMetaData _staticMetaData = new EmployeesEntityStaticMetaData();
		#endregion

		/// <summary>Static meta-data storage of the entity.</summary>
		protected class EmployeesEntityStaticMetaData : EntityStaticMetaDataBase
		{
			/// <summary>CTor</summary>
			public EmployeesEntityStaticMetaData()
			{
				SetEntityCoreInfo("EmployeesEntity", InheritanceHierarchyType.None, false, (int)EntityType.EmployeesEntity, typeof(EmployeesEntity), typeof(EmployeesEntityFactory), false);
				AddNavigatorMetaData<EmployeesEntity, EmployeesEntity>("ReportsToEmployee", "Employees", (a, b) => a._reportsToEmployee = b, a => a._reportsToEmployee, (a, b) => a.ReportsToEmployee = b, new EmployeesRelations().EmployeesEntityUsingEmployeeIdReportsTo, () => new EmployeesRelations().EmployeesEntityUsingEmployeeIdReportsTo, null, new int[] { (int)EmployeesFieldIndex.ReportsTo }, null, false, (int)EntityType.EmployeesEntity);
				AddNavigatorMetaData<EmployeesEntity, OrdersCollection>("Orders", a => a._orders, (a, b) => a._orders = b, a => a.Orders, () => new EmployeesRelations().OrdersEntityUsingEmployeeId, typeof(OrdersEntity), (int)EntityType.OrdersEntity);
				AddNavigatorMetaData<EmployeesEntity, EmployeeTerritoriesCollection>("EmployeeTerritories", a => a._employeeTerritories, (a, b) => a._employeeTerritories = b, a => a.EmployeeTerritories, () => new EmployeesRelations().EmployeeTerritoriesEntityUsingEmployeeId, typeof(EmployeeTerritoriesEntity), (int)EntityType.EmployeeTerritoriesEntity);
				AddNavigatorMetaData<EmployeesEntity, EmployeesCollection>("Employees", a => a._employees, (a, b) => a._employees = b, a => a.Employees, () => new EmployeesRelations().EmployeesEntityUsingReportsTo, typeof(EmployeesEntity), (int)EntityType.EmployeesEntity);
			}
		}

		/// <summary>CTor</summary>
		public EmployeesEntity() : base()
		{
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object.</summary>
		/// <param name="employeeId">PK value for Employees which data should be fetched into this Employees object</param>
		public EmployeesEntity(System.Int32 employeeId) : this()
		{
			FetchUsingPK(employeeId);
		}

		/// <summary>CTor: fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="employeeId">PK value for Employees which data should be fetched into this Employees object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		public EmployeesEntity(System.Int32 employeeId, IPrefetchPath prefetchPathToUse) : this()
		{
			FetchUsingPK(employeeId, prefetchPathToUse);
		}

		/// <summary>Deserialization CTor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected EmployeesEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fetches the entity with the primary key specified into this object. When no row is found, the entity stays new.</summary>
		/// <param name="employeeId">PK value for Employees which data should be fetched into this Employees object</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 employeeId)
		{
			return FetchUsingPK(employeeId, null);
		}

		/// <summary>Fetches the entity with the primary key specified into this object, with the related entities of the prefetch path specified.</summary>
		/// <param name="employeeId">PK value for Employees which data should be fetched into this Employees object</param>
		/// <param name="prefetchPathToUse">the PrefetchPath which defines the graph of objects to fetch as well</param>
		/// <returns>true if the entity was found</returns>
		public bool FetchUsingPK(System.Int32 employeeId, IPrefetchPath prefetchPathToUse)
		{
			return FetchUsingPKValues(prefetchPathToUse, employeeId);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateEmployeesDAO();
		}

		/// <summary>Creates the entity factory for this type.</summary>
		/// <returns></returns>
		protected override IEntityFactory CreateEntityFactory()
		{
			return new EmployeesEntityFactory();
		}

		/// <summary>Gets the static meta data of the entity.</summary>
		/// <returns></returns>
		protected override EntityStaticMetaDataBase GetEntityStaticMetaData()
		{
			return _staticMetaData;
		}

		/// <summary>Sets the related entity fetched by a prefetch path into the navigator specified.</summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="entity">The related entity.</param>
		protected override void SetRelatedEntityProperty(string navigator, IEntityCore entity)
		{
			switch(navigator)
			{
				case "Orders":
					if(!_alreadyFetchedOrders)
					{
						_orders = new OrdersCollection();
						_orders.SetContainingEntityInfo(this, "Employees");
						_alreadyFetchedOrders = true;
					}
					if(entity != null)
					{
						_orders.Add((OrdersEntity)entity);
					}
					break;
				case "EmployeeTerritories":
					if(!_alreadyFetchedEmployeeTerritories)
					{
						_employeeTerritories = new EmployeeTerritoriesCollection();
						_employeeTerritories.SetContainingEntityInfo(this, "Employees");
						_alreadyFetchedEmployeeTerritories = true;
					}
					if(entity != null)
					{
						_employeeTerritories.Add((EmployeeTerritoriesEntity)entity);
					}
					break;
				case "Employees":
					if(!_alreadyFetchedEmployees)
					{
						_employees = new EmployeesCollection();
						_employees.SetContainingEntityInfo(this, "ReportsToEmployee");
						_alreadyFetchedEmployees = true;
					}
					if(entity != null)
					{
						_employees.Add((EmployeesEntity)entity);
					}
					break;
				case "ReportsToEmployee":
					_reportsToEmployee = (EmployeesEntity)entity;
					_alreadyFetchedReportsToEmployee = true;
					break;
				default:
					base.SetRelatedEntityProperty(navigator, entity);
					break;
			}
		}

		/// <summary>Sets the related entity specified as the related entity of the navigator specified: called by the related entity's navigator
		/// and by the collection of a 1:n navigator when an entity is added to it.</summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		protected override void SetRelatedEntity(IEntityCore relatedEntity, string fieldName)
		{
			switch(fieldName)
			{
				case "ReportsToEmployee":
					SetupSync("ReportsToEmployee", (EmployeesEntity)relatedEntity);
					break;
				case "Orders":
					if(!this.Orders.Contains((OrdersEntity)relatedEntity))
					{
						this.Orders.Add((OrdersEntity)relatedEntity);
					}
					break;
				case "EmployeeTerritories":
					if(!this.EmployeeTerritories.Contains((EmployeeTerritoriesEntity)relatedEntity))
					{
						this.EmployeeTerritories.Add((EmployeeTerritoriesEntity)relatedEntity);
					}
					break;
				case "Employees":
					if(!this.Employees.Contains((EmployeesEntity)relatedEntity))
					{
						this.Employees.Add((EmployeesEntity)relatedEntity);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>Unsets the related entity specified from the navigator specified.</summary>
		/// <param name="relatedEntity">The related entity.</param>
		/// <param name="fieldName">The navigator.</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> the FK fields are reset as well.</param>
		protected override void UnsetRelatedEntity(IEntityCore relatedEntity, string fieldName, bool signalRelatedEntityManyToOne)
		{
			switch(fieldName)
			{
				case "ReportsToEmployee":
					DesetupSync("ReportsToEmployee", false, signalRelatedEntityManyToOne);
					break;
				case "Orders":
					this.PerformRelatedEntityRemoval(_orders, relatedEntity, signalRelatedEntityManyToOne);
					break;
				case "EmployeeTerritories":
					this.PerformRelatedEntityRemoval(_employeeTerritories, relatedEntity, signalRelatedEntityManyToOne);
					break;
				case "Employees":
					this.PerformRelatedEntityRemoval(_employees, relatedEntity, signalRelatedEntityManyToOne);
					break;
				default:
					break;
			}
		}

		/// <summary>Gets the related entities which depend on this entity through a 1:1 relation.</summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependingRelatedEntityCoreInstances()
		{
			return GetDependingRelatedEntities<IEntityCore>();
		}

		/// <summary>Gets the related entities of the m:1 navigators set (the entities this entity's FK fields refer to).</summary>
		/// <returns>the entities</returns>
		protected override IEnumerable<IEntityCore> GetDependentRelatedEntityCoreInstances()
		{
			return GetDependentRelatedEntities<IEntityCore>();
		}

		/// <summary>Gets the collections of the 1:n navigators read or filled so far.</summary>
		/// <returns>the collections</returns>
		protected override IEnumerable<IEntityCollectionCore> GetMemberEntityCollectionCoreInstances()
		{
			List<IEntityCollectionCore> toReturn = new List<IEntityCollectionCore>();
			if(_orders != null)
			{
				toReturn.Add(_orders);
			}
			if(_employeeTerritories != null)
			{
				toReturn.Add(_employeeTerritories);
			}
			if(_employees != null)
			{
				toReturn.Add(_employees);
			}
			return toReturn;
		}

		/// <summary>Sets the 'already fetched' flag of the navigator specified; with resetFetchedData the related data is dropped as well.</summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newValue">The new value of the flag.</param>
		/// <param name="resetFetchedData">if set to <c>true</c> the related data is dropped.</param>
		protected override void SetAlreadyFetchedValueForNavigator(string navigator, bool newValue, bool resetFetchedData = false)
		{
			switch(navigator)
			{
				case "ReportsToEmployee":
					_alreadyFetchedReportsToEmployee = newValue;
					if(resetFetchedData)
					{
						_reportsToEmployee = null;
					}
					break;
				case "Orders":
					_alreadyFetchedOrders = newValue;
					if(resetFetchedData)
					{
						_orders = null;
					}
					break;
				case "EmployeeTerritories":
					_alreadyFetchedEmployeeTerritories = newValue;
					if(resetFetchedData)
					{
						_employeeTerritories = null;
					}
					break;
				case "Employees":
					_alreadyFetchedEmployees = newValue;
					if(resetFetchedData)
					{
						_employees = null;
					}
					break;
				default:
					base.SetAlreadyFetchedValueForNavigator(navigator, newValue, resetFetchedData);
					break;
			}
		}

		#region Class Property Declarations
		/// <summary>Gets the relations of this entity with its related entities, one per navigator (MappedFieldName is the navigator).</summary>
		/// <returns>the relations</returns>
		protected override List<IEntityRelation> GetAllRelations()
		{
			return Relations.GetAllRelations();
		}

		/// <summary>The relations factory of EmployeesEntity, with the relations of this entity with other entities.</summary>
		public static EmployeesRelations Relations
		{
			get { return new EmployeesRelations(); }
		}

		/// <summary>The EmployeeId property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."EmployeeID"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, True, True</remarks>
		public virtual System.Int32 EmployeeId
		{
			get { return (System.Int32)GetValue((int)EmployeesFieldIndex.EmployeeId, true); }
			set { SetValue((int)EmployeesFieldIndex.EmployeeId, value, true); }
		}

		/// <summary>The LastName property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."LastName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 20<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String LastName
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.LastName, true); }
			set { SetValue((int)EmployeesFieldIndex.LastName, value, true); }
		}

		/// <summary>The FirstName property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."FirstName"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): False, False, False</remarks>
		public virtual System.String FirstName
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.FirstName, true); }
			set { SetValue((int)EmployeesFieldIndex.FirstName, value, true); }
		}

		/// <summary>The Title property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Title"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 30<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Title
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Title, true); }
			set { SetValue((int)EmployeesFieldIndex.Title, value, true); }
		}

		/// <summary>The TitleOfCourtesy property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."TitleOfCourtesy"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 25<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String TitleOfCourtesy
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.TitleOfCourtesy, true); }
			set { SetValue((int)EmployeesFieldIndex.TitleOfCourtesy, value, true); }
		}

		/// <summary>The BirthDate property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."BirthDate"<br/>
		/// Table field type characteristics (type, precision, scale, length): DateTime, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.DateTime> BirthDate
		{
			get { return (Nullable<System.DateTime>)GetValue((int)EmployeesFieldIndex.BirthDate, true); }
			set { SetValue((int)EmployeesFieldIndex.BirthDate, value, true); }
		}

		/// <summary>The HireDate property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."HireDate"<br/>
		/// Table field type characteristics (type, precision, scale, length): DateTime, 0, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.DateTime> HireDate
		{
			get { return (Nullable<System.DateTime>)GetValue((int)EmployeesFieldIndex.HireDate, true); }
			set { SetValue((int)EmployeesFieldIndex.HireDate, value, true); }
		}

		/// <summary>The Address property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Address"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 60<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Address
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Address, true); }
			set { SetValue((int)EmployeesFieldIndex.Address, value, true); }
		}

		/// <summary>The City property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."City"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String City
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.City, true); }
			set { SetValue((int)EmployeesFieldIndex.City, value, true); }
		}

		/// <summary>The Region property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Region"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Region
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Region, true); }
			set { SetValue((int)EmployeesFieldIndex.Region, value, true); }
		}

		/// <summary>The PostalCode property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."PostalCode"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 10<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String PostalCode
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.PostalCode, true); }
			set { SetValue((int)EmployeesFieldIndex.PostalCode, value, true); }
		}

		/// <summary>The Country property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Country"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 15<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Country
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Country, true); }
			set { SetValue((int)EmployeesFieldIndex.Country, value, true); }
		}

		/// <summary>The HomePhone property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."HomePhone"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 24<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String HomePhone
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.HomePhone, true); }
			set { SetValue((int)EmployeesFieldIndex.HomePhone, value, true); }
		}

		/// <summary>The Extension property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Extension"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 4<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Extension
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Extension, true); }
			set { SetValue((int)EmployeesFieldIndex.Extension, value, true); }
		}

		/// <summary>The Photo property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Photo"<br/>
		/// Table field type characteristics (type, precision, scale, length): Image, 0, 0, 2147483647<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.Byte[] Photo
		{
			get { return (System.Byte[])GetValue((int)EmployeesFieldIndex.Photo, true); }
			set { SetValue((int)EmployeesFieldIndex.Photo, value, true); }
		}

		/// <summary>The Notes property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."Notes"<br/>
		/// Table field type characteristics (type, precision, scale, length): NText, 0, 0, 1073741823<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String Notes
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.Notes, true); }
			set { SetValue((int)EmployeesFieldIndex.Notes, value, true); }
		}

		/// <summary>The ReportsTo property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."ReportsTo"<br/>
		/// Table field type characteristics (type, precision, scale, length): Int, 10, 0, 0<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual Nullable<System.Int32> ReportsTo
		{
			get { return (Nullable<System.Int32>)GetValue((int)EmployeesFieldIndex.ReportsTo, true); }
			set { SetValue((int)EmployeesFieldIndex.ReportsTo, value, true); }
		}

		/// <summary>The PhotoPath property of the Entity Employees<br/><br/></summary>
		/// <remarks>Mapped on table field: "Employees"."PhotoPath"<br/>
		/// Table field type characteristics (type, precision, scale, length): NVarChar, 0, 0, 255<br/>
		/// Table field behavior characteristics (is nullable, is PK, is identity): True, False, False</remarks>
		public virtual System.String PhotoPath
		{
			get { return (System.String)GetValue((int)EmployeesFieldIndex.PhotoPath, true); }
			set { SetValue((int)EmployeesFieldIndex.PhotoPath, value, true); }
		}

		/// <summary>Gets the OrdersEntity objects which refer to this entity over Orders.EmployeeId (1:n, navigator 'Orders'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual OrdersCollection Orders
		{
			get
			{
				if(!_alreadyFetchedOrders)
				{
					_alreadyFetchedOrders = true;
					_orders = new OrdersCollection();
					_orders.SetContainingEntityInfo(this, "Employees");
					if(!this.IsNew)
					{
						_orders.Transaction = this.Transaction;
						_orders.GetMulti(new FieldCompareValuePredicate(OrdersFields.EmployeeId, ComparisonOperator.Equal, this.EmployeeId));
					}
				}
				return _orders;
			}
		}

		/// <summary>Gets the EmployeeTerritoriesEntity objects which refer to this entity over EmployeeTerritories.EmployeeId (1:n, navigator 'EmployeeTerritories'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual EmployeeTerritoriesCollection EmployeeTerritories
		{
			get
			{
				if(!_alreadyFetchedEmployeeTerritories)
				{
					_alreadyFetchedEmployeeTerritories = true;
					_employeeTerritories = new EmployeeTerritoriesCollection();
					_employeeTerritories.SetContainingEntityInfo(this, "Employees");
					if(!this.IsNew)
					{
						_employeeTerritories.Transaction = this.Transaction;
						_employeeTerritories.GetMulti(new FieldCompareValuePredicate(EmployeeTerritoriesFields.EmployeeId, ComparisonOperator.Equal, this.EmployeeId));
					}
				}
				return _employeeTerritories;
			}
		}

		/// <summary>Gets the EmployeesEntity objects which refer to this entity over Employees.ReportsTo (1:n, navigator 'Employees'), fetched on first read in the
		/// transaction of this entity, unless a prefetch path filled it; empty for a new entity.</summary>
		public virtual EmployeesCollection Employees
		{
			get
			{
				if(!_alreadyFetchedEmployees)
				{
					_alreadyFetchedEmployees = true;
					_employees = new EmployeesCollection();
					_employees.SetContainingEntityInfo(this, "ReportsToEmployee");
					if(!this.IsNew)
					{
						_employees.Transaction = this.Transaction;
						_employees.GetMulti(new FieldCompareValuePredicate(EmployeesFields.ReportsTo, ComparisonOperator.Equal, this.EmployeeId));
					}
				}
				return _employees;
			}
		}

		/// <summary>Gets / sets the EmployeesEntity this entity refers to over ReportsTo (m:1, navigator 'ReportsToEmployee'; set: the FK field follows it), fetched on first read in the transaction of
		/// this entity, unless a prefetch path set it; null when ReportsTo is null or no such row exists.</summary>
		public virtual EmployeesEntity ReportsToEmployee
		{
			get
			{
				if(!_alreadyFetchedReportsToEmployee && !this.IsNew && this.ReportsTo.HasValue)
				{
					_alreadyFetchedReportsToEmployee = true;
					EmployeesEntity related = new EmployeesEntity();
					related.Transaction = this.Transaction;
					if(related.FetchUsingPK(this.ReportsTo.Value))
					{
						_reportsToEmployee = related;
					}
				}
				return _reportsToEmployee;
			}
			set { SetSingleRelatedEntityNavigator(value, "ReportsToEmployee"); }
		}
		#endregion
	}
}
