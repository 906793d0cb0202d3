using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace Validators.Tests
{
	/// <summary>
	/// Minimal test-only driver under the ID of a driver that can't run here (SQL Server, MS Access), with two DB types (0: int, 1: varchar),
	/// as needed to read the catalogs of the test projects.
	/// </summary>
	internal class TestDriver : DBDriverBase
	{
		internal const int Int = 0, VarChar = 1;

		public TestDriver(string driverID, string databaseName) : base(2, databaseName + " DBDriver", "Test", "1.0", string.Empty, driverID, string.Empty)
		{
			this.InitDataStructures();
		}

		protected override void FillRdbmsFunctionalityAspects()
		{
		}

		protected override void FillDbTypeConvertArrays()
		{
			this.DBTypesAsString[Int] = "int";
			this.DBTypesAsString[VarChar] = "varchar";
			this.DBTypesAsNETType[Int] = typeof(int);
			this.DBTypesAsNETType[VarChar] = typeof(string);
		}

		protected override void FillNETToDBTypeConversionsList()
		{
		}

		protected override void FillDBTypeSortOrderList()
		{
		}

		public override string GetDbTypeAsEnumStringValue(int dbType) => this.ConvertDBTypeToString(dbType);
		public override bool DBTypeIsNumeric(int dbType) => dbType == Int;
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse) => string.Empty;
		public override DBCatalogRetriever CreateCatalogRetriever() => throw new NotSupportedException();
		public override ConnectionDataBase CreateConnectionDataCollector() => throw new NotSupportedException();
		public override string GetTargetDescription() => this.DBDriverType;
		public override List<DBSequence> GetAllSystemSequences() => new List<DBSequence>();
	}
}
