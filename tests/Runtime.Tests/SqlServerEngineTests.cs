/*
 * Builds select, insert, update, delete and aggregate queries with the SQL Server engine from
 * fields of the generated Northwind layer. Each test asserts the exact command text and the type,
 * size, direction or value of named parameters. Small helpers make single Orders or Customers
 * fields with an optional object alias, the full Orders field set, and look up one parameter by
 * name. Some tests change engine-wide state: a configuration that overwrites catalog and schema
 * names, and the static compatibility level, which its test puts back in a finally block.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// The SQL Server dynamic query engine with its creator, on the fields of the generated Northwind layer. No database: the tests
	/// check the SQL and the typed parameters produced. One class, so the tests which set engine statics don't run in parallel with the others.
	/// </summary>
	[Collection("SQL Server engine")]
	public class SqlServerEngineTests
	{
		/// <summary>
		/// Fully qualified, bracketed name that the engine emits for Orders fields without an
		/// object alias; the tests concatenate it into the expected SQL.
		/// </summary>
		private const string Orders = "[Northwind].[dbo].[Orders]";

		/// <summary>
		/// Creates the field through the factory and casts it to EntityField so ObjectAlias can be
		/// set. With a null alias the engine qualifies the field with the full table name, as in
		/// Orders; with an alias it uses the alias, such as [O].
		/// </summary>
		private static EntityField Field(OrdersFieldIndex index, string objectAlias = null)
		{
			var toReturn = (EntityField)EntityFieldFactory.Create(index);
			toReturn.ObjectAlias = objectAlias;
			return toReturn;
		}

		/// <summary>
		/// Same as the Orders overload, for Customers fields.
		/// </summary>
		private static EntityField Field(CustomersFieldIndex index, string objectAlias = null)
		{
			var toReturn = (EntityField)EntityFieldFactory.Create(index);
			toReturn.ObjectAlias = objectAlias;
			return toReturn;
		}

		private static IEntityFieldCore[] AllOrdersFields()
		{
			// The array is indexed 0 to AmountOfFields - 1, so each position equals its
			// OrdersFieldIndex value. The tests index it with the enum and also cast the same
			// objects to IFieldPersistenceInfo.
			var fields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			return Enumerable.Range(0, (int)OrdersFieldIndex.AmountOfFields).Select(i => (IEntityFieldCore)fields[i]).ToArray();
		}

		private static dynamic Parameter(IQuery query, string name)
		{
			// Returns dynamic so tests can read SqlParameter members such as SqlDbType without a
			// cast. Single throws if no parameter, or more than one, has that name.
			return query.Command.Parameters.Cast<DbParameter>().Single(p => p.ParameterName == name);
		}

		[Fact]
		public void Select_WithCompoundFilterJoinSortAndPaging_RendersRowNumberPagingWithTypedParameters()
		{
			// Kept in a variable because the same field object is in both the select list and the
			// sort clause.
			var orderDate = Field(OrdersFieldIndex.OrderDate, "O");
			var filter = new PredicateExpression();
			filter.Add(new FieldCompareValuePredicate(Field(CustomersFieldIndex.Country, "C"), ComparisonOperator.Equal, "Germany"));
			// The nested expression is ORed to the first predicate and renders as its own
			// parenthesised group. The null check adds no parameter, so only two parameters exist.
			filter.AddWithOr(new PredicateExpression().Add(new FieldCompareValuePredicate(Field(OrdersFieldIndex.EmployeeId, "O"), ComparisonOperator.GreaterThan, 3))
													   .AddWithAnd(new FieldCompareNullPredicate(Field(OrdersFieldIndex.OrderDate, "O"))));
			var relations = new RelationCollection();
			// Joins Orders as O to Customers as C, so Customers fields must carry alias C to be
			// qualified as [C].
			relations.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId, "O", "C", JoinHint.Inner);
			var parameters = new QueryParameters(new IEntityFieldCore[] { Field(OrdersFieldIndex.OrderId, "O"), orderDate, Field(CustomersFieldIndex.CompanyName, "C") }, null)
			{
				// Skip 20 and take 10 give row numbers 21 to 30, which render as __rowcnt > 20 AND
				// __rowcnt <= 30 (20 + 10 = 30). ROW_NUMBER is ordered by the sorter, and the
				// outer query is ordered by the row number.
				FilterToUse = filter, RelationsToUse = relations, SorterToUse = new SortExpression(new SortClause(orderDate, SortOperator.Descending)),
				RowsToSkip = 20, RowsToTake = 10
			};

			var query = new DynamicQueryEngine().CreateSelectDQ(parameters, null);

			Assert.Equal("SELECT * FROM (SELECT [O].[OrderID] AS [OrderId], [O].[OrderDate] AS [OrderDate], [C].[CompanyName] AS [CompanyName], " +
						 "ROW_NUMBER() OVER(ORDER BY [O].[OrderDate] DESC) AS [__rowcnt] FROM " + Orders + " [O] INNER JOIN [Northwind].[dbo].[Customers] [C] " +
						 "ON [C].[CustomerID]=[O].[CustomerID] WHERE ([C].[Country] = @p1 OR ([O].[EmployeeID] > @p2 AND [O].[OrderDate] IS NULL))) [_tmpSet] " +
						 "WHERE [_tmpSet].[__rowcnt] > 20 AND [_tmpSet].[__rowcnt] <= 30 ORDER BY [_tmpSet].[__rowcnt] ASC", query.Command.CommandText);
			// Parameters are numbered in the order their predicates appear in the filter: @p1 for
			// Country, @p2 for EmployeeID.
			Assert.Equal(2, query.Command.Parameters.Count);
			Assert.Equal(SqlDbType.NVarChar, Parameter(query, "@p1").SqlDbType);
			Assert.Equal("Germany", Parameter(query, "@p1").Value);
			Assert.Equal(SqlDbType.Int, Parameter(query, "@p2").SqlDbType);
			Assert.Equal(3, Parameter(query, "@p2").Value);
			// Row-number paging runs on the server, so nothing is left to page on the client.
			Assert.False(query.RequiresClientSidePaging);
		}

		[Fact]
		public void FunctionCall_WithAUnicodeStringOf5000Characters_PassesItAsNVarChar()
		{
			var companyName = Field(CustomersFieldIndex.CompanyName);
			// {0} and {1} are filled with the field and the 5000-character string, and the string
			// becomes parameter @p1.
			companyName.ExpressionToApply = new DbFunctionCall("COALESCE({0}, {1})", new object[] { Field(CustomersFieldIndex.CompanyName), new string('\u00e9', 5000) });

			var query = new DynamicQueryEngine().CreateSelectDQ(new QueryParameters(new IEntityFieldCore[] { companyName }, null), null);

			Assert.Equal(SqlDbType.NVarChar, Parameter(query, "@p1").SqlDbType);
		}

		[Fact]
		public void Insert_WithIdentityField_ReadsTheIdentityValueBackIntoTheField()
		{
			var fields = AllOrdersFields();
			fields[(int)OrdersFieldIndex.CustomerId].CurrentValue = "ALFKI";
			fields[(int)OrdersFieldIndex.Freight].CurrentValue = 12.5m;
			var infos = fields.Cast<IFieldPersistenceInfo>().ToArray();

			// Only fields with a CurrentValue set, CustomerID and Freight, go into the column
			// list. The identity field OrderID gets @p1 as an output parameter set from
			// SCOPE_IDENTITY(), so the value parameters start at @p2.
			var query = new DynamicQueryEngine().CreateInsertDQ(fields, infos, null);

			Assert.Equal("INSERT INTO " + Orders + " ([CustomerID], [Freight]) VALUES (@p2, @p3);SELECT @p1=SCOPE_IDENTITY()", query.Command.CommandText);
			Assert.Equal(ParameterDirection.Output, Parameter(query, "@p1").Direction);
			Assert.Equal(SqlDbType.NChar, Parameter(query, "@p2").SqlDbType);
			Assert.Equal(SqlDbType.Money, Parameter(query, "@p3").SqlDbType);
			Assert.Equal(12.5m, Parameter(query, "@p3").Value);
			// the database returns SCOPE_IDENTITY() as decimal; the field is an Int32
			Parameter(query, "@p1").Value = 10248m;
			// Copies the output value into the related field, converted to the field's Int32 type.
			// The two asserts below check both CurrentValue and DbValue.
			query.ReflectOutputValuesInRelatedFields();
			Assert.Equal(10248, fields[(int)OrdersFieldIndex.OrderId].CurrentValue);
			Assert.Equal(10248, fields[(int)OrdersFieldIndex.OrderId].DbValue);
		}

		[Fact]
		public void Update_WithFilter_SetsOnlyTheChangedFields()
		{
			var fields = AllOrdersFields();
			fields[(int)OrdersFieldIndex.ShipCity].CurrentValue = "Berlin";
			var filter = new FieldCompareValuePredicate(Field(OrdersFieldIndex.OrderId), ComparisonOperator.Equal, 10248);

			// Only ShipCity has a value, so it is the only column in SET. The filter field has no
			// alias and is qualified with the full table name.
			var query = new DynamicQueryEngine().CreateUpdateDQ(fields, fields.Cast<IFieldPersistenceInfo>().ToArray(), filter, null, null);

			Assert.Equal("UPDATE " + Orders + " SET [ShipCity] = @p1 WHERE " + Orders + ".[OrderID] = @p2", query.Command.CommandText);
			Assert.Equal(SqlDbType.NVarChar, Parameter(query, "@p1").SqlDbType);
			// The size comes from the ShipCity field's length in the generated layer.
			Assert.Equal(15, Parameter(query, "@p1").Size);
			Assert.Equal(10248, Parameter(query, "@p2").Value);
		}

		[Fact]
		public void Delete_WithFilter_DeletesFromTheTargetOfThePersistenceInfos()
		{
			var fields = AllOrdersFields();
			var filter = new FieldCompareValuePredicate(Field(OrdersFieldIndex.CustomerId), ComparisonOperator.NotEqual, "ALFKI");

			// The table to delete from comes from the persistence infos of the fields. NotEqual
			// renders as <>.
			var query = new DynamicQueryEngine().CreateDeleteDQ(fields.Cast<IFieldPersistenceInfo>().ToArray(), filter, null, null);

			Assert.Equal("DELETE FROM " + Orders + " WHERE " + Orders + ".[CustomerID] <> @p1", query.Command.CommandText);
			Assert.Equal("ALFKI", Parameter(query, "@p1").Value);
		}

		[Fact]
		public void Aggregate_WithGroupByAndHaving_RendersTheAggregateInSelectListAndHaving()
		{
			var customerId = Field(OrdersFieldIndex.CustomerId);
			var numberOfOrders = Field(OrdersFieldIndex.OrderId);
			numberOfOrders.Alias = "NumberOfOrders";
			// With Count applied, every place this field object is used renders as COUNT(...)
			// under the alias NumberOfOrders: the select list and the HAVING predicate built from
			// it.
			numberOfOrders.AggregateFunctionToApply = AggregateFunction.Count;
			var groupBy = new GroupByCollection(customerId);
			groupBy.HavingClause = new PredicateExpression().Add(new FieldCompareValuePredicate(numberOfOrders, ComparisonOperator.GreaterThan, 5));
			var parameters = new QueryParameters(new IEntityFieldCore[] { customerId, numberOfOrders }, null) { GroupByToUse = groupBy };

			var query = new DynamicQueryEngine().CreateSelectDQ(parameters, null);

			Assert.Equal("SELECT " + Orders + ".[CustomerID] AS [CustomerId], COUNT(" + Orders + ".[OrderID]) AS [NumberOfOrders] FROM " + Orders +
						 " GROUP BY " + Orders + ".[CustomerID] HAVING (COUNT(" + Orders + ".[OrderID]) > @p1)", query.Command.CommandText);
			Assert.Equal(SqlDbType.Int, Parameter(query, "@p1").SqlDbType);
		}

		[Fact]
		public void NameOverwrites_FromSqlServerDQEConfiguration_ReplaceCatalogAndSchemaNames()
		{
			// Hand-made field mapped onto catalog SalesArchive, schema archive, table Orders, so
			// the overwrites below have names to replace.
			var field = new EntityField(new EntityFieldInfo("Id", "ArchiveEntity", typeof(int), true, false, false, false, 0, 0, 0, 10),
										new FieldPersistenceInfo("SalesArchive", "archive", "Orders", "Id", false, "Int", 0, 0, 10, false, "", null, typeof(int)));
			var configuration = new TestConfiguration();
			configuration.AddCatalogNameOverwrite("SalesArchive", "SalesArchive2").AddSchemaNameOverwrite("archive", "history");
			// Apply runs the configuration's Configure, after which new engines emit SalesArchive2
			// and history in place of the mapped names.
			configuration.Apply();

			var query = new DynamicQueryEngine().CreateSelectDQ(new QueryParameters(new IEntityFieldCore[] { field }, null), null);

			Assert.Equal("SELECT [SalesArchive2].[history].[Orders].[Id] AS [Id] FROM [SalesArchive2].[history].[Orders]", query.Command.CommandText);
		}

		[Fact]
		public void CompatibilityLevel_SetAsStaticDefault_IsUsedByNewEngines()
		{
			var parameters = new QueryParameters(new IEntityFieldCore[] { Field(OrdersFieldIndex.OrderId) }, null) { RowsToSkip = 10, RowsToTake = 5 };
			try
			{
				// the form the generated DbUtils uses
				DynamicQueryEngine.CompatibilityLevel = SqlServerCompatibilityLevel.SqlServer2012;
				// With the 2012 level and no sorter, the engine adds ORDER BY (SELECT NULL) so
				// OFFSET 10 ROWS FETCH NEXT 5 ROWS ONLY is valid.
				var query = new DynamicQueryEngine().CreateSelectDQ(parameters, null);
				Assert.Equal("SELECT " + Orders + ".[OrderID] AS [OrderId] FROM " + Orders + " ORDER BY (SELECT NULL) OFFSET 10 ROWS FETCH NEXT 5 ROWS ONLY",
							 query.Command.CommandText);

				DynamicQueryEngine.CompatibilityLevel = SqlServerCompatibilityLevel.SqlServer2000;
				query = new DynamicQueryEngine().CreateSelectDQ(parameters, null);
				// The 2000 level has no server paging, so TOP takes skip plus take (10 + 5 = 15)
				// rows. The client then pages with page size 5 and page number 10 / 5 + 1 = 3.
				Assert.Equal("SELECT TOP 15 " + Orders + ".[OrderID] AS [OrderId] FROM " + Orders, query.Command.CommandText);
				Assert.True(query.RequiresClientSidePaging);
				Assert.Equal(3, query.ManualPageNumber);
			}
			finally
			{
				// Puts the static level back to SqlServer2005, whose ROW_NUMBER paging the first
				// test asserts.
				DynamicQueryEngine.CompatibilityLevel = SqlServerCompatibilityLevel.SqlServer2005;
			}
		}

		[Fact]
		public void Distinct_WithSortOnFieldOutsideSelectList_FiltersDuplicatesOnTheClient()
		{
			var parameters = new QueryParameters(new IEntityFieldCore[] { Field(OrdersFieldIndex.CustomerId) }, null)
			{
				AllowDuplicates = false, RowsToTake = 3, SorterToUse = new SortExpression(new SortClause(Field(OrdersFieldIndex.OrderDate), SortOperator.Ascending))
			};

			// Sorting on OrderDate, which is not in the select list, stops DISTINCT and TOP from
			// being rendered. Both duplicate filtering and the limit of 3 rows move to the client.
			var query = new DynamicQueryEngine().CreateSelectDQ(parameters, null);

			Assert.Equal("SELECT " + Orders + ".[CustomerID] AS [CustomerId] FROM " + Orders + " ORDER BY " + Orders + ".[OrderDate] ASC", query.Command.CommandText);
			Assert.True(query.RequiresClientSideDistinctFiltering);
			Assert.True(query.RequiresClientSideLimitation);
			Assert.Equal(3, query.ManualRowsToTake);
		}

		[Fact]
		public void Select_WithoutFields_Throws()
		{
			// An empty field array is rejected before any SQL is built.
			var ex = Assert.Throws<ORMQueryConstructionException>(() => new DynamicQueryEngine().CreateSelectDQ(new QueryParameters(new IEntityFieldCore[0], null), null));
			Assert.Contains("select list is empty", ex.Message);
		}

		[Fact]
		public void Select_WithFieldOfAnAliasTheRelationsDontDefine_Throws()
		{
			var relations = new RelationCollection();
			relations.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId, "O", "C", JoinHint.Inner);
			// The relations define only aliases O and C, so alias X cannot be resolved and the
			// message names it.
			var parameters = new QueryParameters(new IEntityFieldCore[] { Field(OrdersFieldIndex.OrderId, "O"), Field(CustomersFieldIndex.CompanyName, "X") }, null) { RelationsToUse = relations };

			var ex = Assert.Throws<ORMQueryConstructionException>(() => new DynamicQueryEngine().CreateSelectDQ(parameters, null));
			Assert.Contains("'X'", ex.Message);
		}

		/// <summary>Configuration which applies itself as RuntimeConfiguration.ConfigureDQE does.</summary>
		private class TestConfiguration : SQLServerDQEConfiguration
		{
			public void Apply()
			{
				// Gives the test a public way to run the configuration's Configure.
				Configure();
			}
		}
	}
}
