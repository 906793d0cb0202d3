namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for Constraint objects
	/// </summary>
	public interface IDBConstraint
	{
		/// <summary>Access to the name of the constraint</summary>
		string ConstraintName { get; set; }

		/// <summary>The table to which this constraint applies</summary>
		IDBTable AppliesToTable { get; set; }
	}
}
