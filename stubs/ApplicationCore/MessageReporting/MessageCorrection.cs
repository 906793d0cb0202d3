// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// A correction a message offers: a description and, optionally, the action which performs it. An action which changes the project is
	/// a function which returns true when it did.
	/// </summary>
	public class MessageCorrection
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">What the correction does.</param>
		/// <param name="correctionID">The number of the correction in its message.</param>
		/// <param name="actionType">The kind of correction.</param>
		/// <param name="impact">How much the correction changes the project.</param>
		/// <param name="navigationAction">The action which doesn't change the project (e.g. navigates); may be null.</param>
		/// <param name="projectChangingFunc">The function which changes the project and returns true if it did; may be null.</param>
		public MessageCorrection(string description, int correctionID, CorrectionActionType actionType, CorrectionExceptionImpact impact, Action navigationAction,
								 Func<bool> projectChangingFunc)
		{
			this.Description = description;
			this.CorrectionID = correctionID;
			this.NavigationAction = navigationAction;
			this.ProjectChangingFunc = projectChangingFunc;
		}


		/// <summary>
		/// Performs the correction.
		/// </summary>
		/// <returns>true if the correction changed the project, false otherwise</returns>
		public bool Perform()
		{
			if(this.ProjectChangingFunc != null)
			{
				return this.ProjectChangingFunc();
			}
			this.NavigationAction?.Invoke();
			return false;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets what the correction does.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Gets the number of the correction in its message.
		/// </summary>
		public int CorrectionID { get; private set; }

		/// <summary>
		/// Gets the action which doesn't change the project, e.g. navigates to the place to correct; null if none.
		/// </summary>
		public Action NavigationAction { get; private set; }

		/// <summary>
		/// Gets the function which changes the project and returns true if it did; null if none.
		/// </summary>
		public Func<bool> ProjectChangingFunc { get; private set; }

		/// <summary>
		/// Gets a value indicating whether performing the correction changes the project.
		/// </summary>
		public bool ChangesProject
		{
			get { return this.ProjectChangingFunc != null; }
		}
		#endregion
	}
}
