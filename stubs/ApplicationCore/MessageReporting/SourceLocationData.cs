// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// A place in the designer a message points at, to navigate to from the message.
	/// </summary>
	public class SourceLocationData
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="locationType">The kind of place.</param>
		public SourceLocationData(SourceLocationDataType locationType)
		{
			this.LocationType = locationType;
		}


		/// <summary>
		/// Describes the place, e.g. for a host without windows.
		/// </summary>
		public override string ToString()
		{
			return this.EditorHint == SourceLocationEditorHintType.None ? this.LocationType.ToString() : this.LocationType + " (" + this.EditorHint + ")";
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of place.
		/// </summary>
		public SourceLocationDataType LocationType { get; private set; }

		/// <summary>
		/// Gets or sets the part of the editor to open.
		/// </summary>
		public SourceLocationEditorHintType EditorHint { get; set; }
		#endregion
	}
}
