/*
 * A minimal driver for tests. It fills the type-name and .NET-type tables for three DB types and a
 * one-way .NET-to-DB conversion list for int and string, and it stubs out every catalog and
 * connection member. Type definitions can be created and read back without a real database.
 */
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DBDriverCore.Tests
{
	/// <summary>
	/// Minimal test-only driver with three DB types (0: int, 1: varchar, 2: decimal), as needed to create and deserialize type definitions.
	/// </summary>
	internal class TestDriver : DBDriverBase
	{
		/// <summary>
		/// A fixed driver ID, so serialized type definitions that name this driver resolve to it
		/// again.
		/// </summary>
		internal const string ID = "00000000-0000-0000-0000-0000000000AA";
		/// <summary>
		/// These indexes are the slots filled in FillDbTypeConvertArrays and used in
		/// DBTypeIsNumeric.
		/// </summary>
		internal const int Int = 0, VarChar = 1, Decimal = 2;

		public TestDriver() : base(3, "Test DBDriver", "Test", "1.0", string.Empty, ID, string.Empty)
		{
			// Called here so a new TestDriver is usable right after construction, with no further
			// setup call.
			this.InitDataStructures();
		}

		protected override void FillRdbmsFunctionalityAspects()
		{
		}

		protected override void FillDbTypeConvertArrays()
		{
			this.DBTypesAsString[Int] = "int";
			this.DBTypesAsString[VarChar] = "varchar";
			this.DBTypesAsString[Decimal] = "decimal";
			this.DBTypesAsNETType[Int] = typeof(int);
			this.DBTypesAsNETType[VarChar] = typeof(string);
			this.DBTypesAsNETType[Decimal] = typeof(decimal);
		}

		/// <summary>
		/// Decimal gets no entry here, so it maps DB-to-.NET only, through slot 2 above, and not
		/// back.
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(int), Int));
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), VarChar));
		}

		protected override void FillDBTypeSortOrderList()
		{
		}

		public override string GetDbTypeAsEnumStringValue(int dbType) => this.ConvertDBTypeToString(dbType);
		/// <summary>
		/// True for every value other than VarChar: int and decimal count as numeric, and so does
		/// any out-of-range number.
		/// </summary>
		public override bool DBTypeIsNumeric(int dbType) => dbType != VarChar;
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse) => string.Empty;
		/// <summary>
		/// Catalog reading and connection screens throw, so tests that need them must use a real
		/// driver.
		/// </summary>
		public override DBCatalogRetriever CreateCatalogRetriever() => throw new NotSupportedException();
		public override ConnectionDataBase CreateConnectionDataCollector() => throw new NotSupportedException();
		public override string GetTargetDescription() => this.DBDriverType;
		public override List<DBSequence> GetAllSystemSequences() => new List<DBSequence>();
	}
}
