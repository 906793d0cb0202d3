// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System.Collections.Generic;

namespace BRINENOR.Tools.Algorithmia.Commands
{
	/// <summary>
	/// Base class of an undoable command. Commands run through the CommandQueueManagerSingleton; a command run while another command is running
	/// becomes a child of that command and is undone with it.
	/// </summary>
	public abstract class CommandBase
	{
		#region Class Member Declarations
		private readonly List<CommandBase> _childCommands;
		private readonly string _description;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBase"/> class.
		/// </summary>
		/// <param name="description">The description of the command.</param>
		protected CommandBase(string description)
		{
			this._childCommands = new List<CommandBase>();
			this._description = description ?? string.Empty;
		}


		/// <summary>
		/// Performs the action of this command.
		/// </summary>
		protected abstract void PerformDo();


		/// <summary>
		/// Reverts the action of this command itself (not of its child commands).
		/// </summary>
		protected abstract void PerformUndo();


		/// <summary>
		/// Executes the command.
		/// </summary>
		internal void Do()
		{
			this.PerformDo();
		}


		/// <summary>
		/// Undoes the child commands, last one first, and then the action of this command.
		/// </summary>
		internal void Undo()
		{
			for(int i = this._childCommands.Count - 1; i >= 0; i--)
			{
				this._childCommands[i].Undo();
			}
			this.PerformUndo();
		}


		/// <summary>
		/// Adds the command specified as a child command of this command.
		/// </summary>
		/// <param name="toAdd">The command to add.</param>
		internal void AddChildCommand(CommandBase toAdd)
		{
			this._childCommands.Add(toAdd);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the description of this command.
		/// </summary>
		public string Description
		{
			get { return this._description; }
		}
		#endregion
	}
}
