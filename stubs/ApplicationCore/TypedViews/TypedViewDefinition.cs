// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews
{
	/// <summary>
	/// A typed view: a read-only list of rows, mapped onto a table, view or stored procedure resultset.
	/// </summary>
	public partial class TypedViewDefinition : GroupableModelElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="groupName">The group the element is placed in; empty for none.</param>
		public TypedViewDefinition(string name, string groupName) : base(name, groupName)
		{
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "typed view".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "typed view"; }
		}

		/// <summary>
		/// Gets TypedViews.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.TypedViews; }
		}
		#endregion
	}
}
