// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Points at a project element.
	/// </summary>
	public class ElementSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="element">The element pointed at.</param>
		public ElementSourceLocationData(GroupableModelElement element) : base(SourceLocationDataType.Element)
		{
			this.Element = element;
		}


		/// <summary>
		/// Describes the place.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} '{1}'", this.Element.ElementTypeName, this.Element.FullName) +
				   (this.EditorHint == SourceLocationEditorHintType.None ? string.Empty : " (" + this.EditorHint + ")");
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the element pointed at.
		/// </summary>
		public GroupableModelElement Element { get; private set; }
		#endregion
	}
}
