// Stand-in of the designer's application core (not among the sources): utility methods the code generator uses.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Utility methods of the application.
	/// </summary>
	public static class ApplicationUtils
	{
		/// <summary>
		/// Gets the comparer names are ordered with: ordinal, ignoring case.
		/// </summary>
		public static IComparer<string> GetNameOrderingComparer()
		{
			return StringComparer.OrdinalIgnoreCase;
		}


		/// <summary>
		/// Waits for the tasks given and rethrows the first error one of them ended with.
		/// </summary>
		/// <param name="tasks">The tasks to wait for.</param>
		public static void WaitTasksAndReportExceptions(params Task[] tasks)
		{
			try
			{
				Task.WaitAll(tasks);
			}
			catch(AggregateException ex)
			{
				throw ex.Flatten().InnerException ?? ex;
			}
		}


		/// <summary>
		/// Gets the type of a relationship as seen from its other side (1:n gives m:1 and the other way around).
		/// </summary>
		/// <param name="toInvert">The relationship type.</param>
		public static EntityRelationshipType GetOppositeRelationshipType(EntityRelationshipType toInvert)
		{
			switch(toInvert)
			{
				case EntityRelationshipType.OneToMany:
					return EntityRelationshipType.ManyToOne;
				case EntityRelationshipType.ManyToOne:
					return EntityRelationshipType.OneToMany;
				default:
					return toInvert;
			}
		}
	}
}
