/*
 * Checks the DB2 driver: the connection string and catalog list built from connection data given
 * as the catalog command gives it, and the mapping between DB2 type names, the driver's type
 * numbers and .NET types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDrivers.DB2;
using Xunit;

namespace Drivers.Tests
{
	public class DB2DriverTests
	{
		[Fact]
		public void ConnectionStringIsBuiltFromTheConnectionData()
		{
			var driver = DriverTestHelpers.Connect("DB2", new Dictionary<string, string> { { "Server", "127.0.0.1" }, { "Database", "SAMPLE" }, { "UserName", "db2inst1" },
																						   { "Password", "secret" } });
			// No port was given, so the expected string shows the driver appending 50000 to the
			// server. The user name and password go in as UID and PWD.
			Assert.Equal("Database=SAMPLE;Server=127.0.0.1:50000;UID=db2inst1;PWD=secret", driver.ConstructConnectionString(driver.ConnectionElements));
			Assert.Equal(new[] { "SAMPLE" }, driver.GetAllCatalogNames());
		}


		[Fact]
		public void CatalogTypeNamesMapToDBTypesAndNETTypes()
		{
			var driver = new DB2DBDriver();
			// the type arrays are sized by the number of DB2 types
			Assert.Equal((int)DB2Types.AmountOfDB2Types, driver.DBTypesAsString.Length);
			Assert.Equal((int)DB2Types.Binary, driver.ConvertStringToDBType("CHAR FOR BIT DATA"));
			Assert.Equal(typeof(byte[]), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("VARCHAR FOR BIT DATA"), 0, 0));
			Assert.Equal(typeof(DateTime), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("TIMESTAMP"), 0, 0));
			// A type name the driver doesn't know, such as a user-defined type, maps to
			// NotSupportedUserDefinedType.
			Assert.Equal((int)DB2Types.NotSupportedUserDefinedType, driver.ConvertStringToDBType("MYDISTINCTTYPE"));
			Assert.Equal("Timestamp", driver.GetDbTypeAsEnumStringValue((int)DB2Types.Timestamp));
			Assert.True(driver.DBTypeIsNumeric((int)DB2Types.Decimal));
			// a DateTime field gets a column that keeps the time of day
			Assert.Equal((int)DB2Types.Timestamp, driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(DateTime), 0, 0, 0).First().DBType);
		}
	}
}
