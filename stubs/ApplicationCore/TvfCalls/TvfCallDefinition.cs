// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls
{
	/// <summary>
	/// A call to a table valued function; its fields are the parameters. The rows it returns are instances of its return element.
	/// </summary>
	public class TvfCallDefinition : GroupableModelElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group the element is placed in; empty for none.</param>
		public TvfCallDefinition(string name, string groupName) : base(name, groupName)
		{
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "table valued function call".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "table valued function call"; }
		}

		/// <summary>
		/// Gets TvfCalls.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.TvfCalls; }
		}

		/// <summary>
		/// Gets or sets the element (an entity or a typed view) the rows returned are instances of; null if not set.
		/// </summary>
		public GroupableModelElement ReturnElement { get; set; }
		#endregion
	}
}
