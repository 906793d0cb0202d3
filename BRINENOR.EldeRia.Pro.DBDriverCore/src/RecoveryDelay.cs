using System;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Calculates a delay from a given recovery strategy
	/// </summary>
	public class RecoveryDelay
	{
		#region Class Member Declarations
		/// <summary>
		/// Defaults: exponential with base 2 and a 30-second cap, giving 2, 4, 8, 16 and then 30
		/// seconds for attempts 1 to 5.
		/// </summary>
		private static readonly int _defaultDelayParameter = 2;
		private static readonly RecoveryStrategyDelayType _defaultRecoveryStrategyDelayType = RecoveryStrategyDelayType.Exponential;
		private static readonly TimeSpan _defaultMaximumDelay = TimeSpan.FromSeconds(30);
		private int _delayParameter;
		private RecoveryStrategyDelayType _delayType;
		private Random _random;
		private TimeSpan _maximumDelay;
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Custom delay calculator function
		/// </summary>
		public Func<int, int, TimeSpan> CustomDelayCalculatorFunc { get; set; }
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public RecoveryDelay() : this(_defaultMaximumDelay, _defaultDelayParameter, _defaultRecoveryStrategyDelayType)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="maximumDelay">The maximum delay.</param>
		/// <param name="delayParameter">The delay parameter.</param>
		/// <param name="delayType">Type of the delay.</param>
		/// <exception cref="ArgumentOutOfRangeException">If delayParameter is less than equal to 0</exception>
		public RecoveryDelay(TimeSpan maximumDelay, int delayParameter, RecoveryStrategyDelayType delayType)
		{
			if(delayParameter <= 0)
			{
				throw new ArgumentOutOfRangeException("delayParameter", "delayParameter has to be a value bigger than 0.");
			}
			_delayParameter = delayParameter;
			_delayType = delayType;
			// Seeded from the low 32 bits of the clock ticks; the cast may make the seed negative.
			_random = new Random((int)(DateTime.Now.Ticks & 0xFFFFFFFFL));
			_maximumDelay = maximumDelay;
		}


		/// <summary>
		/// Calculates the next delay period based on the initially given parameters
		/// </summary>
		/// <param name="attemptNumber">The attempt number.</param>
		/// <returns></returns>
		public TimeSpan GetNextDelayPeriod(int attemptNumber)
		{
			var calculatedDelay = TimeSpan.Zero;
			switch(_delayType)
			{
				case RecoveryStrategyDelayType.Custom:
					calculatedDelay = CalculateCustomDelay(attemptNumber);
					break;
				case RecoveryStrategyDelayType.Exponential:
					calculatedDelay = CalculateExponentialDelay(attemptNumber);
					break;
				case RecoveryStrategyDelayType.Linear:
					calculatedDelay = CalculateLinearDelay();
					break;
				case RecoveryStrategyDelayType.Random:
					calculatedDelay = CalculateRandomDelay();
					break;
			}
			// make sure we return the smallest delay of our here calculated one and what's been specified as limit.
			return TimeSpan.FromMilliseconds(Math.Min(calculatedDelay.TotalMilliseconds, this._maximumDelay.TotalMilliseconds));
		}


		/// <summary>
		/// Calculates the random delay.
		/// </summary>
		/// <returns></returns>
		private TimeSpan CalculateRandomDelay()
		{
			// The upper bound of Random.Next is exclusive, so this yields 1 to delayParameter-1
			// seconds; with delayParameter 1 it is always 1 second.
			return TimeSpan.FromSeconds(_random.Next(1, _delayParameter));
		}


		/// <summary>
		/// Calculates the linear delay.
		/// </summary>
		/// <returns></returns>
		private TimeSpan CalculateLinearDelay()
		{
			// repeat same delay, as specified by the delay parameter
			return TimeSpan.FromSeconds(_delayParameter);
		}


		/// <summary>
		/// Calculates the exponential delay.
		/// </summary>
		/// <param name="attemptNumber">The attempt number.</param>
		/// <returns></returns>
		private TimeSpan CalculateExponentialDelay(int attemptNumber)
		{
			// The result is capped at the seconds TimeSpan can hold, so FromSeconds doesn't
			// overflow on large attempt numbers.
			var maxValue = Math.Round(TimeSpan.FromTicks(Int64.MaxValue).TotalSeconds, 0);
			var delayCalculated = Math.Pow(_delayParameter, attemptNumber);
			var returnValue = delayCalculated;
			// NaN never equals itself, so the NaN test is always false, but Math.Pow on positive
			// ints doesn't give NaN; infinity is caught and clamped.
			if(delayCalculated.Equals(Double.NaN) || delayCalculated.Equals(Double.MaxValue) || delayCalculated.Equals(Double.PositiveInfinity))
			{
				returnValue = maxValue;
			}
			else
			{
				returnValue = Math.Min(maxValue, delayCalculated);
			}
			return TimeSpan.FromSeconds(returnValue);
		}


		/// <summary>
		/// Calculates the custom delay.
		/// </summary>
		/// <param name="attemptNumber">The attempt number.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">If the custom delay calculator func is null.</exception>
		private TimeSpan CalculateCustomDelay(int attemptNumber)
		{
			if(this.CustomDelayCalculatorFunc == null)
			{
				throw new ArgumentNullException("CustomDelayCalculatorFunc", "CustomDelayCalculatorFunc hasn't been set to a valid func. Can't calculate next delay value.");
			}
			// Receives the attempt number and delay parameter; the result is still capped by the
			// maximum delay.
			return this.CustomDelayCalculatorFunc(attemptNumber, _delayParameter);
		}
	}
}
