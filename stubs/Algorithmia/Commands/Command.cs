// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.Commands
{
	/// <summary>
	/// Command which runs an action, and which, when undone, restores the state of type T it read before running the action. Without an undo
	/// function, undoing it undoes only the commands run by its action.
	/// </summary>
	/// <typeparam name="T">The type of the state to restore on undo.</typeparam>
	public class Command<T> : CommandBase
	{
		#region Class Member Declarations
		private readonly Action _doAction;
		private readonly Func<T> _getUndoStateFunc;
		private readonly Action<T> _undoAction;
		private T _undoState;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="Command{T}"/> class.
		/// </summary>
		/// <param name="doAction">The action to run. Can't be null.</param>
		/// <param name="getUndoStateFunc">The func which reads the state to restore on undo, called right before doAction. Can be null.</param>
		/// <param name="undoAction">The action which restores the state read by getUndoStateFunc. Can be null.</param>
		/// <param name="description">The description of the command.</param>
		public Command(Action doAction, Func<T> getUndoStateFunc, Action<T> undoAction, string description)
			: base(description)
		{
			if(doAction == null)
			{
				throw new ArgumentNullException(nameof(doAction));
			}
			this._doAction = doAction;
			this._getUndoStateFunc = getUndoStateFunc;
			this._undoAction = undoAction;
		}


		/// <summary>
		/// Runs the action specified inside a new command, so everything the action changes through commands is undone as one step.
		/// </summary>
		/// <param name="doAction">The action to run.</param>
		public static void DoNow(Action doAction)
		{
			CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(new Command<T>(doAction, null, null, string.Empty));
		}


		/// <summary>
		/// Runs the action specified now, as a command with the description specified, undone by the undo action (if any).
		/// </summary>
		/// <param name="doAction">The action to run.</param>
		/// <param name="undoAction">The action which undoes it, or null.</param>
		/// <param name="description">The description of the command.</param>
		public static void DoNow(Action doAction, Action undoAction, string description)
		{
			CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(new Command<T>(doAction, null, undoAction == null ? (Action<T>)null : s => undoAction(), description));
		}


		/// <summary>
		/// Reads the undo state, if possible, and runs the action.
		/// </summary>
		protected override void PerformDo()
		{
			if(this._getUndoStateFunc != null)
			{
				this._undoState = this._getUndoStateFunc();
			}
			this._doAction();
		}


		/// <summary>
		/// Restores the state read before the action ran, if an undo action was given.
		/// </summary>
		protected override void PerformUndo()
		{
			if(this._undoAction != null)
			{
				this._undoAction(this._undoState);
			}
		}
	}
}
