namespace BRINENOR.EldeRia.Pro.VSNetIntegrationSupport
{
	/// <summary>
	/// Interface which will implements the GUI a Visual Studio.NET form has to have when it acts as VSNET integration designer.
	/// </summary>
	public interface IDesignerMainWindow : System.IDisposable
	{
		#region Class Events
		/// <summary>
		/// Event fired when an MDI child window of the main window is activated.
		/// </summary>
		event System.EventHandler MdiChildActivated;
		#endregion

		#region Class Properties
		/// <summary>
		/// Control which will be the surface to embed the various EldeRia Pro GUI elements in, for example Project designer, but also
		/// Catalogue explorer, Error pane etc.
		/// </summary>
		System.Windows.Forms.Control EmbeddableWindowSurface { get;}
		#endregion
	}
}
