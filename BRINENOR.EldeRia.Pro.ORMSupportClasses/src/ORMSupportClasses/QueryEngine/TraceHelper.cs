using System.Collections.Generic;
using System.Diagnostics;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Holds the trace switches of the runtime and writes trace output through System.Diagnostics.Trace.
	/// </summary>
	public static class TraceHelper
	{
		#region Class Member Declarations
		private static readonly object _semaphore = new object();
		private static readonly Dictionary<string, TraceSwitch> _switchesPerName = new Dictionary<string, TraceSwitch>();
		private static readonly TraceSwitch _generalSwitch = RegisterSwitch(new TraceSwitch("ORMGeneral", "General tracer for the runtime"));
		private static readonly TraceSwitch _persistenceExecutionSwitch = RegisterSwitch(new TraceSwitch("ORMPersistenceExecution", "Tracer for persistence execution"));
		private static readonly TraceSwitch _stateManagementSwitch = RegisterSwitch(new TraceSwitch("ORMStateManagement", "Tracer for entity state management"));
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Traces that a cache of compiled lambdas reached its maximum size and was emptied.
		/// </summary>
		/// <param name="cacheName">Name of the cache.</param>
		/// <param name="threadId">The id of the thread which emptied it.</param>
		/// <param name="maxEntries">The maximum number of entries.</param>
		public static void TraceLambdaCacheRecycle(string cacheName, int threadId, int maxEntries)
		{
			Trace.WriteLineIf(_generalSwitch.TraceInfo, string.Format("The lambda cache '{0}' reached {1} entries and was emptied by thread {2}.", cacheName, maxEntries, threadId),
							  "TraceHelper.TraceLambdaCacheRecycle");
		}

		/// <summary>
		/// Registers the switch specified under its DisplayName, so its level can be set with <see cref="SetTraceLevel"/>. A switch registered
		/// earlier under the same name is replaced.
		/// </summary>
		/// <param name="toRegister">The switch to register.</param>
		/// <returns>the switch registered</returns>
		public static TraceSwitch RegisterSwitch(TraceSwitch toRegister)
		{
			if(toRegister != null)
			{
				lock(_semaphore)
				{
					_switchesPerName[toRegister.DisplayName] = toRegister;
				}
			}
			return toRegister;
		}


		/// <summary>
		/// Sets the level of the registered switch with the name specified. An unknown name is ignored.
		/// </summary>
		/// <param name="switchName">Name of the switch.</param>
		/// <param name="level">The level.</param>
		public static void SetTraceLevel(string switchName, TraceLevel level)
		{
			if(string.IsNullOrEmpty(switchName))
			{
				return;
			}
			TraceSwitch toSet;
			lock(_semaphore)
			{
				_switchesPerName.TryGetValue(switchName, out toSet);
			}
			if(toSet != null)
			{
				toSet.Level = level;
			}
		}


		/// <summary>
		/// Writes the message as a line if the condition is true.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <param name="message">The message.</param>
		public static void WriteLineIf(bool condition, string message)
		{
			if(condition)
			{
				Trace.WriteLine(message);
			}
		}


		/// <summary>
		/// Writes the message as a line with the category specified if the condition is true.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		public static void WriteLineIf(bool condition, string message, string category)
		{
			if(condition)
			{
				Trace.WriteLine(message, category);
			}
		}


		/// <summary>
		/// Writes the object (its ToString() result, e.g. the SQL of a query) with the category specified if the condition is true.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <param name="value">The object to write.</param>
		/// <param name="category">The category.</param>
		public static void WriteIf(bool condition, object value, string category)
		{
			if(condition)
			{
				Trace.WriteLine(value, category);
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the general switch.
		/// </summary>
		public static TraceSwitch GeneralSwitch
		{
			get { return _generalSwitch; }
		}


		/// <summary>
		/// Gets the switch for persistence execution.
		/// </summary>
		public static TraceSwitch PersistenceExecutionSwitch
		{
			get { return _persistenceExecutionSwitch; }
		}


		/// <summary>
		/// Gets the switch for entity state management.
		/// </summary>
		public static TraceSwitch StateManagementSwitch
		{
			get { return _stateManagementSwitch; }
		}
		#endregion
	}
}
