// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;
using System.Collections.Generic;

namespace BRINENOR.Tools.Algorithmia.Commands
{
	/// <summary>
	/// Singleton which runs commands and keeps the undo queue. Commands run inside a running command become its children; commands run
	/// inside a non-undoable period are run but not recorded. The queues, the non-undoable period and RaiseEvents are kept per thread, so work on
	/// one thread never undoes or mutes the work of another.
	/// </summary>
	public sealed class CommandQueueManagerSingleton
	{
		#region Class Member Declarations
		private static readonly CommandQueueManagerSingleton _instance = new CommandQueueManagerSingleton();
		[ThreadStatic]
		private static QueueState _state;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandQueueManagerSingleton"/> class.
		/// </summary>
		private CommandQueueManagerSingleton()
		{
		}


		/// <summary>
		/// Gets the single instance of this class.
		/// </summary>
		/// <returns>the single instance</returns>
		public static CommandQueueManagerSingleton GetInstance()
		{
			return _instance;
		}


		/// <summary>
		/// Starts a period in which commands are run but not recorded for undo. Calls nest; each must be ended with EndNonUndoablePeriod.
		/// </summary>
		public void BeginNonUndoablePeriod()
		{
			GetState().NonUndoablePeriodCounter++;
		}


		/// <summary>
		/// Ends a period started with BeginNonUndoablePeriod.
		/// </summary>
		public void EndNonUndoablePeriod()
		{
			var state = GetState();
			if(state.NonUndoablePeriodCounter > 0)
			{
				state.NonUndoablePeriodCounter--;
			}
		}


		/// <summary>
		/// Runs the command specified. If a command is running, the command becomes a child of it, otherwise it is placed on the undo queue once
		/// it has run. In a non-undoable period the command is only run.
		/// </summary>
		/// <param name="toRun">The command to run.</param>
		public void EnqueueAndRunCommand(CommandBase toRun)
		{
			if(toRun == null)
			{
				throw new ArgumentNullException(nameof(toRun));
			}
			var state = GetState();
			if(state.NonUndoablePeriodCounter > 0)
			{
				toRun.Do();
				return;
			}
			if(state.RunningCommands.Count > 0)
			{
				state.RunningCommands.Peek().AddChildCommand(toRun);
				Run(toRun);
				return;
			}
			Run(toRun);
			state.UndoQueue.Push(toRun);
		}


		/// <summary>
		/// Undoes the last command on the undo queue, if any.
		/// </summary>
		public void UndoLastCommand()
		{
			var state = GetState();
			if(state.UndoQueue.Count <= 0)
			{
				return;
			}
			var toUndo = state.UndoQueue.Pop();
			// changes made by event handlers during the undo are not recorded: the undo reverts what the command recorded.
			this.BeginNonUndoablePeriod();
			try
			{
				toUndo.Undo();
			}
			finally
			{
				this.EndNonUndoablePeriod();
			}
		}


		/// <summary>
		/// Runs the command specified as the running command, so commands it runs become its children.
		/// </summary>
		/// <param name="toRun">The command to run.</param>
		private static void Run(CommandBase toRun)
		{
			var runningCommands = GetState().RunningCommands;
			runningCommands.Push(toRun);
			try
			{
				toRun.Do();
			}
			finally
			{
				runningCommands.Pop();
			}
		}


		/// <summary>
		/// Gets the queue state of the calling thread.
		/// </summary>
		/// <returns>the queue state</returns>
		private static QueueState GetState()
		{
			if(_state == null)
			{
				_state = new QueueState();
			}
			return _state;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether commandified members and lists raise their change events. Default: true.
		/// </summary>
		public bool RaiseEvents
		{
			get { return GetState().RaiseEvents; }
			set { GetState().RaiseEvents = value; }
		}
		#endregion


		/// <summary>
		/// The command queue state of one thread.
		/// </summary>
		private sealed class QueueState
		{
			#region Class Member Declarations
			internal readonly Stack<CommandBase> RunningCommands = new Stack<CommandBase>();
			internal readonly Stack<CommandBase> UndoQueue = new Stack<CommandBase>();
			internal int NonUndoablePeriodCounter;
			internal bool RaiseEvents = true;
			#endregion
		}
	}
}
