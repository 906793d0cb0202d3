using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.VSNetIntegrationSupport
{
	/// <summary>
	/// Event arguments which contain the project files which were created and should be added to VSNet as project
	/// </summary>
	public class VsNetProjectsEventArgs : System.EventArgs
	{
	/// <summary>
	/// Builds the arguments for VSNetProjectsCreated from the list of created project files, which
	/// are full paths. The constructor itself accepts an empty list. Only the event comment on
	/// IIntegrationController says the event is skipped when nothing was created, so raising code
	/// must keep to that rule itself. A null list is not accepted: the List&lt;T&gt; copy
	/// constructor throws ArgumentNullException for a null collection, so the failure surfaces
	/// here, before any handler runs.
	/// </summary>
	public VsNetProjectsEventArgs(List<string> vsnetProjects)
	{
		// The list is copied instead of stored, so adding to, removing from or clearing the
		// caller's list after the event is raised does not change what handlers see. Order and
		// duplicate entries are kept exactly as passed; nothing is sorted or de-duplicated. For
		// example, passing three paths with one repeated yields a list of three entries in the
		// same order. The property setter is private, so the list reference cannot be swapped
		// after construction. Its contents are still mutable, though, and every handler of one
		// event receives this same list instance, so a handler that edits it changes what later
		// handlers see.
		this.VSNetProjectsCreated = new List<string>(vsnetProjects);
	}
	/// <summary>
	/// The list of project files (full path) created by accepting the elements wizard.
	/// </summary>
	public List<string> VSNetProjectsCreated { get; private set; }
	}


	/// <summary>
	/// Main interface which has to be implemented by the VSNet control in BRINENOR.EldeRia.Pro.VSNetIntegration which offers
	/// control over the entity model designer to the VSNet hosting environment.
	/// </summary>
	public interface IIntegrationController : System.IDisposable
	{
		#region Events

		/// <summary>
		/// Called when Project.IsChanged goes from false to true.
		/// </summary>
		event EventHandler ProjectChanged;
		/// <summary>
		/// Event raised when Undo/Redo buttons can change their state
		/// </summary>
		event EventHandler UndoRedoButtonsStateSet;
		/// <summary>
		/// Event which is raised after the VSNET wizard has accepted and files have been added into VSNET projects. If no files have been created, the event is not raised.
		/// </summary>
		event System.EventHandler<VsNetProjectsEventArgs> VSNetProjectsCreated;
		#endregion 

		#region Controller methods

		/// <summary>
		/// Loads the project with filename fileToLoad in the context of the call.
		/// </summary>
		/// <param name="fileToLoad">file to load</param>
		/// <returns>true if the load succeeded, false otherwise</returns>
		bool LoadProject(string fileToLoad);

		/// <summary>
		/// Saves the current project using the name as it currently has
		/// </summary>
		/// <returns>true if succeeded, false otherwise</returns>
		bool SaveProject();


		/// <summary>
		/// Saves the project as the file specified. PreProposedFilename is empty if the
		/// user didn't provide any name
		/// </summary>
		bool SaveProjectAs(string proposedFilename);


		/// <summary>
		/// Saves the project as a VSNet Project having the filename specified. When saving the project with this method the project isn't
		/// given a new filename nor is it set dirty. This is a method which should only be called to make a snapshot of the current state of the
		/// project to another filename used by the embedding environment.
		/// </summary>
		/// <param name="backupFilename">The backup filename.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		bool SaveProjectAsVSNetBackup(string backupFilename);


		/// <summary>
		/// Sets the new project filename. This has effect on the currently loaded project. This method doesn't rename the actual files
		/// on disk, it just changes the value which is used for save operations.
		/// </summary>
		/// <param name="newFilename">The new filename.</param>
		void SetNewProjectFilename(string newFilename);

		/// <summary>
		/// Determines if the project is dirty.
		/// </summary>
		bool IsProjectDirty();

		#endregion Controller methods

		#region Showing and embedding UC's

		/// <summary>
		/// Gets the project explorer.
		/// </summary>
		Control GetProjectExplorer();


		/// <summary>
		/// Gets the catalog explorer.
		/// </summary>
		Control GetCatalogExplorer();

		/// <summary>
		/// Gets the error pane.
		/// </summary>
		Control GetErrorPane();

		/// <summary>
		/// Gets the application output.
		/// </summary>
		Control GetApplicationOutput();

		/// <summary>
		/// Gets the command queue viewer.
		/// </summary>
		Control GetCommandQueueViewer();


		/// <summary>
		/// Gets the feature hints control. Is null if the feature isn't enabled.
		/// </summary>
		Control GetFeatureHints();

		#endregion Showing and embedding UC's

		#region Commands

		/// <summary>
		/// Calls OnLoad on the main window.
		/// </summary>
		void CallOnLoadOnMainWindow();
		/// <summary>
		/// Switches to EldeRia Pro Database Designer specific context.
		/// </summary>
		void SwitchToOurContext();
		/// <summary>
		/// Closes the main window.
		/// </summary>
		void CloseMainWindow();
		/// <summary>
		/// Performs the preferences cmd.
		/// </summary>
		void PerformPreferencesCmd();
		/// <summary>
		/// Performs the new entity cmd.
		/// </summary>
		void PerformNewEntityCmd();
		/// <summary>
		/// Performs the new value type cmd.
		/// </summary>
		void PerformNewValueTypeCmd();
		/// <summary>
		/// Performs the new normal relationship cmd.
		/// </summary>
		void PerformNewNormalRelationshipCmd();
		/// <summary>
		/// Performs the new many to many relationship cmd.
		/// </summary>
		void PerformNewManyToManyRelationshipCmd();
		/// <summary>
		/// Performs the new model view cmd.
		/// </summary>
		void PerformNewModelViewCmd();
		/// <summary>
		/// Performs the new derived model cmd.
		/// </summary>
		void PerformNewDerivedModelCmd();
		/// <summary>
		/// Performs the quick model editor cmd.
		/// </summary>
		void PerformQuickModelEditorCmd();
		/// <summary>
		/// Performs the open project clone manager cmd.
		/// </summary>
		void PerformOpenProjectCloneManagerCmd();
		/// <summary>
		/// Performs the search for elements cmd.
		/// </summary>
		void PerformSearchForElementsCmd();
		/// <summary>
		/// Performs the bulk element settings manipulator cmd.
		/// </summary>
		void PerformBulkElementSettingsManipulatorCmd();
		/// <summary>
		/// Performs the add relational model data from database cmd.
		/// </summary>
		void PerformAddRelationalModelDataFromDatabaseCmd();
		/// <summary>
		/// Performs the add relational model data storage for database cmd.
		/// </summary>
		void PerformAddRelationalModelDataStorageForDatabaseCmd();
		/// <summary>
		/// Performs the show sync tab cmd.
		/// </summary>
		void PerformShowSyncTabCmd();
		/// <summary>
		/// Performs the generate create script cmd.
		/// </summary>
		void PerformGenerateCreateScriptCmd();
		/// <summary>
		/// Performs the generate update script cmd.
		/// </summary>
		void PerformGenerateUpdateScriptCmd();
		/// <summary>
		/// Performs the validate cmd.
		/// </summary>
		void PerformValidateCmd();
		/// <summary>
		/// Performs the import data cmd.
		/// </summary>
		void PerformImportCmd();
		/// <summary>
		/// Performs the generate code cmd.
		/// </summary>
		void PerformGenerateCodeCmd();
		/// <summary>
		/// Performs the configure code generation tasks cmd.
		/// </summary>
		void PerformConfigureCodeGenerationTasksCmd();
		/// <summary>
		/// Performs the settings cmd.
		/// </summary>
		void PerformSettingsCmd();
		/// <summary>
		/// Performs the view loaded types cmd.
		/// </summary>
		void PerformViewLoadedTypesCmd();
		/// <summary>
		/// Performs the bind designer events cmd, used in generative mapping (designer is an OR-designer).
		/// </summary>
		void PerformBindDesignerEventsCmd();
		/// <summary>
		/// Performs the refresh code generation meta data cmd.
		/// </summary>
		void PerformRefreshCodeGenerationMetaDataCmd();
		/// <summary>
		/// Performs the show home tab cmd.
		/// </summary>
		void PerformShowHomeTabCmd();
		/// <summary>
		/// Performs the show template bindings viewer cmd.
		/// </summary>
		void PerformShowTemplateBindingsViewerCmd();
		/// <summary>
		/// Performs the show presets viewer cmd.
		/// </summary>
		void PerformShowPresetsViewerCmd();
		/// <summary>
		/// Performs the show SQL editor cmd.
		/// </summary>
		void PerformShowSqlEditorCmd();
		/// <summary>
		/// Performs the open designer help cmd.
		/// </summary>
		void PerformOpenDesignerHelpCmd();
		/// <summary>
		/// Performs the visit overview docs cmd.
		/// </summary>
		void PerformVisitOnlineDocumentationCmd();
		/// <summary>
		/// Performs the visit EldeRia Pro website cmd.
		/// </summary>
		void PerformVisitWebsiteCmd();
		/// <summary>
		/// Performs the visit EldeRia Pro support forums cmd.
		/// </summary>
		void PerformVisitSupportForumsCmd();
		/// <summary>
		/// Performs the show about box cmd.
		/// </summary>
		void PerformAboutCmd();
		/// <summary>
		/// Performs the redo cmd.
		/// </summary>
		void PerformRedo();
		/// <summary>
		/// Performs the undo cmd.
		/// </summary>
		void PerformUndo();
		/// <summary>
		/// Shows the general entity editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralEntityEditorCmd();
		/// <summary>
		/// Shows the general value type editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralValueTypeEditorCmd();
		/// <summary>
		/// Shows the general typed view editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralTypedViewEditorCmd();
		/// <summary>
		/// Shows the general typed list editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralTypedListEditorCmd();
		/// <summary>
		/// Shows the general stored procedure call editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralSPCallEditorCmd();
		/// <summary>
		/// Shows the general TVF table call editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralTvfCallEditorCmd();
		/// <summary>
		/// Shows the general derived element editor without ORM specific properties. To be called from VSNet codegen control on the catalog explorer.
		/// </summary>
		void ShowGeneralDerivedElementEditorCmd();
		/// <summary>Sets the theme to use for the windows of the embedded environment.</summary>
		/// <param name="themeName">Name of the theme.</param>
		void SetTheme(string themeName);

		#endregion Commands

		#region Public properties

		/// <summary>
		/// Gets a value indicating whether redo is available.
		/// </summary>
		/// <value><c>true</c> if this instance can redo; otherwise, <c>false</c>.</value>
		bool CanRedo { get;}


		/// <summary>
		/// Gets a value indicating whether undo is available.
		/// </summary>
		/// <value><c>true</c> if this instance can undo; otherwise, <c>false</c>.</value>
		bool CanUndo { get;}


		/// <summary>
		/// Gets the main window object. This interface is provided for the embedding environment to create the UI by the controller.
		/// </summary>
		IDesignerMainWindow MainWindowObject { get;}


		/// <summary>
		/// Gets the context id the integration controller runs in.
		/// </summary>
		/// <value>The context id.</value>
		System.Guid ContextId { get;}
		#endregion
	}
}
