// Stand-in of the designer's application core (not among the sources): queues background work for the generator.
using System;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Parallelization
{
	/// <summary>
	/// Queues work to run in the background.
	/// </summary>
	public static class ParallelWorkBrokerSingleton
	{
		/// <summary>
		/// Queues the work given and returns the task running it.
		/// </summary>
		/// <param name="toRun">The work to run.</param>
		public static Task QueueWorkOnBurstQueue(Action toRun)
		{
			return Task.Run(toRun);
		}
	}
}
