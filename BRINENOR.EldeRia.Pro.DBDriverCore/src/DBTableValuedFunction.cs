using System;
using System.Diagnostics.CodeAnalysis;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Attributes;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Representation of a table valued function in a database. Contains information like name, parameters, resultsets produces and the schema name where it's located.<br/>
	/// Can be tagged as readonly, which means no o/r mapping is projected on it 
	/// </summary>
	public class DBTableValuedFunction : DBStoredProcedure
	{
		/// <summary>
		/// CTor. Initializes the object without CatalogName or SchemaName information. Use this ctor if the schemaName and/or catalogname 
		/// isn't known yet
		/// </summary>
		/// <param name="containingSchema">The containing schema.</param>
		public DBTableValuedFunction(DBSchema containingSchema) : base(containingSchema, string.Empty)
		{
		}

		/// <summary>
		/// CTor. Initializes the object with the given element name.
		/// </summary>
		/// <param name="containingSchema">The containing schema.</param>
		/// <param name="elementName">Name of the function.</param>
		public DBTableValuedFunction(DBSchema containingSchema, DBElementName elementName) : base(containingSchema, elementName == null ? string.Empty : elementName.Name)
		{
		}

		/// <summary>
		/// CTor. Initializes the object with the given name.
		/// </summary>
		/// <param name="containingSchema">The containing schema.</param>
		/// <param name="storedProcedureName">the name of the table valued function</param>
		public DBTableValuedFunction(DBSchema containingSchema, string storedProcedureName)
			: base(containingSchema, storedProcedureName)
		{
		}



		/// <summary>
		/// Adds the resultset given to this storedprocedure object. It doesn't set the StoredProcedureReferencedFrom reference inside the resultset. If the resultset already has been set, the resultset given is
		/// not added. TVFs can't have multiple resultsets, so resultset number 2 or higher are not added either.
		/// </summary>
		/// <param name="toAdd">resultset to add to the storedprocedure resultset collection</param>
		public override void AddResultset(DBStoredProcedureResultset toAdd)
		{
			// Only the first resultset is kept; any later one is dropped without calling the base,
			// so Resultsets never holds more than one entry.
			if(this.Resultset != null)
			{
				return;	
			}
			base.AddResultset(toAdd);
		}


		/// <summary>
		/// Validates this tablevalued object. If validation failed because there are errors, they're set in the error parameter
		/// </summary>
		/// <param name="error">Set to the error string, if validation failed because of errors, string.empty if validation didn't fail</param>
		/// <returns>true if succeeded, false otherwise</returns>
		internal bool Validate(out string error)
		{
			bool toReturn = true;
			error = string.Empty;
			// A resultset without fields counts as missing, so a function with an empty resultset
			// fails the same way as one with none.
			if(this.Resultset == null || this.Resultset.Fields.Count <= 0)
			{
				toReturn = false;
				error = string.Format("The table valued function '{0}' has been removed because it has no valid resultset.", this.FullNameWithCatalog);
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the object name to use in the xml projectfile being build. 
		/// </summary>
		/// <returns>object name to use in the xml projectfile</returns>
		protected override string ElementNameForXml()
		{
			// This string is the element name written to the xml project file, so changing it
			// changes what the project file contains.
			return "TableValuedFunction";
		}

		
		/// <summary>
		/// Gets the type of the element being mapped.
		/// </summary>
		/// <returns>a ProjectElementMapTargetElementType instance which maps to this element.</returns>
		protected override ProjectElementMapTargetElementType GetElementType()
		{
			return ProjectElementMapTargetElementType.TableValuedFunction;
		}


        /// <summary>
        /// first and only Resultset of this table valued function
        /// </summary>
        public DBStoredProcedureResultset Resultset
        {
            get
            {
                // Null until a resultset has been added; AddResultset keeps this the only entry
                // once set.
                return this.Resultsets.FirstOrDefault();
            }
        }


		/// <summary>
		/// Gets or sets the total number of resultsets. Always returns 1 as TVF can only return 1 resultset.
		/// </summary>
		[AllowInFilter(2)]
		public override int NumberOfResultsets
		{
			get
			{
				return 1;
			}
			// The value is ignored, so this stays 1 even when no resultset has been added and
			// Resultsets is empty.
			set
			{
			}
		}


		/// <summary>
		/// Returns the type of the db element this instance is for.
		/// </summary>
		protected override internal ContainedElementType TypeOfDBElement
		{
			get
			{
				return ContainedElementType.TableValuedFunction;
			}
		}
	}
}
