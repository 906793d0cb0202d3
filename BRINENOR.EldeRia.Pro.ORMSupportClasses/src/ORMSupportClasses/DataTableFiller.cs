#region Class Included Files

using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using Int64 = System.Int64;

using System.Xml.Serialization;
using System.Transactions;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

#endregion

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>Utility class that fills DataTables with data fetched from a datasource which is an IDataReader instance.</summary>
	public class DataTableFiller
	{
		/// <summary>Fills the specified DataTable (<i>toFill</i>) with the rows of the IDataReader (<i>dataSource</i>) specified. If the table doesn't have
		/// any columns yet, columns are added with the names and types of the fields read from the datasource.
		/// </summary>
		/// <param name="dataSource">IDataReader instance to fill the DataTable with.</param>
		/// <param name="toFill">DataTable instance to fill with data.</param>
		/// <param name="fieldsPersistenceInfo">Array of IFieldPersistenceInfo objects which should match the array of values in the current row of the IDataReader
		/// instance specified.</param>
		/// <param name="queryExecuted">The original query which led to the IDataReader instance passed in <i>dataSource</i>.</param>
		/// <param name="stringCache">The unique list of strings to get string values from (required if the query executed is using page plan caching).</param>
		public static void Fill(IDataReader dataSource, DataTable toFill, IFieldPersistenceInfo[] fieldsPersistenceInfo, IRetrievalQuery queryExecuted, UniqueList<string> stringCache)
		{
			// Only fields covered by both the persistence info and the reader are mapped, which
			// keeps fieldsPersistenceInfo[i] in range; with 5 infos and 3 reader fields, 3 are
			// mapped.
			int dataSourceFieldCount = Math.Min(fieldsPersistenceInfo.Length, dataSource.FieldCount);
			List<IDataValueProjector> tempFieldIndexMap = new List<IDataValueProjector>();
			DataProjectorToDataTable dataProjectorToDataTable = new DataProjectorToDataTable(toFill);
			DataTable dataSourceSchema = dataSource.GetSchemaTable();

			// create column name to schema row map
			var fieldNameToSchemaRowMap = new Dictionary<string, DataRow>();
			foreach(DataRow dataRow in dataSourceSchema.Rows)
			{
				// Indexer assignment means a duplicate column name keeps the last schema row
				// instead of throwing; names are matched case-sensitively.
				fieldNameToSchemaRowMap[(string)dataRow["ColumnName"]] = dataRow;
			}
			
			// create a temporary fieldIndexMap which has the persistence info and the ordinal of the field in the current row.
			for(int i = 0; i < dataSourceFieldCount; i++)
			{
				// use the name of the field as it comes from the datasource.
				string fieldName = dataSource.GetName(i);
				// the ordinal of the new field.
				int fieldOrdinal = i;

				// didn't add table to fill manually because it will event an event which is subscribed on in the RelatedDataTable factory which
				// causes an exception!
				// pull column name from schema rows
				// this is work around, we should look at attributes, though since there is no alias in the resultset
				if (toFill.Columns.Count > 0 && i < toFill.Columns.Count && !toFill.Columns.Contains(fieldName))
				{
					// The existing column at the same position wins over the reader's name, so
					// position decides the target column here.
					fieldName = toFill.Columns[i].ColumnName;

					DataRow row;
					if (fieldNameToSchemaRowMap.TryGetValue(fieldName, out row))
					{
						// If the name isn't in the schema, the ordinal stays i.
						fieldOrdinal = (int)row["ColumnOrdinal"];
					}
				}
					
				// store the projection information
				Type fieldType = (Type)dataSourceSchema.Rows[fieldOrdinal]["DataType"];
				if(fieldsPersistenceInfo[i].TypeConverterToUse == null)
				{
					tempFieldIndexMap.Add(new DataValueProjector(fieldName, fieldOrdinal, fieldType));
				}
				else
				{
					// use the type converter
					object createInstance = fieldsPersistenceInfo[i].TypeConverterToUse.CreateInstance(null, null);
					// A converter whose CreateInstance returns null leaves this field without a
					// projector, so it is skipped.
					if(createInstance!=null)
					{
						// The projector's type comes from the converter's created instance, not
						// from the schema.
						tempFieldIndexMap.Add(new TypeConverterDataValueProjector(fieldName, fieldOrdinal, createInstance.GetType(), fieldsPersistenceInfo[i].TypeConverterToUse));
					}
				}
			}

			try
			{
				// Load mode suspends notifications, index upkeep and constraints. The finally
				// restores them even if the fetch throws, and EndLoadData can itself throw
				// ConstraintException.
				toFill.BeginLoadData();
				ProjectionUtils.FetchProjectionFromReader(tempFieldIndexMap, dataProjectorToDataTable, dataSource, (int)queryExecuted.MaxNumberOfItemsToReturnClientSide,
					queryExecuted.ManualPageNumber, queryExecuted.ManualPageSize, queryExecuted.RequiresClientSideLimitation, queryExecuted.RequiresClientSideDistinctFiltering,
					queryExecuted.RequiresClientSidePaging, stringCache, new Dictionary<int, TypeConverter>());
			}
			finally
			{
				toFill.EndLoadData();
			}

			// create columns, if the are no columns present yet in the DataTable. This is done in a temporary buffer so we don't force
			// the creation per row AND we can easily handle MaxNumberOfItemsToReturn with a TOP query.
			if(toFill.Columns.Count <= 0)
			{
				dataProjectorToDataTable.CreateColumns(tempFieldIndexMap);
			}
		}
	}
}
