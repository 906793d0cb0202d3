using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A resultset returned by a stored procedure or a table valued function. It's a mapping target like a view: its columns are
	/// <see cref="DBViewField"/> instances in <see cref="DBView.Fields"/>. Through DBView it is a DBSchemaElement and an IProjectElementMapTargetElement.
	/// </summary>
	public class DBStoredProcedureResultset : DBView
	{
		#region Class Member Declarations
		private readonly DBStoredProcedure _owningStoredProcedure;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DBStoredProcedureResultset"/> class.
		/// </summary>
		/// <param name="owningStoredProcedure">The stored procedure (or table valued function) returning this resultset.</param>
		/// <param name="name">The name of the resultset.</param>
		public DBStoredProcedureResultset(DBStoredProcedure owningStoredProcedure, string name)
			: base(owningStoredProcedure == null ? null : owningStoredProcedure.ContainingSchema, name)
		{
			ArgumentVerifier.CantBeNull(owningStoredProcedure, "owningStoredProcedure");
			this._owningStoredProcedure = owningStoredProcedure;
		}


		#region Class Method Declarations
		/// <summary>
		/// Returns the Xml element name used for a resultset.
		/// </summary>
		/// <returns>"Resultset"</returns>
		protected override string GetXmlElementName()
		{
			return "Resultset";
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of this element: a stored procedure resultset.
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.StoredProcedureResultset; }
		}


		/// <summary>
		/// Gets the stored procedure (or table valued function) returning this resultset.
		/// </summary>
		public DBStoredProcedure OwningStoredProcedure
		{
			get { return this._owningStoredProcedure; }
		}


		/// <summary>
		/// Gets the index of this resultset in the list of resultsets of the owning stored procedure, or -1 if it isn't in that list.
		/// </summary>
		public int IndexInListOfResultsets
		{
			get { return this._owningStoredProcedure.Resultsets.IndexOf(this); }
		}


		/// <summary>
		/// Gets the full name: the full name of the owning stored procedure and the resultset name, separated by a '.'.
		/// </summary>
		public override string FullName
		{
			get { return this._owningStoredProcedure.FullName + "." + this.Name; }
		}


		/// <summary>
		/// Gets the full name for xml: the xml name of the owning stored procedure and the resultset name, separated by a ':'.
		/// </summary>
		public override string FullNameForXml
		{
			get { return this._owningStoredProcedure.FullNameForXml + ":" + this.Name; }
		}


		/// <summary>
		/// Gets the mapping target type: the resultset of a table valued function or of a stored procedure.
		/// </summary>
		protected override ProjectElementMapTargetElementType GetElementType
		{
			get
			{
				return (this._owningStoredProcedure is DBTableValuedFunction) ? ProjectElementMapTargetElementType.TableValuedFunctionResultset
																			  : ProjectElementMapTargetElementType.StoredProcedureResultset;
			}
		}
		#endregion
	}
}
