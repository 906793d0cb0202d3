// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// A message (error or warning) about the project, with the corrections it offers.
	/// </summary>
	public class CorrectableMessage
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="source">What the message comes from, e.g. the validator.</param>
		/// <param name="isError">True for an error, false for a warning.</param>
		/// <param name="messageCode">The code of the message; may be empty.</param>
		/// <param name="isCorrectable">True if the message's corrections correct the issue, false if they only help the user.</param>
		/// <param name="messageFormat">The text of the message, as a format string.</param>
		/// <param name="formatArguments">The arguments of the format string.</param>
		public CorrectableMessage(string source, bool isError, string messageCode, bool isCorrectable, string messageFormat, params object[] formatArguments)
		{
			this.Source = source ?? string.Empty;
			this.IsError = isError;
			this.MessageCode = messageCode ?? string.Empty;
			this.MessageText = (formatArguments == null) || (formatArguments.Length == 0) ? messageFormat : string.Format(messageFormat, formatArguments);
			this.Corrections = new List<MessageCorrection>();
		}


		#region AddCorrection overloads
		/// <summary>
		/// Adds a correction which runs the action specified, which doesn't change the project.
		/// </summary>
		public void AddCorrection(string description, int correctionID, Action action, CorrectionActionType actionType)
		{
			this.Corrections.Add(new MessageCorrection(description, correctionID, actionType, CorrectionExceptionImpact.None, action, null));
		}

		/// <summary>
		/// Adds a correction which runs the function specified, which changes the project and returns true if it did.
		/// </summary>
		public void AddCorrection(string description, int correctionID, Func<bool> projectChangingFunc, CorrectionActionType actionType)
		{
			this.Corrections.Add(new MessageCorrection(description, correctionID, actionType, CorrectionExceptionImpact.Majorly, null, projectChangingFunc));
		}

		/// <summary>
		/// Adds a hyperlink correction which runs the action specified, which doesn't change the project.
		/// </summary>
		public void AddCorrection(string description, int correctionID, Action action)
		{
			this.AddCorrection(description, correctionID, action, CorrectionActionType.Hyperlink);
		}

		/// <summary>
		/// Adds a hyperlink correction which runs the function specified, which changes the project and returns true if it did.
		/// </summary>
		public void AddCorrection(string description, int correctionID, Func<bool> projectChangingFunc)
		{
			this.AddCorrection(description, correctionID, projectChangingFunc, CorrectionActionType.Hyperlink);
		}

		/// <summary>
		/// Adds a correction which only describes what the user has to do.
		/// </summary>
		public void AddCorrection(string description, int correctionID, CorrectionActionType actionType)
		{
			this.Corrections.Add(new MessageCorrection(description, correctionID, actionType, CorrectionExceptionImpact.None, null, null));
		}

		/// <summary>
		/// Adds a correction which runs the action specified, which doesn't change the project; it's numbered after the corrections added.
		/// </summary>
		public void AddCorrection(string description, CorrectionActionType actionType, Action action)
		{
			this.Corrections.Add(new MessageCorrection(description, this.Corrections.Count + 1, actionType, CorrectionExceptionImpact.None, action, null));
		}

		/// <summary>
		/// Adds a hyperlink correction with the impact specified which runs the action specified; it's numbered after the corrections added.
		/// </summary>
		public void AddCorrection(string description, CorrectionExceptionImpact impact, Action action)
		{
			this.Corrections.Add(new MessageCorrection(description, this.Corrections.Count + 1, CorrectionActionType.Hyperlink, impact, action, null));
		}

		/// <summary>
		/// Adds a hyperlink correction with the impact specified which runs the function specified, which changes the project and returns
		/// true if it did; it's numbered after the corrections added.
		/// </summary>
		public void AddCorrection(string description, CorrectionExceptionImpact impact, Func<bool> projectChangingFunc)
		{
			this.Corrections.Add(new MessageCorrection(description, this.Corrections.Count + 1, CorrectionActionType.Hyperlink, impact, null, projectChangingFunc));
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets what the message comes from.
		/// </summary>
		public string Source { get; set; }

		/// <summary>
		/// Gets a value indicating whether this is an error (true) or a warning (false).
		/// </summary>
		public bool IsError { get; private set; }

		/// <summary>
		/// Gets the code of the message; may be empty.
		/// </summary>
		public string MessageCode { get; private set; }

		/// <summary>
		/// Gets the text of the message.
		/// </summary>
		public string MessageText { get; private set; }

		/// <summary>
		/// Gets the corrections offered.
		/// </summary>
		public List<MessageCorrection> Corrections { get; private set; }
		#endregion
	}
}
