/*
 * Checks the SQL Server driver. It covers connection strings built from connection data, both with
 * a login and with Windows authentication, and type names with their aliases mapping to DB types,
 * .NET types and enum names. It also covers .NET types picking types with lengths, and the error a
 * catalog run gives against a port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDrivers.SqlServer;
using Xunit;

namespace Drivers.Tests
{
	public class SqlServerDriverTests
	{
		[Fact]
		public void ConnectionStringIsBuiltFromTheConnectionData()
		{
			var driver = DriverTestHelpers.Connect("SqlServer", new Dictionary<string, string> { { "ServerName", "127.0.0.1\\SQLEXPRESS" }, { "CatalogName", "Northwind" },
																								 { "UserID", "sa" }, { "Password", "secret" }, { "UseEncryption", "true" } });
			// UseEncryption=true adds Encrypt=true at the end.
			Assert.Equal("Data Source=127.0.0.1\\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;Password=secret;Encrypt=true", driver.ConstructConnectionString(driver.ConnectionElements));

			// With Windows authentication the given UserID is left out, and Integrated
			// Security=SSPI replaces user and password.
			driver = DriverTestHelpers.Connect("SqlServer", new Dictionary<string, string> { { "ServerName", "127.0.0.1" }, { "UseWindowsAuthentication", "true" },
																							 { "UserID", "ignored" } });
			Assert.Equal("Data Source=127.0.0.1;Integrated Security=SSPI", driver.ConstructConnectionString(driver.ConnectionElements));
		}


		[Fact]
		public void TypeNamesMapToDBTypesAndNETTypes()
		{
			var driver = new SqlServerDBDriver();
			// The aliases rowversion and sysname resolve to their base types, and geography to the
			// Udt slot.
			Assert.Equal((int)SqlDbTypes.Timestamp, driver.ConvertStringToDBType("rowversion"));
			Assert.Equal((int)SqlDbTypes.NVarChar, driver.ConvertStringToDBType("sysname"));
			Assert.Equal((int)SqlDbTypes.Udt, driver.ConvertStringToDBType("geography"));
			// TIME with precision 7 gives TimeSpan, and datetimeoffset gives DateTimeOffset.
			Assert.Equal(typeof(TimeSpan), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("TIME"), 7, 0));
			Assert.Equal(typeof(DateTimeOffset), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("datetimeoffset"), 7, 0));
			// numeric maps to the same slot as decimal, whose enum name is "Decimal".
			Assert.Equal("Decimal", driver.GetDbTypeAsEnumStringValue(driver.ConvertStringToDBType("numeric")));
			// Money supports a scale but UniqueIdentifier is not numeric; these flags come from
			// the driver's own tables.
			Assert.True(driver.DBTypeSupportsScale((int)SqlDbTypes.Money));
			Assert.False(driver.DBTypeIsNumeric((int)SqlDbTypes.UniqueIdentifier));
		}


		[Fact]
		public void NETTypesMapToSqlServerTypesWithTheirLengths()
		{
			var driver = new SqlServerDBDriver();
			// A string of length 100 gives NVarChar with that length kept.
			var shortString = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 100).First();
			Assert.Equal((int)SqlDbTypes.NVarChar, shortString.DBType);
			Assert.Equal(100, shortString.Length);
			// At length 5000 the type is still NVarChar, but its length becomes int.MaxValue,
			// which stands for the max size.
			var longString = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 5000).First();
			Assert.Equal((int)SqlDbTypes.NVarChar, longString.DBType);
			Assert.Equal(int.MaxValue, longString.Length);
			var money = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(decimal), 10, 2, 0).Select(d => d.DBType).ToList();
			// Precision 10, scale 2 offers Decimal before Money.
			Assert.Equal(new[] { (int)SqlDbTypes.Decimal, (int)SqlDbTypes.Money }, money);
		}


		[Fact]
		public void UnreachableServerGivesTheProvidersError()
		{
			string error;
			var result = DriverTestHelpers.RunCatalog(out error, "SqlServer", "ServerName=127.0.0.1,1", "UserID=sa", "Password=x", "CustomConnectionStringFragments=Connect Timeout=1");
			Assert.Equal(1, result);
			Assert.StartsWith("Error: ", error);
			// The provider's own network-layer message is passed through after the "Error: "
			// prefix.
			Assert.Contains("SNI", error);
		}
	}
}
