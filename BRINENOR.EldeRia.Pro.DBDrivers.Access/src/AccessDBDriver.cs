namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Text;
    using BRINENOR.EldeRia.Pro.DBDriverCore;
    using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
    using BRINENOR.Tools.BCLExtensions.DataRelated;

    /// <summary>
    /// DBDriver for Microsoft Access
    /// </summary>
    public class AccessDBDriver : DBDriverBase
    {
        //////////////////////////////////////////////////////////////////////
        // Constants                                                       
        //////////////////////////////////////////////////////////////////////
        private const string driverType = "Access DBDriver";
        private const string driverVendor = "BelriRel bv";
        private const string driverCopyright = "(c)2002-2025 BelriRel, all rights reserved.";
        private const string driverID = "4F77DEE6-918E-4a53-8B3B-A076B00A3E0D";

        // OleDb native type value constants.
        private const int OleDbNative_Byte = 17;        // 0x00000011
        private const int OleDbNative_Currency = 6;     // 0x00000006
        private const int OleDbNative_DateTime = 7;     // 0x00000007 (not in MS doc)
        private const int OleDbNative_Decimal = 131;    // 0x00000083
        private const int OleDbNative_Double = 5;       // 0x00000005
        private const int OleDbNative_GUID = 72;        // 0x00000048
        private const int OleDbNative_Integer = 2;      // 0x00000002
        private const int OleDbNative_LongInteger = 3;  // 0x00000003
        private const int OleDbNative_OleObject = 128;  // 0x00000080
        private const int OleDbNative_Single = 4;       // 0x00000004
        private const int OleDbNative_Text = 130;       // 0x00000082
        private const int OleDbNative_YesNo = 11;       // 0x0000000b




        //////////////////////////////////////////////////////////////////////
        // Constructors                                                     
        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the AccessDBDriver class.
        /// </summary>
        public AccessDBDriver()
            : base(13, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
        {
            this.InitDataStructures();
        }


        //////////////////////////////////////////////////////////////////////
        // Protected members                                                
        //////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Produces the full name for the passed in schema element (catalog or schema if applicable) into a string ready for
        /// use in execution of commands.
        /// </summary>
        /// <param name="element">The element.</param>
        protected override string ProduceFullNameForCommandExecution(DBSchemaElement element)
        {
            // Only the element name is used, wrapped in brackets, e.g. Sales becomes [Sales].
            return string.Format("[{0}]", element.Name);
        }


        /// <summary>
        /// Fills the rdbms functionality aspects collection with supported aspects.
        /// </summary>
        protected override void FillRdbmsFunctionalityAspects()
        {
            this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SupportsScalarComplexTypes);
            this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.UsesParameterPrefix);
            this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SupportsResultsets);
            this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.ChangesInSequenceAreReflectedInNestedTransactions);
        }


        /// <summary>
        /// Fills the db type convert arrays.
        /// </summary>
        protected override void FillDbTypeConvertArrays()
        {
            // Access DbType support: Byte, Currency, Date, Decimal, Double, Guid, Integer, LongInteger, Memo, OLEObject, ReplicationID, Single, Text, YesNo

            // Provider type names per type
            this.DBTypesAsProviderType[(int)AccessDbTypes.Byte] = "UnsignedTinyInt";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Currency] = "Currency";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Date] = "Date";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Decimal] = "Numeric";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Double] = "Double";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Integer] = "SmallInt";
            this.DBTypesAsProviderType[(int)AccessDbTypes.LongInteger] = "Integer";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Memo] = "LongVarWChar";
            this.DBTypesAsProviderType[(int)AccessDbTypes.OleObject] = "LongVarBinary";
            this.DBTypesAsProviderType[(int)AccessDbTypes.ReplicationID] = "Guid";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Single] = "Single";
            this.DBTypesAsProviderType[(int)AccessDbTypes.Text] = "VarWChar";
            this.DBTypesAsProviderType[(int)AccessDbTypes.YesNo] = "Boolean";

            // NETType per type
            this.DBTypesAsNETType[(int)AccessDbTypes.Byte] = typeof(byte);
            this.DBTypesAsNETType[(int)AccessDbTypes.Currency] = typeof(decimal);
            this.DBTypesAsNETType[(int)AccessDbTypes.Date] = typeof(DateTime);
            this.DBTypesAsNETType[(int)AccessDbTypes.Decimal] = typeof(decimal);     // .NET Type depends on Precision so it is just a guess
            this.DBTypesAsNETType[(int)AccessDbTypes.Double] = typeof(double);
            this.DBTypesAsNETType[(int)AccessDbTypes.Integer] = typeof(short);
            this.DBTypesAsNETType[(int)AccessDbTypes.LongInteger] = typeof(int);
            this.DBTypesAsNETType[(int)AccessDbTypes.Memo] = typeof(string);
            this.DBTypesAsNETType[(int)AccessDbTypes.OleObject] = typeof(byte[]);
            this.DBTypesAsNETType[(int)AccessDbTypes.ReplicationID] = typeof(Guid);
            this.DBTypesAsNETType[(int)AccessDbTypes.Single] = typeof(float);
            this.DBTypesAsNETType[(int)AccessDbTypes.Text] = typeof(string);
            this.DBTypesAsNETType[(int)AccessDbTypes.YesNo] = typeof(bool);

            // DBType enum value per type
            this.DBTypesAsString[(int)AccessDbTypes.Byte] = "Byte";
            // Index i here must describe the same type as index i in the two arrays above, e.g.
            // index 7 is LongVarWChar, string and Memo. Reordering one array without the others
            // breaks that pairing.
            this.DBTypesAsString[(int)AccessDbTypes.Currency] = "Currency";
            this.DBTypesAsString[(int)AccessDbTypes.Date] = "DateTime";
            this.DBTypesAsString[(int)AccessDbTypes.Decimal] = "Decimal";
            this.DBTypesAsString[(int)AccessDbTypes.Double] = "Double";
            this.DBTypesAsString[(int)AccessDbTypes.Integer] = "Integer";
            this.DBTypesAsString[(int)AccessDbTypes.LongInteger] = "LongInteger";
            this.DBTypesAsString[(int)AccessDbTypes.Memo] = "Memo";
            this.DBTypesAsString[(int)AccessDbTypes.OleObject] = "OleObject";
            this.DBTypesAsString[(int)AccessDbTypes.ReplicationID] = "ReplicationID";
            this.DBTypesAsString[(int)AccessDbTypes.Single] = "Single";
            this.DBTypesAsString[(int)AccessDbTypes.Text] = "Text";
            this.DBTypesAsString[(int)AccessDbTypes.YesNo] = "YesNo";
        }


        /// <summary>
        /// Fills the NET to DB type conversions list.
        /// </summary>
        protected override void FillNETToDBTypeConversionsList()
        {
            // Binary data always maps to OleObject, whatever its length, with a maximum length of
            // Int32.MaxValue.
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte[]), (int)AccessDbTypes.OleObject, Int32.MaxValue));

            // Length 0 stands for an unbounded string. Together with the next rule every length
            // from 0 up is covered exactly once: 1 to 255 gives Text, while 0 or 256 and more
            // gives Memo with a maximum length of Int32.MaxValue.
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => ((l == 0) || (l > 255)), null, null, (int)AccessDbTypes.Memo, Int32.MaxValue, 0, 0));
            // 255 is the longest length mapped to Text; a length of 256 already goes to Memo
            // through the rule above.
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => ((l > 0) && (l < 256)), null, null, (int)AccessDbTypes.Text, -1, 0, 0));

            // Currency only takes precision 1 to 19 with scale 1 to 4. Such a field also satisfies
            // the Decimal rule below: precision 10 with scale 2 matches both. Scale 0, or
            // precision 20 to 28, matches only Decimal, and precision above 28 matches neither.
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(decimal), null, p => (p > 0 && (p <= 19)),
                                                                        s => (s > 0 && (s <= 4)), (int)AccessDbTypes.Currency, 0, -1, -1));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(decimal), null, p => (p > 0 && (p <= 28)), null, (int)AccessDbTypes.Decimal, 0, -1, -1));

            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(DateTime), (int)AccessDbTypes.Date));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(float), (int)AccessDbTypes.Single));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(double), (int)AccessDbTypes.Double));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(bool), (int)AccessDbTypes.YesNo));
            // Only the three integer types pass a precedence value here (int 10, short 5, byte 3);
            // every other rule in this list leaves it out.
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(int), (int)AccessDbTypes.LongInteger, precedence: 10));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(short), (int)AccessDbTypes.Integer, precedence: 5));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte), (int)AccessDbTypes.Byte, precedence: 3));
            this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(Guid), (int)AccessDbTypes.ReplicationID));    // not 'binary', unfortunately.
        }

        /// <summary>
        /// Fills the DB type sort order list.
        /// </summary>
        protected override void FillDBTypeSortOrderList()
        {
            this.SortOrderPerDBType.Add((int)AccessDbTypes.Text, 0);
            this.SortOrderPerDBType.Add((int)AccessDbTypes.Memo, 1);
            // Within the decimal group Decimal gets the lower value, 0, and Currency gets 1, the
            // same pattern as Text before Memo in the string group.
            this.SortOrderPerDBType.Add((int)AccessDbTypes.Decimal, 0);
            this.SortOrderPerDBType.Add((int)AccessDbTypes.Currency, 1);
        }


        /// <summary>
        /// Gets the decimal types to reverse engineer to decimals. Note that this is a hack: decimals actually are represented by 3 different DBTypes, Currency, Numeric
        /// and Counter. We have filtered these apart by hand, however when a user uses a currency / counter type, it is not a decimal. So we convert only the numeric type to
        /// a .NET decimal. This is a hack, but it works for now as we don't support the other two types.
        /// </summary>
        /// <returns>A list of DB types in int format for the DB types which should be reverse engineered to .NET decimal</returns>
        protected override List<int> GetDecimalTypes()
        {
            return new List<int>() { (int)AccessDbTypes.Decimal };
        }


        /// <summary>
        /// Gets the currency types to reverse engineer to decimals. Note that this is a hack: decimals actually are represented by 3 different DBTypes, Currency, Numeric
        /// and Counter. We have filtered these apart by hand, however currency / counter types are NOT decimals. We assume currency is a decimal and convert it to .NET decimal.
        /// </summary>
        /// <returns>A list of DB types in int format for the DB types which should be reverse engineered to .NET decimal</returns>
        protected override List<int> GetCurrencyTypes()
        {
            return new List<int>() { (int)AccessDbTypes.Currency };
        }


        /// <summary>
        /// Splits the SQL string into separate SQL statements.
        /// </summary>
        /// <param name="sqlToExecute">The SQL string to parse.</param>
        /// <returns>
        /// An list of SQL statements. If the input was empty, the list will be empty too.
        /// </returns>
        protected override List<string> SplitSqlString(string sqlToExecute)
        {
            // GetSqlQuerySeparator writes GO on a line of its own, which is the form this
            // line-based split looks for, so the two must stay in step.
            return base.SplitSqlStringWithLineDelimiter(sqlToExecute, "go");
        }


        /// <summary>
        /// Returns the DBType enum value name for the enum value passed in as a string.
        /// </summary>
        /// <param name="dbType">Int value of the DbType as defined in the corresponding DbType enum.</param>
        /// <returns>Name of the enum value for the DbType value passed in. Used in code generation mostly</returns>
        public override string GetDbTypeAsEnumStringValue(int dbType)
        {
            // Enum.ToString on an undefined value would yield its digits, e.g. "99", which is not
            // a member name usable in generated code. This check returns "INVALID" instead.
            if (!Enum.IsDefined(typeof(AccessDbTypes), dbType))
            {
                return "INVALID";
            }

            return ((AccessDbTypes)dbType).ToString();
        }


        /// <summary>
        /// Determines whether the specified DBType as numeric.
        /// </summary>
        /// <param name="dbType">Type of the db to evaluate.</param>
        /// <returns>
        /// true if the DBType is numeric, false otherwise
        /// </returns>
        public override bool DBTypeIsNumeric(int dbType)
        {
            // Date, Memo, Text, OleObject, ReplicationID and YesNo, as well as any undefined
            // value, fall through and give false.
            bool toReturn = false;
            switch (dbType)
            {
                case (int)AccessDbTypes.Byte:
                case (int)AccessDbTypes.Currency:
                case (int)AccessDbTypes.Decimal:
                case (int)AccessDbTypes.Double:
                case (int)AccessDbTypes.Integer:
                case (int)AccessDbTypes.LongInteger:
                case (int)AccessDbTypes.Single:
                    toReturn = true;
                    break;
            }

            return toReturn;
        }


        /// <summary>
        /// Asks the driver to create a Catalog retriever object, which can retrieve the tables / procedures / functions / types of the catalog the driver is connected to.
        /// </summary>
        /// <returns>a instance of a class deriving from DBCatalogRetriever</returns>
        public override DBCatalogRetriever CreateCatalogRetriever()
        {
            return new AccessCatalogRetriever(this);
        }


        /// <summary>
        /// Asks the driver to create a class which can collect the data-source specific connection elements and produce a connection string. The class will be placed in the connection file.
        /// </summary>
        /// <returns>a instance of a class deriving from ConnectionDataBase</returns>
        public override ConnectionDataBase CreateConnectionDataCollector()
        {
            return new AccessConnectionData(this);
        }


        /// <summary>
        /// Gets the name of all table names found in the database. 
        /// </summary>
        /// <param name="catalogName">Name of the catalog to get the tables from. Can be null or empty if the target database doesn't support catalogs.</param>
        /// <param name="schemaName">Name of the schema to get the tables from. Can be null or empty if the target database doesn't support schemas.</param>
        /// <returns>
        /// A list of DBElementNames which represent the names of the found tables.
        /// </returns>
        public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
        {
            //Below is a list of all types of values for table_type:
            // source: http://msdn.microsoft.com/en-us/library/system.data.oleDb.oledbschemaguid.tables.aspx
            // ACCESS TABLE
            // ALIAS
            // ASSIGNED
            // CONNECT TABLE
            // INDEX
            // INTERNATIONAL SORT
            // JOIN TABLE
            // LINKED TABLE
            // PASS-THROUGH
            // REFERENCE TABLE
            // REPLICATION TABLE
            // SYSTEM TABLE
            // TABLE
            return this.GetAllElementNames(new string[4] { null, null, null, "TABLE" }, "Tables", "TABLE_NAME", new List<string>());
        }


        /// <summary>
        /// Gets the name of all views in the catalog/schema. 
        /// </summary>
        /// <param name="catalogName">Name of the catalog name. Will be ignored if the target rdbms doesn't support catalogs.</param>
        /// <param name="schemaName">Name of the schema name. Will be ignored if the target rdbms doesn't support schemas.</param>
        /// <returns>List of all views in this catalog/schema</returns>
        public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
        {
            // The OLE DB Tables restrictions are catalog, schema, table name and table type, and
            // only the type is set here. So catalogName and schemaName are ignored, and views come
            // from the same collection as tables, picked by type "VIEW". The exclude list is
            // empty, so no row is dropped.
            return this.GetAllElementNames(new string[4] { null, null, null, "VIEW" }, "Tables", "TABLE_NAME", new List<string>());
        }


        /// <summary>
        /// Gets the names of all system sequences available. These are system-wide available sequences / generators etc. which can be used
        /// without having to specify namespace / schema information. An example is eg. the DateTime system sequence from Firebird. Calls initiated
        /// by the user should update the sequence names first. 
        /// </summary>
        /// <returns>List with system sequences. Every element has to have the prefix '@@'.</returns>
        public override List<DBSequence> GetAllSystemSequences()
        {
            // @@IDENTITY is the only system sequence offered, and it carries the '@@' prefix the
            // summary requires.
            return new List<DBSequence>() { new DBSequence("@@IDENTITY") };
        }


        /// <summary>
        /// Converts a OLEDB nativetype value to the right DBType value
        /// </summary>
        /// <param name="nativeType">Native type.</param>
        /// <param name="length">The length.</param>
        /// <returns>DbType equal value</returns>
        internal static int AccessOleDBToNativeDBType(int nativeType, int length)
        {
            int toReturn = OleDbNative_YesNo;
            switch (nativeType)
            {
                //OLEDB Type: OleDB name:DbType constant:DbType	value:.Net Framework type
                // Details: http://support.microsoft.com/default.aspx?scid=kb;en-us;722840
                case OleDbNative_Byte:              // OleDbType.UnsignedTinyInt	Byte	System.Byte
                    toReturn = (int)AccessDbTypes.Byte;
                    break;
                case OleDbNative_Currency:          // OleDbType.Currency	Currency	System.Double
                    toReturn = (int)AccessDbTypes.Currency;
                    break;
                case OleDbNative_DateTime:          // OleDbType.Date	DateTime	System.DateTime
                    toReturn = (int)AccessDbTypes.Date;
                    break;
                case OleDbNative_Decimal:           // OleDbType.Numeric	Decimal	System.Decimal
                    toReturn = (int)AccessDbTypes.Decimal;
                    break;
                case OleDbNative_Double:            // OleDbType.Double	Double	System.Double
                    toReturn = (int)AccessDbTypes.Double;
                    break;
                case OleDbNative_GUID:              // OleDbType.Guid	Guid	System.Guid
                    toReturn = (int)AccessDbTypes.ReplicationID;
                    break;
                case OleDbNative_Integer:           // OleDbType.SmallInt	Integer	System.Int16
                    toReturn = (int)AccessDbTypes.Integer;
                    break;
                case OleDbNative_LongInteger:       // OleDbType.Integer	Integer	System.Int32
                    toReturn = (int)AccessDbTypes.LongInteger;
                    break;
                case OleDbNative_OleObject:         // OleDbType.LongVarBinary	OleObject	System.Byte[]
                    toReturn = (int)AccessDbTypes.OleObject;
                    break;
                case OleDbNative_Single:            // OleDbType.Single	Single	System.Single
                    toReturn = (int)AccessDbTypes.Single;
                    break;
                case OleDbNative_Text:              // OleDbType.LongVarWChar	Memo	System.String
                    // A zero length is read as Memo and any other length as Text. This is the same
                    // convention the string conversions use, so a Memo column maps back to a
                    // string of length 0.
                    if(length == 0)
                    {
                        toReturn = (int)AccessDbTypes.Memo;
                    }
                    else
                    {
                        toReturn = (int)AccessDbTypes.Text;
                    }
                    break;
                case OleDbNative_YesNo:             // OleDbType.Boolean	YesNo	System.Boolean
                    toReturn = (int)AccessDbTypes.YesNo;
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Gets one line of text describing the connection, so the user can identify the connection.
        /// </summary>
        /// <returns>One line of text describing the connection, so the user can identify the connection.</returns>
        public override string GetTargetDescription()
        {
            return (string.Format("{0} (Database File: {1}. Access Version: {2}.)", this.DBDriverType, this.ConnectionElements[ConnectionElement.DatabaseOrDatabaseEquivalent],
                                                                                                           this.ServerVersion));
        }


        /// <summary>
        /// Constructs the connection string based on the connection elements passed in.
        /// </summary>
        /// <param name="connectionElementsToUse">The connection elements to use to construct the connection string.</param>
        /// <returns>A valid connection string targeting this driver</returns>
        public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
        {
            StringBuilder toReturn = new StringBuilder();

            // Assume Access 2002+ if runtime is 64-bit or .accdb-files are used, otherwise it's probably Access 97.
            if(Environment.Is64BitProcess || Path.GetExtension((connectionElementsToUse.GetValue(ConnectionElement.DatabaseOrDatabaseEquivalent) ?? string.Empty).ToLowerInvariant()) == ".accdb")
            {
                // Jet 4.0 has no 64-bit build, so a 64-bit process must use ACE even for an .mdb
                // file. The extension is lower-cased before the compare, so "Shop.ACCDB" also
                // selects ACE.
                toReturn.Append("Provider=Microsoft.ACE.OLEDB.12.0;");
            }
            else
            {
                // Reached only in a 32-bit process for a path without the .accdb extension. That
                // includes a missing path, which the null check turns into an empty string.
                toReturn.Append("Provider=Microsoft.Jet.OLEDB.4.0;");
            }
            
            // AppendKeyValuePair quotes values where connection string syntax needs it, so a path
            // or password containing ';' or '=' stays one value. Missing elements are passed as
            // empty strings, never as null.
            DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Data Source", connectionElementsToUse.GetValue(ConnectionElement.DatabaseOrDatabaseEquivalent) ?? string.Empty);
            DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "User Id", connectionElementsToUse.GetValue(ConnectionElement.Username) ?? string.Empty);
            DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
            DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Jet OLEDB:System Database", connectionElementsToUse.GetValue(ConnectionElement.Database) ?? string.Empty);
            DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Jet OLEDB:Database password", connectionElementsToUse.GetValue(ConnectionElement.UseIntegratedSecurity) ?? string.Empty);

            // Custom fragments are added only after all fixed keys have been written.
            AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);

            return toReturn.ToString();
        }

        /// <summary>
        /// Gets the invariant dotnet provider names.
        /// </summary>
        /// <returns>A list with zero or more provider names, which are directly usable with .NET's static DbProviderFactories class</returns>
        protected override List<string> GetDbProviderFactoryInvariantNames()
        {
            return new List<string>() { "System.Data.OleDb" };
        }


        /// <summary>
        /// Converts a schema element (table, view, resultset, procedure or function) to the full name to be used in a sql query.
        /// </summary>
        /// <param name="sourceElement">The source element</param>
        /// <returns>
        /// A label or field list item (in multi-line) which is used within the driver to produce a select query at the end
        /// </returns>
        protected override string ConvertSchemaElementToFullNameForSqlQuery(IProjectElementMapTargetElement sourceElement)
        {
            return WrapIdentifier(sourceElement.Name);
        }


        /// <summary>
        /// Wraps an identifier (table-name, column-name, parameter list etc.)
        /// </summary>
        /// <param name="toWrap">identifier to wrap</param>
        /// <returns>
        /// wrapped name.
        /// </returns>
        protected override string WrapIdentifier(string toWrap)
        {
            // A name that already starts with '[' and ends with ']' is returned unchanged, so
            // "[Orders]" does not become "[[Orders]]".
            if(toWrap.StartsWith("[") && toWrap.EndsWith("]"))
            {
                return toWrap;
            }

            // For example, Order Details becomes [Order Details], so names with spaces can be used
            // in the generated queries.
            return "[" + toWrap + "]";
        }


        /// <summary>
        /// Gets the SQL query separator, when they're executed using one command. Not all RDBMSes support this, however when they do,
        /// a SQL query suffix like GO is appended (used by Microsoft also for standard SQL Server usage). Will be called by GetSelectTop100QueryText
        /// to determine if it should add the suffix to the item (using SuffixSqlQueryForSingleCmdExecution ) and  to produce a string of
        /// sql queries separated by this suffix.
        /// </summary>
        /// <returns>Query separator for SQL commands, or an empty string if not supported.</returns>
        protected override string GetSqlQuerySeparator()
        {
            // Each query is followed by a line holding only GO and then a blank line, e.g.
            // "q1\r\nGO\r\n\r\nq2" on Windows. SplitSqlString splits on that GO line.
            return Environment.NewLine + "GO" + Environment.NewLine + Environment.NewLine;
        }


        /// <summary>
        /// Creates the select top 100 clause query for this rdbms.
        /// </summary>
        /// <param name="sourceElement">The source element.</param>
        /// <param name="fieldProvider">The field provider.</param>
        /// <returns>An sql select statement drawing the first 100 elements for the source element using the field clause prodive from the fieldprovider element</returns>
        protected override string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
        {
            string toReturn = CreateSelectAllQuery(sourceElement, fieldProvider);
            // A query of six characters or fewer cannot hold SELECT plus anything after it, so it
            // is returned as is. Strings shorter than six characters would make Substring(6)
            // throw.
            if(toReturn.Length < 7)
            {
                return toReturn;
            }
            // The first six characters, the SELECT keyword, are replaced, and the rest keeps its
            // leading space. So "SELECT [Id] FROM [Orders]" becomes "SELECT TOP 100 [Id] FROM
            // [Orders]". This relies on the query from CreateSelectAllQuery starting with SELECT.
            return "SELECT TOP 100" + toReturn.Substring(6);
        }


        /// <summary>
        /// Suffixes the SQL query for single CMD execution. Most RDBMSes won't use a suffix, however it's possible that some RDBMS
        /// use a suffix when queries are entered between a separator, but still have be suffixed with the same suffix. 
        /// </summary>
        /// <param name="toSuffix">The query to suffix.</param>
        /// <returns>string with the query entered as well as the suffix, if one should be appended (like GO for Firebird), or just
        /// returns the query, if the RDBMS doesn't use a suffix.</returns>
        protected override string SuffixSqlQueryForSingleCmdExecution(string toSuffix)
        {
            return toSuffix;
        }


        //////////////////////////////////////////////////////////////////////
        // Private methods                                                  
        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets all element names using the restriction value array passed in. The returned names are names of the elements with the collection
        /// name as specified by the restriction array.
        /// </summary>
        /// <param name="restrictions">The restrictions array to use for schema retrieval.</param>
        /// <param name="schemaCollectionName">Name of the schema collection.</param>
        /// <param name="nameFieldName">Name of the field with the name in it of the collection row</param>
        /// <param name="namesToExclude">The names to exclude, if field contains these names, the row is skipped.</param>
        /// <returns>
        /// list with element names with the element type as specified by the restriction array
        /// </returns>
        private List<DBElementName> GetAllElementNames(string[] restrictions, string schemaCollectionName, string nameFieldName, ICollection<string> namesToExclude)
        {
            var databaseConnection = this.CreateConnection();
            try
            {
                databaseConnection.Open();
                // The rows come back as an in-memory DataTable, so the LINQ projection below works
                // on data already read.
                DataTable schema = databaseConnection.GetSchema(schemaCollectionName, restrictions);
                return schema.AsEnumerable()
                             .Select(elementRow => new
                                    {
                                        elementRow,
                                        name = elementRow.Value<string>(nameFieldName)
                                    })
                             .Where(g => !namesToExclude.Contains(g.name))
                             .Select(g => new DBElementName(g.name, g.elementRow.Value<string>("DESCRIPTION")))
                             .ToList();
            }
            finally
            {
                // Runs whether Open, GetSchema or the projection throws, so this method never
                // leaves its connection open.
                databaseConnection.SafeClose(true);
            }
        }


        /// <summary>
        /// Gets the driver classes version.
        /// </summary>
        /// <returns>Our version number.</returns>
        private static string GetDriverVersion()
        {
            // This is static because its result is passed to the base constructor before the
            // instance exists. It reads the file version of this driver's assembly, not its
            // assembly version.
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(AccessDBDriver).Assembly.Location).FileVersion;
        }
    }
}
