using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.PrefetchPathAPI
{
	/// <summary>
	/// The root of the prefetch path a WithPath callback specifies for a query over TRoot.
	/// </summary>
	/// <typeparam name="TRoot">The type of the entities of the query.</typeparam>
	public interface IPathEdgeRootParser<TRoot>
	{
	}


	/// <summary>
	/// The root of the prefetch path a WithPath callback specifies for a query over TRoot: the edges from the root entities.
	/// </summary>
	/// <typeparam name="TRoot">The type of the entities of the query.</typeparam>
	public class PathEdgeRootParser<TRoot> : IPathEdgeRootParser<TRoot>
	{
		/// <summary>CTor</summary>
		/// <param name="creator">The element creator of the generated code.</param>
		public PathEdgeRootParser(IElementCreatorCore creator)
		{
			this.Creator = creator;
			this.RootEdges = new List<IPathEdge>();
		}

		/// <summary>Gets the element creator of the generated code.</summary>
		public IElementCreatorCore Creator { get; private set; }
		/// <summary>Gets the edges from the root entities.</summary>
		public List<IPathEdge> RootEdges { get; private set; }
	}
}
