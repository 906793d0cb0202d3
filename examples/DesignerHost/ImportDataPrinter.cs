/*
 * Prints an importer's ImportableData as indented text to one writer, in a fixed order: entities
 * with their unique constraints, value types, typed views, SP calls, TVF calls, typed lists,
 * relationships, inheritance edges, type shortcuts, then per driver the database meta-data and
 * after that the mappings. Print walks each collection and hands elements to PrintElement,
 * relationships to PrintRelationship and meta-data to PrintDBData, and these share nothing but the
 * writer. Indentation shows nesting: two spaces for a top-level item, four for its fields,
 * constraints or mappings, six for field mappings and database fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;

namespace DesignerHost
{
	/// <summary>
	/// Prints the data an importer's second level returns: the elements with their fields and types, the relationships, the
	/// inheritance edges, the type shortcuts and per database the meta-data and the mappings.
	/// </summary>
	public class ImportDataPrinter
	{
		#region Class Member Declarations
		/// <summary>
		/// Every line goes straight to this writer as it is produced; the class never flushes or
		/// closes it, so an exception part way leaves the lines already written.
		/// </summary>
		private readonly TextWriter _output;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print to.</param>
		public ImportDataPrinter(TextWriter output)
		{
			this._output = output;
		}


		/// <summary>
		/// Prints the import data specified.
		/// </summary>
		/// <param name="data">The import data.</param>
		public void Print(ImportableData data)
		{
			this._output.WriteLine("Imported:");
			foreach(var entity in data.Entities)
			{
				// Empty for InheritanceHierarchyType.None; otherwise the hierarchy type with the
				// optional discriminator field and value, e.g. hierarchy type H, discriminator
				// field Kind and value 2 give " [H, discriminator Kind = 2]".
				var inheritance = (entity.InheritanceType == InheritanceHierarchyType.None) ? string.Empty :
					string.Format(" [{0}{1}{2}]", entity.InheritanceType, entity.DiscriminatorField == null ? string.Empty : ", discriminator " + entity.DiscriminatorField.Name,
								  entity.DiscriminatorValue == null ? string.Empty : " = " + entity.DiscriminatorValue);
				// The abstract marker and the inheritance part travel together as the suffix, so
				// PrintElement writes them after the group, name and any "(came along)".
				this.PrintElement("Entity", entity, (entity.IsAbstract ? " (abstract)" : string.Empty) + inheritance);
				foreach(var uc in entity.UniqueConstraints)
				{
					// A unique constraint is enumerated as its fields, whose names are joined in
					// the constraint's own order.
					this._output.WriteLine("    unique constraint {0} ({1})", uc.Name, string.Join(", ", uc.Select(f => f.Name)));
				}
			}
			foreach(var valueType in data.ValueTypes)
			{
				this.PrintElement("Value type", valueType, string.Empty);
			}
			foreach(var typedView in data.TypedViews)
			{
				this.PrintElement("Typed view", typedView, string.Empty);
			}
			foreach(var spCall in data.StoredProcedureCalls)
			{
				this.PrintElement("SP call", spCall, string.Empty);
			}
			foreach(var tvfCall in data.TvfCalls)
			{
				// The name of the TVF call's return element is appended only when it has one.
				this.PrintElement("TVF call", tvfCall, tvfCall.ReturnElement == null ? string.Empty : " returns " + tvfCall.ReturnElement.Name);
			}
			foreach(var typedList in data.TypedLists)
			{
				// A typed list takes one line; each field prints as its alias with the entity
				// alias and referred field name, e.g. alias Total over alias o's field Amount
				// gives "Total (o.Amount)".
				this._output.WriteLine("  Typed list {0}{1}: {2}", string.IsNullOrEmpty(typedList.Group) ? string.Empty : typedList.Group + ".", typedList.Name,
									   string.Join(", ", typedList.Fields.Select(f => string.Format("{0} ({1}.{2})", f.FieldAlias, f.SourceEntityAlias.Alias, f.RepresentedField.ReferredField.Name))));
			}
			foreach(var relationship in data.Relationships)
			{
				this.PrintRelationship(relationship);
			}
			foreach(var edge in data.InheritanceEdges)
			{
				this._output.WriteLine("  Inheritance {0} -> {1}", edge.SubType.Name, edge.SuperType.Name);
			}
			// Only the dictionary's values are printed, in the dictionary's enumeration order.
			foreach(var shortcut in data.TypeShortcuts.Values)
			{
				this._output.WriteLine("  Type shortcut {0} = {1}", shortcut.Shortcut, shortcut.SystemType.FullName);
			}
			// All drivers' meta-data blocks are printed before any driver's mappings.
			foreach(var dbData in data.DBData)
			{
				this.PrintDBData(dbData);
			}
			foreach(var mappingData in data.MappingData)
			{
				this._output.WriteLine("  Mappings for driver {0}:", mappingData.DriverID);
				foreach(var mapping in mappingData.Mappings)
				{
					// The mapped target's name gets its schema prefix from this class's
					// GetFullName.
					this._output.WriteLine("    {0} -> {1}", mapping.MappedElementBase.Name, GetFullName(mapping.MappedTarget));
					foreach(var fieldMapping in mapping.FieldMappings)
					{
						// The field's path is followed by its referred field, dot-joined, e.g.
						// path field Address with referred field Street gives "Address.Street"; a
						// field with no target prints "(unmapped)".
						this._output.WriteLine("      {0} -> {1}", string.Join(".", fieldMapping.MappedField.Path.Concat(new[] { fieldMapping.MappedField.ReferredField }).Select(f => f.Name)),
											   fieldMapping.MappedTarget == null ? "(unmapped)" : fieldMapping.MappedTarget.FieldName);
					}
				}
			}
		}


		/// <summary>
		/// Prints an element with its fields.
		/// </summary>
		private void PrintElement(string kind, ImportableGroupableModelElement element, string suffix)
		{
			// "(came along)" marks an element whose IsIncludedDirectly is false.
			this._output.WriteLine("  {0} {1}{2}{3}{4}", kind, string.IsNullOrEmpty(element.Group) ? string.Empty : element.Group + ".", element.Name, element.IsIncludedDirectly ? string.Empty : " (came along)", suffix);
			foreach(var field in element.Fields)
			{
				// Facts are added in a fixed order and the bracket is left out when none apply.
				var facts = new List<string>();
				if(field.IsPartOfIdentifyingFields)
				{
					facts.Add("identifying");
				}
				if(field.IsOptional)
				{
					facts.Add("optional");
				}
				if(field.IsReadOnly)
				{
					facts.Add("read-only");
				}
				if(field.IsDiscriminator)
				{
					facts.Add("discriminator");
				}
				// Zero or negative length or precision adds nothing; scale is printed only
				// alongside a positive precision, e.g. an optional field Price of type T with
				// precision 10 and scale 2 prints "Price : T (optional, precision 10,2)".
				if(field.MaxLength > 0)
				{
					facts.Add("length " + field.MaxLength);
				}
				if(field.Precision > 0)
				{
					facts.Add(string.Format("precision {0},{1}", field.Precision, field.Scale));
				}
				this._output.WriteLine("    {0} : {1}{2}", field.Name, field.FieldType, facts.Count == 0 ? string.Empty : " (" + string.Join(", ", facts) + ")");
			}
		}


		/// <summary>
		/// Prints a relationship.
		/// </summary>
		private void PrintRelationship(ImportableRelationship relationship)
		{
			// An indirect relationship prints as m:n, naming the start entity of its first
			// relationship as the entity it goes over, and returns so the cast below sees only the
			// others.
			var indirect = relationship as ImportableIndirectRelationship;
			if(indirect != null)
			{
				this._output.WriteLine("  Relationship {0}.{1} m:n {2}.{3} over {4}", relationship.StartEntity.Name, relationship.StartNavigator, relationship.EndEntity.Name,
									   relationship.EndNavigator, indirect.FirstRelationship.StartEntity.Name);
				return;
			}
			// Any relationship that is neither indirect nor normal makes this cast throw.
			var normal = (ImportableNormalRelationship)relationship;
			// Field pairs print as "a = b" with "?" for a missing side; model only and a non-zero
			// delete rule are added only when set.
			this._output.WriteLine("  Relationship {0}.{1} {2} {3}.{4} ({5}{6}{7})", relationship.StartEntity.Name, relationship.StartNavigator, relationship.RelationshipType,
								   relationship.EndEntity.Name, relationship.EndNavigator,
								   string.Join(", ", normal.FieldRelationships.Select(p => string.Format("{0} = {1}", p.Value1 == null ? "?" : p.Value1.Name, p.Value2 == null ? "?" : p.Value2.Name))),
								   normal.ModelOnly ? ", model only" : string.Empty, normal.DeleteRuleAction == 0 ? string.Empty : ", on delete " + normal.DeleteRuleAction);
		}


		/// <summary>
		/// Prints the meta-data of a database.
		/// </summary>
		private void PrintDBData(ImportableDBData dbData)
		{
			this._output.WriteLine("  Meta-data for driver {0}:", dbData.DriverID);
			foreach(var target in dbData.Targets)
			{
				// The target's kind comes from its type name minus "ImportableDB", so a type
				// ImportableDBTable prints as "Table".
				this._output.WriteLine("    {0} {1}", target.GetType().Name.Replace("ImportableDB", string.Empty), GetFullName(target));
				foreach(var field in target.Fields)
				{
					var facts = new List<string>();
					if(field.IsPrimaryKey)
					{
						facts.Add("PK");
					}
					if(field.IsForeignKey)
					{
						facts.Add("FK");
					}
					if(field.IsIdentity)
					{
						facts.Add("identity");
					}
					if(field.IsComputed)
					{
						facts.Add("computed");
					}
					if(field.IsNullable)
					{
						facts.Add("nullable");
					}
					if(field.DefaultValue != null)
					{
						facts.Add("default " + field.DefaultValue);
					}
					// Length wins over precision: length 50 gives "(50)", else precision 18 and
					// scale 4 give "(18,4)", else nothing.
					var size = field.Length > 0 ? "(" + field.Length + ")" : (field.Precision > 0 ? string.Format("({0},{1})", field.Precision, field.Scale) : string.Empty);
					// Facts are space-separated here, unlike the comma list of PrintElement.
					this._output.WriteLine("      {0} {1}{2}{3}", field.FieldName, field.DbTypeAsString, size, facts.Count == 0 ? string.Empty : " " + string.Join(" ", facts));
				}
			}
			foreach(var fk in dbData.ForeignKeyConstraints)
			{
				// Each pair prints as the first field's table and name, then "<-" and the second
				// field's name; the first field's parent must be an ImportableDBTarget.
				this._output.WriteLine("    FK {0} on {1}: {2}", fk.Name, fk.AppliedToTable.Name,
									   string.Join(", ", fk.FieldPairs.Select(p => string.Format("{0}.{1} <- {2}", ((ImportableDBTarget)p.Value1.Parent).Name, p.Value1.FieldName, p.Value2.FieldName))));
			}
		}


		/// <summary>
		/// Gets the name of a database element with its schema.
		/// </summary>
		private static string GetFullName(ImportableDBTarget target)
		{
			// An empty or null schema leaves the bare name.
			return string.IsNullOrEmpty(target.Schema) ? target.Name : target.Schema + "." + target.Name;
		}
	}
}
