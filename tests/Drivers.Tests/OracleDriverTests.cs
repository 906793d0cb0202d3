/*
 * Checks the Oracle driver. Connection data becomes a connection string, either through a plain
 * service name or through a descriptor built from server and service. Data-dictionary type names,
 * including ones with precision text, map to DB types and .NET types. .NET string lengths pick the
 * Oracle types offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDrivers.Oracle;
using Xunit;

namespace Drivers.Tests
{
	public class OracleDriverTests
	{
		[Fact]
		public void ConnectionStringIsBuiltFromTheConnectionData()
		{
			var driver = DriverTestHelpers.Connect("Oracle", new Dictionary<string, string> { { "ServiceName", "XE" }, { "UserID", "hr" }, { "Password", "secret" } });
			// With only a service name, Data Source is that name as it stands.
			Assert.Equal("Data Source=XE;User ID=hr;Password=secret", driver.ConstructConnectionString(driver.ConnectionElements));

			// In CliLess mode no port is given, so 1521 shows up in the descriptor below as the
			// port used when none is set. No password gives "Password=" with an empty value.
			driver = DriverTestHelpers.Connect("Oracle", new Dictionary<string, string> { { "ConfigType", "CliLess" }, { "ServerName", "127.0.0.1" }, { "ServiceName", "XEPDB1" },
																						  { "UserID", "hr" } });
			Assert.Equal("Data Source=\"(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=127.0.0.1)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=XEPDB1)))\";User ID=hr;Password=",
						 driver.ConstructConnectionString(driver.ConnectionElements));
			// The catalog name is the service name.
			Assert.Equal(new[] { "XEPDB1" }, driver.GetAllCatalogNames());
		}


		[Fact]
		public void DataDictionaryTypeNamesMapToDBTypesAndNETTypes()
		{
			var driver = new OracleDBDriver();
			// Precision text inside the name, such as "(6)", still resolves to the base type.
			Assert.Equal((int)OracleDbTypes.TimeStampWithTimeZone, OracleDBDriverBase.ConvertStringToDBType("TIMESTAMP(6) WITH TIME ZONE", 0));
			Assert.Equal((int)OracleDbTypes.IntervalDayToSecond, OracleDBDriverBase.ConvertStringToDBType("INTERVAL DAY(2) TO SECOND(6)", 0));
			// FLOAT's precision picks the .NET type: 63 gives float, while 126 (next line) is too
			// wide for it and gives decimal.
			Assert.Equal(typeof(float), driver.ConvertDBTypeToNETType(OracleDBDriverBase.ConvertStringToDBType("FLOAT", 63), 63, 0));
			Assert.Equal(typeof(decimal), driver.ConvertDBTypeToNETType(OracleDBDriverBase.ConvertStringToDBType("FLOAT", 126), 126, 0));
			// A name outside the built-in types, such as a spatial type, maps to the user-defined
			// type slot.
			Assert.Equal((int)OracleDbTypes.AbstractUdt, driver.ConvertStringToDBType("SDO_GEOMETRY"));
			// the provider-named types index the slots of the types they stand for
			Assert.Equal("VARCHAR2", driver.ConvertDBTypeToString((int)OracleDbType.VarChar));
			Assert.Equal("REF CURSOR", driver.ConvertDBTypeToString((int)OracleDbType.Cursor));
			Assert.Equal("LONG", driver.ConvertDBTypeToString((int)OracleDbType.LongVarChar));
		}


		[Fact]
		public void BinaryFloatMapsToFloat()
		{
			var driver = new OracleDBDriver();
			Assert.Equal(typeof(float), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("BINARY_FLOAT"), 0, 0));
		}


		[Fact]
		public void NETTypesMapToOracleTypesWithTheirLengths()
		{
			var driver = new OracleDBDriver();
			var shortString = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 3000).Select(d => d.DBType).ToList();
			// At length 3000 three types are offered, NClob first, then VarChar and Char.
			Assert.Equal(new[] { (int)OracleDbType.NClob, (int)OracleDbType.VarChar, (int)OracleDbType.Char }, shortString);
			// At length 5000 NClob is first, with its length set to int.MaxValue as an unlimited
			// size.
			var longString = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 5000).First();
			Assert.Equal((int)OracleDbType.NClob, longString.DBType);
			Assert.Equal(int.MaxValue, longString.Length);
		}
	}
}
