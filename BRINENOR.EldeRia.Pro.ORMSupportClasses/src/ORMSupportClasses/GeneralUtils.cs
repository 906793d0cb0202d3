using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Generic static utility method class. Move general methods to this class so the separated method classes stay small and only hold typed method
	/// </summary>
    public static class GeneralUtils
    {
		/// <summary>
		/// Creates a column to use in a typed datatable
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="columnType">Type of the column.</param>
		/// <param name="columns">The columns.</param>
		/// <returns></returns>
		public static DataColumn CreateTypedDataTableColumn(string columnName, string caption, Type columnType, DataColumnCollection columns)
		{
			DataColumn toReturn = new DataColumn(columnName, columnType);
			// Columns made here are read-only, so values in a typed table are not edited through
			// the DataTable.
			toReturn.ReadOnly = true;
			toReturn.Caption  = caption;
			columns.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Creates an empty typed Predicate Bucket, if the input param is null, or a bucket clone of toClone if not null, so it can be safely used with Add()s. The IPredicateExpressions are shared between the originalsource and the clone! So if the clone is modified, so will the original.
		/// </summary>
		/// <param name="toClone">To clone.</param>
		/// <returns>A clone of toClone, but usable with Add() calls.</returns>
		public static IRelationPredicateBucket CreateUsableBucketClone(IRelationPredicateBucket toClone)
		{
			return (toClone == null) ? new RelationPredicateBucket() : (IRelationPredicateBucket)((RelationPredicateBucket)toClone).Clone();
		}


		/// <summary>
		/// Creates an empty PredicateExpression, if the input param is null, or a clone of toClone if not null, so it can be safely used with Add()s. The IPredicates are shared between the originalsource and the clone! So if the clone is modified, so will the original.
		/// </summary>
		/// <param name="toClone">To clone.</param>
		/// <returns>A clone of toClone, but usable with Add() calls.</returns>
		public static IPredicateExpression CreateUsablePredicateExpressionClone(IPredicate toClone)
		{
			IPredicateExpression toReturn = new PredicateExpression();
			if(toClone != null)
			{
				IPredicateExpression pe = toClone as IPredicateExpression;
				// An empty predicate expression is not added, so the result never holds an empty
				// nested expression; any other predicate, even a single one, is wrapped so callers
				// can Add to the outer expression without changing toClone.
				if((pe ==null) || (pe.Count > 0))
				{
					toReturn.Add(toClone);
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Creates an empty RelationCollection, if the input param is null, or a clone of toClone if not null, so it can be safely used with Add()s. The relations are shared between the originalsource and the clone! So if a relation in the clone is modified, so will the one in the original.
		/// </summary>
		/// <param name="toClone">To clone.</param>
		/// <returns>A clone of toClone, but usable with Add() calls.</returns>
		public static IRelationCollection CreateUsableRelationCollectionClone(IRelationCollection toClone)
		{
			IRelationCollection toReturn = new RelationCollection();
			if(toClone != null)
			{
				toReturn = new RelationCollection();
				// The relation objects themselves are shared with toClone; only the collection is
				// new, so adding or removing here leaves the original list intact.
				toReturn.AddRange((RelationCollection)toClone);
				toReturn.ObeyWeakRelations = toClone.ObeyWeakRelations;
				toReturn.SelectListAlias   = toClone.SelectListAlias;
			}
			return toReturn;
		}


		/// <summary>
		/// Checks if the given input object is valid. If null and canBeNull is false, an ArgNull exception is thrown. If the object isn't of type T, an ArgException is thrown, otherwise the object is cast to T and returned.
		/// </summary>
		/// <typeparam name="T">The type to expect.</typeparam>
		/// <param name="input">The input.</param>
		/// <param name="paramName">Name of the parameter.</param>
		/// <param name="canBeNull">if set to <c>true</c> [can be null].</param>
		/// <returns></returns>
		public static T CheckIfInputIsValid<T>(object input, string paramName, bool canBeNull) where T : class
		{
			if(!canBeNull && (input == null))
			{
				throw new ArgumentNullException(paramName);
			}
			// With canBeNull true and input null, null is returned without error; a non-null input
			// of the wrong type always throws.
			T toReturn = input as T;
			if((toReturn == null) && (input != null))
			{
				throw new ArgumentException(string.Format("{0} isn't of the expected type '{1}'", paramName, typeof(T).FullName));
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Produces an empty dataset based on the prefetch path passed in. Nice for typed view building.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="elementCreator">The element creator.</param>
		/// <returns></returns>
		public static DataSet ProduceEmptyDataSet(IPrefetchPathCore path, IElementCreatorCore elementCreator)
		{
			if(path == null)
			{
				throw new ArgumentNullException("path");
			}
			if(elementCreator == null)
			{
				throw new ArgumentNullException("elementCreator");
			}

			DataSet toReturn = new DataSet();
			Dictionary<int, DataTable> dataTablesCreated = new Dictionary<int, DataTable>();
			List<IEntityRelation> relationsToCreate= new List<IEntityRelation>();
			// to create out of the prefetchpath tree
			ProduceEmptyDataSet(new PrefetchPathElement(null, null, path.RootEntityType, path.RootEntityType, 0, null, null, null, string.Empty, RelationType.OneToMany),
								elementCreator, toReturn, dataTablesCreated, relationsToCreate);
			foreach(IPrefetchPathElementCore pathElement in path)
			{
				ProduceEmptyDataSet(pathElement, elementCreator, toReturn, dataTablesCreated, relationsToCreate);
			}
			
			// now process the relations we came across
			CreateDataRelations(toReturn, relationsToCreate);
			return toReturn;
		}


		/// <summary>
		/// Produces a empty dataset for the pathelement tree passed in. All dataTables created are stored into 
		/// dataTablesCreated, so one DataTable is created per entity type. 
		/// </summary>
		/// <param name="pathElement">The path element.</param>
		/// <param name="elementCreator">The element creator.</param>
		/// <param name="dataSetInProgress">The data set in progress.</param>
		/// <param name="dataTablesCreated">The data tables created.</param>
		/// <param name="relations">The relations.</param>
		private static void ProduceEmptyDataSet(IPrefetchPathElementCore pathElement, 
												IElementCreatorCore elementCreator, 
												DataSet dataSetInProgress, 
												Dictionary<int, DataTable> dataTablesCreated, 
												List<IEntityRelation> relations)
		{
			IEntityFactoryCore factory = elementCreator.GetFactory(pathElement.ToFetchEntityType);
			DataTable dataTable;
			// Tables are keyed by entity type, so an entity reached through several path branches
			// gets one table and its relations are collected once.
			if(!dataTablesCreated.TryGetValue(pathElement.ToFetchEntityType, out dataTable))
			{
				// not yet produced for this entity type.
				dataTable = ProduceEmptyDataTable(factory, elementCreator);
				dataTablesCreated.Add(pathElement.ToFetchEntityType, dataTable);
				dataSetInProgress.Tables.Add(dataTable);
				// create a new entity to obtain all relations defined for this entity.
				IEntityCore tempEntity = factory.Create();
				relations.AddRange(tempEntity.GetAllRelations());
			}
			// Sub paths are still walked for an already-seen type, because a second branch may
			// reach entity types the first did not.
			foreach(IPrefetchPathElementCore prefetchSubPathElement in pathElement.SubPath)
			{
				ProduceEmptyDataSet(prefetchSubPathElement, elementCreator, dataSetInProgress, dataTablesCreated, relations);
			}
		}


		/// <summary>
		/// Produces an empty DataTable for the entitytype specified by the index into the factory index
		/// </summary>
		/// <param name="entityTypeOfEntity">Entity type of entity.</param>
		/// <param name="elementCreator">The element creator.</param>
		/// <returns></returns>
		public static DataTable ProduceEmptyDataTable(int entityTypeOfEntity, IElementCreatorCore elementCreator)
		{
			return ProduceEmptyDataTable(elementCreator.GetFactory(entityTypeOfEntity), elementCreator);
		}


		/// <summary>
		/// Produces an empty DataTable for the entitytype specified by the factory passed in
		/// </summary>
		/// <param name="elementCreator">The element creator.</param>
		/// <param name="factory">The factory.</param>
		/// <returns>new DataTable instance</returns>
		public static DataTable ProduceEmptyDataTable(IEntityFactoryCore factory, IElementCreatorCore elementCreator)
		{
			if(factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			// An entity instance is created only to read its field list, which determines the
			// column names and types.
			IEntityCore entity = factory.Create();
			IList fields = entity.Fields;
			
			// create the datatable and add the columns needed.
			DataTable toReturn = new DataTable(factory.ForEntityName);
			List<IEntityFieldCore> pkFields = new List<IEntityFieldCore>();
			foreach(IEntityFieldCore field in fields)
			{
				Type columnType = field.DataType;
				// take out the nullable part of the type, if present
				if(GeneralUtils.IsNullableType(columnType))
				{
					// DataColumn does not accept Nullable<T> as a data type, so the underlying T
					// is used; the column's own DBNull handling covers the null case.
					columnType = columnType.GetGenericArguments()[0];
				}
				DataColumn column = new DataColumn(field.Name, columnType);
				if(field.IsPrimaryKey)
				{
					pkFields.Add(field);
				}
				toReturn.Columns.Add(column);
			}
			int numberOfPkFields = FieldUtilities.DetermineNumberOfPkFields(pkFields);
			if(numberOfPkFields > 0)
			{
				DataColumn[] pkColumns = new DataColumn[numberOfPkFields];
				// FieldUtilities decides how many PK fields count; the last numberOfPkFields
				// entries of pkFields are used. With 3 PK fields collected and 2 counted, pkIndex
				// is 1, so pkFields[1] and pkFields[2] become the key columns.
				int pkIndex = pkFields.Count - numberOfPkFields;
				for(int i = 0; i < numberOfPkFields; i++)
				{
					IEntityFieldCore field = pkFields[pkIndex+i];
					pkColumns[i] = toReturn.Columns[field.Name];
				}
				
				toReturn.PrimaryKey = pkColumns;
			}
			
			return toReturn;
		}


		/// <summary>
		/// Creates the data relations based upon the relations inside the list passed in and adds them to destination.
		/// The dataset contains the DataTables for the entities involved in relations. 
		/// </summary>
		/// <param name="destination">Destination.</param>
		/// <param name="relations">The relations.</param>
		public static void CreateDataRelations(DataSet destination, List<IEntityRelation> relations)
		{
			foreach(IEntityRelation relation in relations)
			{
				// process only the relations defined on the FK side, using the object names in the relation. 
				if(relation.StartEntityIsPkSide)
				{
					// pk side
					continue;
				}
				// Table lookup relies on tables being named after the entity, as
				// ProduceEmptyDataTable does with ForEntityName; the containing object name of
				// field 0 must match it for the relation to be created.
				string pkObjectName = relation.GetPKEntityFieldCore(0).ContainingObjectName;
				string fkObjectName = relation.GetFKEntityFieldCore(0).ContainingObjectName;

				// lookup datatable for them
				DataTable pkTable = destination.Tables[pkObjectName];
				// Relations to entities not in the prefetch path have no table here and are
				// dropped silently rather than failing.
				if(pkTable == null)
				{
					// skip it
					continue;
				}
				DataTable fkTable = destination.Tables[fkObjectName];
				if(fkTable == null)
				{
					// skip it
					continue;
				}
			
				List<IEntityFieldCore> pkFields = relation.GetAllPKEntityFieldCoreObjects();
				List<IEntityFieldCore> fkFields = relation.GetAllFKEntityFieldCoreObjects();

				DataColumn[] pkColumns = new DataColumn[pkFields.Count];
				DataColumn[] fkColumns = new DataColumn[fkFields.Count];
				bool skipRelation = false;
				// A relation is created only if every pk and fk field has a column; one missing
				// column skips the whole relation, since DataRelation needs complete, equal-length
				// column arrays.
				for(int i = 0; i < pkFields.Count; i++)
				{
					DataColumn column = pkTable.Columns[pkFields[i].Name];
					if(column == null)
					{
						skipRelation = true;
						break;
					}
					pkColumns[i] = column;
				}
				if(skipRelation)
				{
					continue;
				}
				for(int i = 0; i < fkFields.Count; i++)
				{
					DataColumn column = fkTable.Columns[fkFields[i].Name];
					if(column == null)
					{
						skipRelation = true;
						break;
					}
					fkColumns[i] = column;
				}
				if(skipRelation)
				{
					continue;
				}

				string name = relation.StartEntityIsPkSide ? pkObjectName : fkObjectName;
				// Relation names combine the FK-side object name with the mapped field name, e.g.
				// "Order_Customer". The same relation seen from several entities yields one name,
				// which the Contains check below uses to skip duplicates.
				string relationName = string.Format("{0}_{1}", name, relation.MappedFieldName);

				// Create the relation if it doesn't exist yet in the destination collection
				if(destination.Relations.Contains(relationName))
				{
					continue;
				} 
				// The final false means no constraints are created, so rows can be loaded into
				// either table in any order without a missing parent causing a failure.
				DataRelation datarelation = new DataRelation(relationName, pkColumns, fkColumns, false);
				destination.Relations.Add(datarelation);
			}
		}
		

		/// <summary>
		/// Converts the value to real null if required. If rawValue is DBNull.Value, the default null value for
		/// destinationType is returned. Otherwise we return the raw value back.
		/// </summary>
		/// <param name="rawValue">Raw value.</param>
		/// <param name="destinationType">the type of the object rawValue for which we can return null</param>
		/// <returns></returns>
		public static object ConvertValueToRealNullIfRequired(object rawValue, Type destinationType)
		{
			object toReturn = rawValue;
			// Any value other than DBNull.Value, including null, is returned unchanged.
			if(rawValue == DBNull.Value)
			{
				toReturn = DetermineDefaultNullValueForType(destinationType);
			}
			return toReturn;
		}
		

		/// <summary>
		/// Determines the default null value for type. For value types an empty array with the value type is created, and its first element,
		/// which is the default value of the value type is returned. Else, a null-ptr is returned.
		/// </summary>
		/// <param name="typeForValue">The type for value.</param>
		/// <returns>a default value for type typeForValue or a null-ptr</returns>
		public static object DetermineDefaultNullValueForType(Type typeForValue)
		{
			if(!typeForValue.IsValueType)
			{
				return null;
			}
			// get default value for the value type
			Array tempArray = Array.CreateInstance(typeForValue, 1);
			return tempArray.GetValue(0);			
		}


		/// <summary>
		/// Determines whether the type toCheck is a nullable type
		/// </summary>
		/// <param name="toCheck">To check.</param>
		/// <returns>true if the toCheck type is an instance of the Nullable type and has a value type argument, false otherwise</returns>
		public static bool IsNullableType(Type toCheck)
		{
			// Nullable<T> is a struct, so reference types are excluded before the generic check.
			if((toCheck == null) || (!toCheck.IsValueType))
			{
				return false;
			}

			// a nullable type is of the type Nullable<T> where T is a valuetype, so that would be something like Nullable<int>
			return toCheck.IsGenericType && (toCheck.GetGenericTypeDefinition() == typeof(Nullable<>));
		}


		/// <summary>
		/// Constructs the restrictions' filter predicate for UnitOfWork elements, based on the concurrency method set for the entity. 
		/// The predicate will always contain the restrictionFilter, specified, and optionally, the concurrency predicate based in on the concurrency
		/// flag set for the entity. More can be added to the predicate created, like the PK field filter for the entity, if the entity is not new.
		/// </summary>
		/// <param name="restrictionFilter">The restriction filter.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="concurrencyType">Type of the concurrency.</param>
		/// <returns></returns>
		internal static IPredicateExpression ConstructRestrictionFilterForUnitOfWorkElement(IPredicate restrictionFilter, IEntityCore entity, ConcurrencyPredicateType concurrencyType)
		{
			IPredicateExpression toReturn = new PredicateExpression();
			IPredicateExpression concurrencyPredicate = entity.GetConcurrencyPredicate(concurrencyType);
			if(restrictionFilter != null)
			{
				toReturn.Add(restrictionFilter);
			}
			if(concurrencyPredicate != null)
			{
				toReturn.Add(concurrencyPredicate);
			}
			// Null rather than an empty expression is returned when neither filter applies, so
			// callers can test for null to know no restriction exists.
			if(toReturn.Count <= 0)
			{
				toReturn = null;
			}

			return toReturn;
		}
    }
}
