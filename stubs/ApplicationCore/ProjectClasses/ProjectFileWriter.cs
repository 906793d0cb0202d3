// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Writes a project file, in the format ProjectFileReader reads (see the README). Each database's catalogs are written in the
	/// meta-model's own XML.
	/// </summary>
	internal class ProjectFileWriter
	{
		#region Class Member Declarations
		private readonly Project _project;
		private readonly Dictionary<NormalRelationshipEdge, string> _relationshipIDs;
		private XmlWriter _writer;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="project">The project to write.</param>
		internal ProjectFileWriter(Project project)
		{
			this._project = project;
			this._relationshipIDs = new Dictionary<NormalRelationshipEdge, string>();
		}


		/// <summary>
		/// Writes the project into the file specified.
		/// </summary>
		internal void Write(string fileName)
		{
			var settings = new XmlWriterSettings { Indent = true, IndentChars = "\t", Encoding = new UTF8Encoding(false) };
			using(this._writer = XmlWriter.Create(fileName, settings))
			{
				var w = this._writer;
				w.WriteStartElement("Project");
				w.WriteAttributeString("Name", this._project.ProjectName ?? string.Empty);
				w.WriteAttributeString("ID", this._project.ProjectID.ToString());
				this.WriteSettings(this._project.OutputSettingValues);
				this.WriteContainer("TypeShortcuts", this._project.TypeShortcuts.Where(s => !s.IsSystemType), s =>
					{
						w.WriteStartElement("TypeShortcut");
						w.WriteAttributeString("Name", s.Shortcut);
						w.WriteAttributeString("Type", s.SystemType.Assembly == typeof(object).Assembly ? s.SystemType.FullName : s.SystemType.AssemblyQualifiedName);
						w.WriteEndElement();
					});
				this.WriteContainer("TypeConversionDefinitions", this._project.TypeConversionDefinitions, d =>
					{
						w.WriteStartElement("TypeConversionDefinition");
						w.WriteAttributeString("DotNetType", d.DotNetTypeToConvert.FullName);
						w.WriteAttributeString("Converter", d.ConverterToUseName);
						w.WriteAttributeString("CoreType", d.ConverterCoreType.FullName);
						foreach(var optional in new[] { Tuple.Create("DbType", d.DbTypeSet, d.DbType), Tuple.Create("Length", d.LengthSet, d.Length),
														 Tuple.Create("Precision", d.PrecisionSet, d.Precision), Tuple.Create("Scale", d.ScaleSet, d.Scale) })
						{
							if(optional.Item2)
							{
								w.WriteAttributeString(optional.Item1, optional.Item3.ToString(CultureInfo.InvariantCulture));
							}
						}
						w.WriteEndElement();
					});
				this.WriteContainer("ValueTypes", this._project.ValueTypes, v =>
					{
						this.WriteElementStart("ValueType", v);
						this.WriteFields(v);
						this.WriteUniqueConstraints(v);
						w.WriteEndElement();
					});
				this.WriteContainer("Entities", this._project.EntityModel.Vertices, this.WriteEntity);
				this.WriteRelationships();
				this.WriteTypedLists();
				this.WriteContainer("TypedViews", this._project.TypedViews, v =>
					{
						this.WriteElementStart("TypedView", v);
						this.WriteFields(v);
						w.WriteEndElement();
					});
				this.WriteContainer("SPCalls", this._project.SPCalls, c =>
					{
						this.WriteElementStart("SPCall", c);
						this.WriteFields(c);
						w.WriteEndElement();
					});
				this.WriteContainer("TvfCalls", this._project.TvfCalls, c =>
					{
						this.WriteElementStart("TvfCall", c);
						if(c.ReturnElement != null)
						{
							w.WriteAttributeString(c.ReturnElement is EntityDefinition ? "ReturnEntity" : "ReturnTypedView", c.ReturnElement.FullName);
						}
						this.WriteFields(c);
						w.WriteEndElement();
					});
				this.WriteContainer("Databases", this._project.MappingData.MappingDataPerDriverID, this.WriteDatabase);
				w.WriteEndElement();
			}
		}


		/// <summary>
		/// Writes an entity.
		/// </summary>
		private void WriteEntity(EntityDefinition entity)
		{
			var w = this._writer;
			w.WriteStartElement("Entity");
			w.WriteAttributeString("Name", entity.Name);
			WriteOptional("Group", entity.GroupName);
			if(entity.SuperType != null)
			{
				w.WriteAttributeString("SuperType", entity.SuperType.FullName);
			}
			if(entity.InheritanceType != InheritanceHierarchyType.None)
			{
				w.WriteAttributeString("InheritanceType", entity.InheritanceType.ToString());
			}
			if(entity.IsAbstract)
			{
				w.WriteAttributeString("IsAbstract", "true");
			}
			if(entity.DiscriminatorField != null)
			{
				w.WriteAttributeString("Discriminator", entity.DiscriminatorField.Name);
			}
			if(entity.DiscriminatorValue != null)
			{
				w.WriteAttributeString("DiscriminatorValue", Convert.ToString(entity.DiscriminatorValue, CultureInfo.InvariantCulture));
			}
			if(entity.SupportedActionCombination != ActionCombinationType.CreateReadUpdateDelete)
			{
				w.WriteAttributeString("ActionCombination", entity.SupportedActionCombination.ToString());
			}
			this.WriteSettings(entity.OutputSettingValues);
			this.WriteFields(entity);
			this.WriteUniqueConstraints(entity);
			w.WriteEndElement();
		}


		/// <summary>
		/// Writes the relationships: the normal ones with an ID each, then the m:n ones referring to them.
		/// </summary>
		private void WriteRelationships()
		{
			var w = this._writer;
			var normalRelationships = this._project.EntityModel.Edges.OfType<NormalRelationshipEdge>().ToList();
			var indirectRelationships = this._project.EntityModel.Edges.OfType<IndirectRelationshipEdge>().ToList();
			var usedIDs = new HashSet<string>();
			foreach(var relationship in normalRelationships.Concat(indirectRelationships.SelectMany(r => new[] { r.FirstRelationship, r.SecondRelationship })))
			{
				if(!this._relationshipIDs.ContainsKey(relationship))
				{
					var id = relationship.StartVertex.Name + relationship.EndVertex.Name;
					for(int i = 2; !usedIDs.Add(id); i++)
					{
						id = relationship.StartVertex.Name + relationship.EndVertex.Name + i.ToString(CultureInfo.InvariantCulture);
					}
					this._relationshipIDs.Add(relationship, id);
				}
			}
			if((normalRelationships.Count == 0) && (indirectRelationships.Count == 0))
			{
				return;
			}
			w.WriteStartElement("Relationships");
			foreach(var relationship in normalRelationships)
			{
				w.WriteStartElement("Relationship");
				w.WriteAttributeString("ID", this._relationshipIDs[relationship]);
				w.WriteAttributeString("Type", relationship.RelationshipType.ToString());
				w.WriteAttributeString("Start", relationship.StartVertex.FullName);
				w.WriteAttributeString("End", relationship.EndVertex.FullName);
				WriteOptional("StartNavigator", relationship.StartEntityNavigator);
				WriteOptional("EndNavigator", relationship.EndEntityNavigator);
				if(relationship.RelationshipType == EntityRelationshipType.OneToOne)
				{
					w.WriteAttributeString("StartIsPkSide", XmlConvert.ToString(relationship.StartEntityIsPkSide));
				}
				if(relationship.ModelOnly)
				{
					w.WriteAttributeString("ModelOnly", "true");
				}
				foreach(var pair in relationship.FieldRelationships)
				{
					w.WriteStartElement("FieldPair");
					w.WriteAttributeString("Pk", pair.PkField.Name);
					w.WriteAttributeString("Fk", pair.FkField.Name);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			foreach(var relationship in indirectRelationships)
			{
				w.WriteStartElement("IndirectRelationship");
				w.WriteAttributeString("First", this._relationshipIDs[relationship.FirstRelationship]);
				w.WriteAttributeString("Second", this._relationshipIDs[relationship.SecondRelationship]);
				WriteOptional("StartNavigator", relationship.StartEntityNavigator);
				WriteOptional("EndNavigator", relationship.EndEntityNavigator);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}


		/// <summary>
		/// Writes the typed lists.
		/// </summary>
		private void WriteTypedLists()
		{
			var w = this._writer;
			this.WriteContainer("TypedLists", this._project.TypedLists, t =>
				{
					this.WriteElementStart("TypedList", t);
					foreach(var alias in t.Vertices)
					{
						w.WriteStartElement("Alias");
						w.WriteAttributeString("Name", alias.Alias);
						w.WriteAttributeString("Entity", alias.AliassedEntity.FullName);
						w.WriteEndElement();
					}
					foreach(var edge in t.Edges)
					{
						w.WriteStartElement("Join");
						w.WriteAttributeString("Start", edge.StartVertex.Alias);
						w.WriteAttributeString("End", edge.EndVertex.Alias);
						w.WriteAttributeString("Relationship", this._relationshipIDs[edge.RepresentedRelationship]);
						w.WriteAttributeString("Hint", edge.HintForJoins.ToString());
						w.WriteEndElement();
					}
					foreach(var field in t.Fields)
					{
						w.WriteStartElement("Field");
						w.WriteAttributeString("Name", field.FieldAlias);
						w.WriteAttributeString("Alias", field.SourceEntityAlias.Alias);
						w.WriteAttributeString("Field", field.MappedFieldInstance.Name);
						w.WriteEndElement();
					}
					w.WriteEndElement();
				});
		}


		/// <summary>
		/// Writes a database: its catalogs in the meta-model's own XML, and the mappings onto them.
		/// </summary>
		private void WriteDatabase(DatabaseMappingData mappingData)
		{
			var w = this._writer;
			w.WriteStartElement("Database");
			w.WriteAttributeString("DriverID", mappingData.DriverID);
			var serializer = new XmlWriterSerializer(w);
			foreach(var catalog in mappingData.Catalogs)
			{
				catalog.SerializeToWriter(serializer);
			}
			this.WriteContainer("Mappings", mappingData.GetAllMappings(), m =>
				{
					w.WriteStartElement("Mapping");
					w.WriteAttributeString("Element", m is EntityMapping ? "Entity" : m is TypedViewMapping ? "TypedView" : m is SPCallMapping ? "SPCall" : "TvfCall");
					w.WriteAttributeString("Name", m.MappedElement.FullName);
					var target = m.MappedTarget;
					var resultset = target as DBStoredProcedureResultset;
					if(mappingData.Catalogs.Count > 1)
					{
						w.WriteAttributeString("Catalog", target.ContainingSchema.ParentCatalog.CatalogName);
					}
					w.WriteAttributeString("Schema", target.ContainingSchema.SchemaOwner);
					w.WriteAttributeString("Target", resultset == null ? target.Name : resultset.OwningStoredProcedure.Name);
					w.WriteAttributeString("TargetType", GetTargetTypeName(target.ElementType));
					if(resultset != null)
					{
						w.WriteAttributeString("Resultset", resultset.Name);
					}
					if(m.IsAutoCreated)
					{
						w.WriteAttributeString("AutoCreated", "true");
					}
					foreach(var fieldMapping in m.FieldMappings)
					{
						w.WriteStartElement("FieldMapping");
						w.WriteAttributeString("Field", fieldMapping.MappedFieldInstance.Name);
						w.WriteAttributeString("Target", fieldMapping.MappedTarget.FieldName);
						if(fieldMapping.SequenceToUse != null)
						{
							w.WriteAttributeString("Sequence", fieldMapping.SequenceToUse.Name);
						}
						if(fieldMapping.TypeConverterToUse != null)
						{
							w.WriteAttributeString("TypeConverter", fieldMapping.TypeConverterToUse.TypeFullName);
						}
						w.WriteEndElement();
					}
					w.WriteEndElement();
				});
			w.WriteEndElement();
		}


		/// <summary>
		/// Writes the start of an element with the Name and Group attributes of the model element specified, and its settings.
		/// </summary>
		private void WriteElementStart(string elementName, GroupableModelElement element)
		{
			this._writer.WriteStartElement(elementName);
			this._writer.WriteAttributeString("Name", element.Name);
			WriteOptional("Group", element.GroupName);
			this.WriteSettings(element.OutputSettingValues);
		}


		/// <summary>
		/// Writes the fields of the element specified.
		/// </summary>
		private void WriteFields(GroupableModelElement element)
		{
			var w = this._writer;
			foreach(var field in element.Fields)
			{
				w.WriteStartElement("Field");
				w.WriteAttributeString("Name", field.Name);
				w.WriteAttributeString("Type", field.TypeShortcut != null ? field.TypeShortcut.Shortcut : field.FieldType.TypeName);
				if(field.IsPartOfIdentifyingFields)
				{
					w.WriteAttributeString("Identifying", "true");
				}
				if(field.IsOptional)
				{
					w.WriteAttributeString("Optional", "true");
				}
				if(field.IsReadOnly)
				{
					w.WriteAttributeString("ReadOnly", "true");
				}
				this.WriteOptional("Length", field.MaxLength);
				this.WriteOptional("Precision", field.Precision);
				this.WriteOptional("Scale", field.Scale);
				if(field.Direction != ParameterDirection.Input)
				{
					w.WriteAttributeString("Direction", field.Direction.ToString());
				}
				WriteOptional("Description", field.Description);
				w.WriteEndElement();
			}
		}


		/// <summary>
		/// Writes the unique constraints of the element specified.
		/// </summary>
		private void WriteUniqueConstraints(EntityBaseElement element)
		{
			var w = this._writer;
			foreach(var uc in element.UniqueConstraints)
			{
				w.WriteStartElement("UniqueConstraint");
				w.WriteAttributeString("Name", uc.Name);
				foreach(var field in uc.Fields)
				{
					w.WriteStartElement("FieldRef");
					w.WriteAttributeString("Name", field.Name);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
		}


		/// <summary>
		/// Writes the settings specified.
		/// </summary>
		private void WriteSettings(OutputSettingValues settings)
		{
			foreach(var pair in settings.Values.OrderBy(p => p.Key, StringComparer.Ordinal))
			{
				this._writer.WriteStartElement("Setting");
				this._writer.WriteAttributeString("Name", pair.Key);
				this._writer.WriteAttributeString("Value", pair.Value is bool ? XmlConvert.ToString((bool)pair.Value) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
				this._writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Writes a container element with an element per item, if there are items.
		/// </summary>
		private void WriteContainer<T>(string containerName, IEnumerable<T> items, Action<T> itemWriter)
		{
			var toWrite = items.ToList();
			if(toWrite.Count == 0)
			{
				return;
			}
			this._writer.WriteStartElement(containerName);
			toWrite.ForEach(itemWriter);
			this._writer.WriteEndElement();
		}


		/// <summary>
		/// Gets the name of the kind of target specified as the file writes it: the enum member's own name, not one of its aliases.
		/// </summary>
		private static string GetTargetTypeName(ProjectElementMapTargetElementType targetType)
		{
			switch(targetType)
			{
				case ProjectElementMapTargetElementType.StoredProcedure:
					return "StoredProcedure";
				case ProjectElementMapTargetElementType.StoredProcedureResultset:
					return "StoredProcedureResultset";
				case ProjectElementMapTargetElementType.TableValuedFunction:
					return "TableValuedFunction";
				case ProjectElementMapTargetElementType.TableValuedFunctionResultset:
					return "TableValuedFunctionResultset";
				default:
					return targetType.ToString();
			}
		}


		/// <summary>
		/// Writes the attribute specified if its value isn't empty.
		/// </summary>
		private void WriteOptional(string name, string value)
		{
			if(!string.IsNullOrEmpty(value))
			{
				this._writer.WriteAttributeString(name, value);
			}
		}


		/// <summary>
		/// Writes the attribute specified if its value isn't 0.
		/// </summary>
		private void WriteOptional(string name, int value)
		{
			if(value != 0)
			{
				this._writer.WriteAttributeString(name, XmlConvert.ToString(value));
			}
		}
	}
}
