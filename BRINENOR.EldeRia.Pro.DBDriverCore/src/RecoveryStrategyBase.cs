using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class for specific recovery strategies. Use as a wrapper around specific actions by passing those actions as a delegate
	/// to the Execute() function. Throws <see cref="TransientErrorRecoveryException"/> if the action doesn't get successfully executed
	/// within a maximum number of retries.
	/// </summary>
	public abstract class RecoveryStrategyBase
	{
		#region Class Member Declarations
		/// <summary>
		/// The default maximum number of retries
		/// </summary>
		private static readonly int _defaultMaximumNumberOfRetries = 5;
		private int _maximumNumberOfRetries;
		private RecoveryDelay _delayCalculator;
		private List<Exception> _collectedExceptions;
		private bool _executionInProgress;
		#endregion

		/// <summary>
		/// Ctor
		/// </summary>
		protected RecoveryStrategyBase() : this(_defaultMaximumNumberOfRetries, new RecoveryDelay())
		{
		}


		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="maximumNumberOfRetries">The maximum number of retries.</param>
		/// <param name="delayCalculator">The delay calculator.</param>
		/// <exception cref="ArgumentNullException">If delayCalculator is null</exception>
		protected RecoveryStrategyBase(int maximumNumberOfRetries, RecoveryDelay delayCalculator)
		{
			if(delayCalculator == null)
			{
				throw new ArgumentNullException("delayCalculator");
			}
			// A negative count falls back to the default of 5; zero is kept and allows one attempt
			// with no retry.
			_maximumNumberOfRetries = maximumNumberOfRetries < 0 ? _defaultMaximumNumberOfRetries : maximumNumberOfRetries;
			_delayCalculator = delayCalculator;
			_collectedExceptions = new List<Exception>();
		}

		#region Class Property Declarations
		/// <summary>
		/// Get the collected exceptions caught during processing
		/// </summary>
		public List<Exception> CollectedExceptions
		{
			get
			{
				// Return a copy, to make sure the client executing the exception can't modify our internal list.
				return this._collectedExceptions.ToList();
			}
		}
		#endregion

		/// <summary>
		/// Execute the passed in action with the specified strategy and retry logic.
		/// </summary>
		/// <param name="toExecute">to execute.</param>
		public void Execute(Action toExecute)
		{
			this.Execute(() => { toExecute(); return (object)null; });
		}


		/// <summary>
		/// Executes the passed in function delegate with the specified strategy and retry logic.
		/// </summary>
		/// <typeparam name="TResult">The type of the return value.</typeparam>
		/// <param name="toExecute">The func to execute.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">If func toExecute is null</exception>
		/// <exception cref="TransientErrorRecoveryException">If maximum number of retries has been reached</exception>
		public TResult Execute<TResult>(Func<TResult> toExecute)
		{
			if(toExecute == null)
			{
				throw new ArgumentNullException("toExecute");
			}
			// A nested Execute on the same instance runs the delegate once with no retries, so
			// only the outermost call retries. The flag is not thread-safe, so one instance must
			// not run on two threads at once.
			if(_executionInProgress)
			{
				// Only initialize once, if 
				// Execute is called inside another Execute.
				return toExecute();
			}
			// The collected exceptions are cleared at the start of each top-level run, so they
			// hold only the latest run's failures.
			Reset();
			var currentRetryAttempt = 0;
			var resultToReturn = default(TResult);
			try
			{
				_executionInProgress = true;
				while(true)
				{
					var delay = TimeSpan.Zero;
					try
					{
						currentRetryAttempt++;
						resultToReturn = toExecute();
						break;
					}
					catch(Exception e)
					{
						// Every failure is collected before classifying, including the final
						// non-transient one.
						_collectedExceptions.Add(e);
						// The base class treats nothing as transient, so without an override every
						// exception is rethrown on its first occurrence.
						if(!IsTransientException(e))
						{
							// rethrow exception
							throw;
						}
						// is transient, check if we have more retries within what
						// has been given as maximum retries
						if(currentRetryAttempt > _maximumNumberOfRetries)
						{
							throw new TransientErrorRecoveryException(string.Format("Transient Error Recovery failed: Maximum number of retries of {0} exceeded.", _maximumNumberOfRetries));
						}
						// get the delay from the strategy
						delay = _delayCalculator.GetNextDelayPeriod(currentRetryAttempt);
						if(delay.TotalMilliseconds < 0.0d)
						{
							// Negative delay isn't supported, as a negative delay would 
							// create an endless loop when not breaking out of the loop.
							throw new InvalidOperationException(string.Format("Negative delay calculated by strategy: {0} at attempt {1}", delay.ToString(), currentRetryAttempt));
						}
					}
					// The sleep runs outside the catch, so the loop retries after a transient
					// failure; a zero delay retries at once.
					if(delay.TotalMilliseconds > 0.0d)
					{
						// delay for a while before we retry
						Thread.Sleep(delay);
					}
				}
			}
			finally
			{
				// Reset in finally, so a thrown exception doesn't leave later calls treated as
				// nested.
				_executionInProgress = false;
			}
			return resultToReturn;
		}


		/// <summary>
		/// Determines whether the given exception is a transient exception.
		/// </summary>
		/// <param name="toCheck">The exception to check.</param>
		/// <returns></returns>
		protected virtual bool IsTransientException(Exception toCheck)
		{
			return false;
		}


		/// <summary>
		/// Resets this instance when execution is completed.
		/// </summary>
		private void Reset()
		{
			_collectedExceptions.Clear();
		}
	}
}
