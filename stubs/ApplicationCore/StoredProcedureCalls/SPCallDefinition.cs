// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls
{
	/// <summary>
	/// A call to a stored procedure; its fields are the parameters, with their direction.
	/// </summary>
	public partial class SPCallDefinition : GroupableModelElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group the element is placed in; empty for none.</param>
		public SPCallDefinition(string name, string groupName) : base(name, groupName)
		{
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "stored procedure call".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "stored procedure call"; }
		}

		/// <summary>
		/// Gets SPCalls.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.SPCalls; }
		}
		#endregion
	}
}
