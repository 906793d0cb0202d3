// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Queries over the value types of a project.
	/// </summary>
	public static class ValueTypeExtensionMethods
	{
		/// <summary>
		/// Creates the transitive closure of the dependency graph of the value types specified: an edge from each value type to
		/// every value type it uses, directly (as the type of one of its fields) or through other value types.
		/// </summary>
		/// <param name="valueTypes">The value types.</param>
		/// <returns>the transitive closure of the dependency graph</returns>
		public static DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>> GetTransitiveClosureOfDependencyGraph(this List<ValueTypeDefinition> valueTypes)
		{
			var dependencyGraph = new DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>>();
			foreach(var valueType in valueTypes)
			{
				dependencyGraph.Add(valueType);
				foreach(var usedValueType in valueType.Fields.Select(f => f.FieldType).OfType<ValueTypeDefinition>().Distinct())
				{
					dependencyGraph.Add(new DirectedEdge<ValueTypeDefinition>(valueType, usedValueType));
				}
			}
			return dependencyGraph.TransitiveClosure();
		}
	}
}
