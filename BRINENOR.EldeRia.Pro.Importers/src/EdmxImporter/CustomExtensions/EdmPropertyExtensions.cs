/*
 * Reads Entity Framework metadata for a property: default value and store-generated pattern from
 * its type facets, nullability, primary-key membership on its declaring entity type, and
 * foreign-key use through store-space referential constraints.
 */
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Data.Entity.Core.Objects;

namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter.CustomExtensions
{
	public static class EdmPropertyExtensions
	{
		public static string DefaultValueFromFacet(this EdmProperty property)
		{
			// Null-valued facets are skipped, so a DefaultValue facet holding null returns an
			// empty string, just like a missing facet.
			var facet = property.TypeUsage.Facets.FirstOrDefault(f => f.Name == "DefaultValue" && f.Value != null);
			if(facet == null)
			{
				return string.Empty;
			}

			return facet.Value.ToString();
		}

		public static bool IsComputed(this EdmProperty storeProperty)
		{
			var facet = storeProperty.TypeUsage.Facets.FirstOrDefault(f => f.Name == "StoreGeneratedPattern" && f.Value != null);
			if(facet == null)
			{
				return false;
			}

			// Case-insensitive, so "Computed" matches; identity columns return false here.
			return facet.Value.ToString().ToLower() == "computed";
		}

		public static bool IsForeignKey(this EdmProperty storeProperty, ObjectContext context)
		{
			// True when any store-space association's referential constraint lists this property
			// on its dependent (ToProperties) side.
			return context.MetadataWorkspace.GetItems<AssociationType>(DataSpace.SSpace).SelectMany(a => a.ReferentialConstraints, (a, c) => new { a, c }).Where(a => a.c.ToProperties.Contains(storeProperty)).Select(a => a.c).Any();
		}

		public static bool IsIdentity(this EdmProperty storeProperty)
		{
			var facet = storeProperty.TypeUsage.Facets.FirstOrDefault(f => f.Name == "StoreGeneratedPattern" && f.Value != null);
			if(facet == null)
			{
				return false;
			}

			return facet.Value.ToString().ToLower() == "identity";
		}
		public static bool IsNullable(this EdmProperty storeProperty)
		{
			return storeProperty.Nullable;
		}

		public static bool IsPrimaryKey(this EdmProperty storeProperty)
		{
			// Keys match by name ignoring case, not by reference.
			return ((EntityType)storeProperty.DeclaringType).KeyMembers.Any(k => k.Name.ToLower() == storeProperty.Name.ToLower());
		}
	}
}
