/*
 * Checks the Access driver. Connection data given per property name becomes a provider connection
 * string and a single catalog, and Access type names and .NET types convert both ways, with the
 * length and precision of the requested .NET type choosing the DB type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDrivers.Access;
using Xunit;

namespace Drivers.Tests
{
	public class AccessDriverTests
	{
		[Fact]
		public void ConnectionStringIsBuiltFromTheConnectionData()
		{
			var driver = DriverTestHelpers.Connect("Access", new Dictionary<string, string> { { "DatabaseFilename", "/data/Northwind.accdb" }, { "UserName", "Admin" },
																							  { "UserPassword", "userpw" }, { "DatabasePassword", "dbpw" } });
			Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=/data/Northwind.accdb;User Id=Admin;Password=userpw;Jet OLEDB:System Database=;Jet OLEDB:Database password=dbpw",
						 driver.ConstructConnectionString(driver.ConnectionElements));
			// The only catalog name is the database file name without folder or extension:
			// "/data/Northwind.accdb" gives "Northwind".
			Assert.Equal(new[] { "Northwind" }, driver.GetAllCatalogNames());
		}


		[Fact]
		public void TypesMapToNETTypesAndBack()
		{
			var driver = new AccessDBDriver();
			Assert.Equal(typeof(Guid), driver.ConvertDBTypeToNETType(driver.ConvertStringToDBType("ReplicationID"), 0, 0));
			Assert.Equal(typeof(short), driver.ConvertDBTypeToNETType((int)AccessDbTypes.Integer, 0, 0));
			// A string of length 300 yields exactly one definition, Memo. Single() fails if the
			// driver returns more than one.
			var longText = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 300).Single();
			Assert.Equal((int)AccessDbTypes.Memo, longText.DBType);
			Assert.Equal(int.MaxValue, longText.Length);
			// A decimal of precision 19 and scale 4 gives two candidates in this order, Decimal
			// first.
			Assert.Equal(new[] { (int)AccessDbTypes.Decimal, (int)AccessDbTypes.Currency }, driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(decimal), 19, 4, 0).Select(d => d.DBType));
		}
	}
}
