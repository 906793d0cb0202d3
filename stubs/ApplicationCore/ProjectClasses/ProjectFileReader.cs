// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using ParameterDirection = System.Data.ParameterDirection;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Reads a project file, in the format ProjectFileWriter writes (see the README). Each database's catalogs are in the meta-model's own
	/// XML, read through the database's driver, which has to be loaded in the CoreStateSingleton.
	/// </summary>
	internal class ProjectFileReader
	{
		#region Class Member Declarations
		private readonly string _fileName;
		private Project _project;
		private Dictionary<string, NormalRelationshipEdge> _relationshipsByID;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fileName">The project file.</param>
		internal ProjectFileReader(string fileName)
		{
			this._fileName = fileName;
		}


		/// <summary>
		/// Reads the project.
		/// </summary>
		/// <exception cref="ProjectFileException">if the file can't be read or names something which isn't there</exception>
		internal Project Read()
		{
			XDocument document;
			try
			{
				document = XDocument.Load(this._fileName, LoadOptions.SetLineInfo);
			}
			catch(Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
			{
				throw new ProjectFileException(string.Format("The project file '{0}' can't be read: {1}", this._fileName, ex.Message), ex);
			}
			var root = document.Root;
			if(root.Name.LocalName != "Project")
			{
				throw this.Error(root, "the root element is '{0}', not 'Project'", root.Name.LocalName);
			}
			this._project = new Project(Attribute(root, "Name", string.Empty));
			Guid projectID;
			if(Guid.TryParse(Attribute(root, "ID", string.Empty), out projectID))
			{
				this._project.ProjectID = projectID;
			}
			this._relationshipsByID = new Dictionary<string, NormalRelationshipEdge>(StringComparer.Ordinal);
			this.ReadSettings(root, this._project.OutputSettingValues);
			foreach(var element in Children(root, "TypeShortcuts", "TypeShortcut"))
			{
				var typeName = this.MandatoryAttribute(element, "Type");
				var type = Type.GetType(typeName, false);
				if(type == null)
				{
					throw this.Error(element, "the type '{0}' of the type shortcut can't be found", typeName);
				}
				this._project.TypeShortcuts.Add(new TypeShortcut(this.MandatoryAttribute(element, "Name"), type, false));
			}
			foreach(var element in Children(root, "TypeConversionDefinitions", "TypeConversionDefinition"))
			{
				this._project.TypeConversionDefinitions.Add(new TypeConversionDefinition
					{
						DotNetTypeToConvert = this.TypeAttribute(element, "DotNetType"),
						ConverterToUse = new TypeConverterDefinition(this.MandatoryAttribute(element, "Converter")) { CoreType = this.TypeAttribute(element, "CoreType") },
						DbTypeSet = element.Attribute("DbType") != null, DbType = this.IntAttribute(element, "DbType"),
						LengthSet = element.Attribute("Length") != null, Length = this.IntAttribute(element, "Length"),
						PrecisionSet = element.Attribute("Precision") != null, Precision = this.IntAttribute(element, "Precision"),
						ScaleSet = element.Attribute("Scale") != null, Scale = this.IntAttribute(element, "Scale")
					});
			}
			// value types first (their names are field types), then their fields, as value types can use each other.
			var valueTypeElements = Children(root, "ValueTypes", "ValueType").ToList();
			foreach(var element in valueTypeElements)
			{
				this._project.ValueTypes.Add(this.ReadElementHeader(element, (n, g) => new ValueTypeDefinition(n, g)));
			}
			for(int i = 0; i < valueTypeElements.Count; i++)
			{
				this.ReadFields(valueTypeElements[i], this._project.ValueTypes[i]);
				this.ReadUniqueConstraints(valueTypeElements[i], this._project.ValueTypes[i]);
			}
			this.ReadEntities(root);
			this.ReadRelationships(root);
			foreach(var element in Children(root, "TypedViews", "TypedView"))
			{
				var typedView = this.ReadElementHeader(element, (n, g) => new TypedViewDefinition(n, g));
				this.ReadFields(element, typedView);
				this._project.TypedViews.Add(typedView);
			}
			foreach(var element in Children(root, "SPCalls", "SPCall"))
			{
				var call = this.ReadElementHeader(element, (n, g) => new SPCallDefinition(n, g));
				this.ReadFields(element, call);
				this._project.SPCalls.Add(call);
			}
			foreach(var element in Children(root, "TvfCalls", "TvfCall"))
			{
				var call = this.ReadElementHeader(element, (n, g) => new TvfCallDefinition(n, g));
				this.ReadFields(element, call);
				var returnEntity = Attribute(element, "ReturnEntity", string.Empty);
				var returnTypedView = Attribute(element, "ReturnTypedView", string.Empty);
				if(returnEntity.Length > 0)
				{
					call.ReturnElement = this.GetEntity(element, returnEntity);
				}
				else if(returnTypedView.Length > 0)
				{
					call.ReturnElement = this.GetElement(element, this._project.TypedViews, returnTypedView, "typed view");
				}
				this._project.TvfCalls.Add(call);
			}
			this.ReadTypedLists(root);
			foreach(var element in Children(root, "Databases", "Database"))
			{
				this.ReadDatabase(element);
			}
			return this._project;
		}


		/// <summary>
		/// Reads the entities, their fields, unique constraints and inheritance.
		/// </summary>
		private void ReadEntities(XElement root)
		{
			var entityElements = Children(root, "Entities", "Entity").ToList();
			var entities = new List<EntityDefinition>();
			foreach(var element in entityElements)
			{
				var entity = this.ReadElementHeader(element, (n, g) => new EntityDefinition(n, g));
				if(this._project.FindEntityByFullName(entity.FullName) != null)
				{
					throw this.Error(element, "the entity '{0}' is defined twice", entity.FullName);
				}
				entity.IsAbstract = this.BoolAttribute(element, "IsAbstract");
				entity.InheritanceType = this.EnumAttribute(element, "InheritanceType", InheritanceHierarchyType.None);
				entity.SupportedActionCombination = this.EnumAttribute(element, "ActionCombination", ActionCombinationType.CreateReadUpdateDelete);
				this.ReadFields(element, entity);
				this.ReadUniqueConstraints(element, entity);
				this._project.AddEntity(entity);
				entities.Add(entity);
			}
			for(int i = 0; i < entityElements.Count; i++)
			{
				var superTypeName = Attribute(entityElements[i], "SuperType", string.Empty);
				if(superTypeName.Length > 0)
				{
					try
					{
						this._project.AddInheritanceEdge(entities[i], this.GetEntity(entityElements[i], superTypeName));
					}
					catch(ArgumentException ex)
					{
						throw this.Error(entityElements[i], ex.Message);
					}
				}
			}
			// discriminators can be inherited fields, so they're read once the hierarchies are there.
			for(int i = 0; i < entityElements.Count; i++)
			{
				var discriminatorName = Attribute(entityElements[i], "Discriminator", string.Empty);
				if(discriminatorName.Length > 0)
				{
					entities[i].DiscriminatorField = this.GetEntityField(entityElements[i], entities[i], discriminatorName);
				}
				var discriminatorValue = entityElements[i].Attribute("DiscriminatorValue");
				if(discriminatorValue != null)
				{
					entities[i].DiscriminatorValue = discriminatorValue.Value;
				}
			}
		}


		/// <summary>
		/// Reads the relationships: the normal ones first, then the m:n ones which refer to them by ID.
		/// </summary>
		private void ReadRelationships(XElement root)
		{
			var container = root.Element("Relationships");
			if(container == null)
			{
				return;
			}
			foreach(var element in container.Elements("Relationship"))
			{
				var start = this.GetEntity(element, this.MandatoryAttribute(element, "Start"));
				var end = this.GetEntity(element, this.MandatoryAttribute(element, "End"));
				var type = this.EnumAttribute(element, "Type", EntityRelationshipType.OneToMany);
				if(type == EntityRelationshipType.ManyToMany)
				{
					throw this.Error(element, "an m:n relationship is an IndirectRelationship element");
				}
				var relationship = new NormalRelationshipEdge(start, end, type, this.BoolAttribute(element, "StartIsPkSide"))
								   {
									   StartEntityNavigator = Attribute(element, "StartNavigator", string.Empty),
									   EndEntityNavigator = Attribute(element, "EndNavigator", string.Empty),
									   ModelOnly = this.BoolAttribute(element, "ModelOnly")
								   };
				foreach(var pair in element.Elements("FieldPair"))
				{
					relationship.FieldRelationships.Add(new FieldRelationship(this.GetEntityField(pair, relationship.EntityPkSide, this.MandatoryAttribute(pair, "Pk")),
																			  this.GetEntityField(pair, relationship.EntityFkSide, this.MandatoryAttribute(pair, "Fk"))));
				}
				var id = Attribute(element, "ID", string.Empty);
				if(id.Length > 0)
				{
					this._relationshipsByID[id] = relationship;
				}
				this._project.AddRelationship(relationship);
			}
			foreach(var element in container.Elements("IndirectRelationship"))
			{
				var first = this.GetRelationship(element, this.MandatoryAttribute(element, "First"));
				var second = this.GetRelationship(element, this.MandatoryAttribute(element, "Second"));
				if(first.EntityFkSide != second.EntityFkSide)
				{
					throw this.Error(element, "the relationships '{0}' and '{1}' don't have the same FK side (the intermediate entity)", first.FullDescription, second.FullDescription);
				}
				this._project.AddRelationship(new IndirectRelationshipEdge(first, second)
											  {
												  StartEntityNavigator = Attribute(element, "StartNavigator", string.Empty),
												  EndEntityNavigator = Attribute(element, "EndNavigator", string.Empty)
											  });
			}
		}


		/// <summary>
		/// Reads the typed lists.
		/// </summary>
		private void ReadTypedLists(XElement root)
		{
			foreach(var element in Children(root, "TypedLists", "TypedList"))
			{
				var typedList = this.ReadElementHeader(element, (n, g) => new TypedListDefinition(n, g));
				foreach(var aliasElement in element.Elements("Alias"))
				{
					typedList.Vertices.Add(new EntityAlias(this.MandatoryAttribute(aliasElement, "Name"), this.GetEntity(aliasElement, this.MandatoryAttribute(aliasElement, "Entity"))));
				}
				Func<XElement, string, EntityAlias> getAlias = (e, a) =>
					{
						var aliasName = this.MandatoryAttribute(e, a);
						var alias = typedList.Vertices.FirstOrDefault(v => v.Alias == aliasName);
						if(alias == null)
						{
							throw this.Error(e, "the typed list '{0}' has no alias '{1}'", typedList.FullName, aliasName);
						}
						return alias;
					};
				foreach(var joinElement in element.Elements("Join"))
				{
					typedList.Edges.Add(new TypedListRelationshipEdge(getAlias(joinElement, "Start"), getAlias(joinElement, "End"),
																	  this.GetRelationship(joinElement, this.MandatoryAttribute(joinElement, "Relationship")))
										{
											HintForJoins = this.EnumAttribute(joinElement, "Hint", JoinHint.None)
										});
				}
				foreach(var fieldElement in element.Elements("Field"))
				{
					var alias = getAlias(fieldElement, "Alias");
					typedList.Fields.Add(new TypedListFieldDefinition(this.MandatoryAttribute(fieldElement, "Name"), alias,
																	  this.GetEntityField(fieldElement, alias.AliassedEntity, this.MandatoryAttribute(fieldElement, "Field"))));
				}
				this._project.TypedLists.Add(typedList);
			}
		}


		/// <summary>
		/// Reads a database: its catalogs, through its driver, and the mappings onto them.
		/// </summary>
		private void ReadDatabase(XElement element)
		{
			var driverID = this.MandatoryAttribute(element, "DriverID");
			var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID);
			if(driver == null)
			{
				throw this.Error(element, "the driver '{0}' of the database isn't loaded", driverID);
			}
			var mappingData = this._project.MappingData.GetOrCreateMappingDataForDriver(driverID);
			foreach(var catalogElement in element.Elements("Catalog"))
			{
				var catalog = new DBCatalog(driverID);
				try
				{
					using(var reader = catalogElement.CreateReader())
					{
						reader.MoveToContent();
						catalog.DeserializeFromReader(reader, driver);
					}
				}
				catch(Exception ex)
				{
					throw new ProjectFileException(this.Describe(catalogElement, "the catalog can't be read: {0}", ex.Message), ex);
				}
				mappingData.Catalogs.Add(catalog);
			}
			foreach(var mappingElement in Children(element, "Mappings", "Mapping"))
			{
				var target = this.GetTarget(mappingElement, mappingData);
				var elementKind = this.MandatoryAttribute(mappingElement, "Element");
				var elementName = this.MandatoryAttribute(mappingElement, "Name");
				GroupableModelElementMapping mapping;
				switch(elementKind)
				{
					case "Entity":
						var entity = this.GetEntity(mappingElement, elementName);
						mapping = new EntityMapping(driverID, entity, target);
						mappingData.EntityMappings.Add((EntityMapping)mapping);
						break;
					case "TypedView":
						mapping = new TypedViewMapping(driverID, this.GetElement(mappingElement, this._project.TypedViews, elementName, "typed view"), target);
						mappingData.TypedViewMappings.Add((TypedViewMapping)mapping);
						break;
					case "SPCall":
						mapping = new SPCallMapping(driverID, this.GetElement(mappingElement, this._project.SPCalls, elementName, "stored procedure call"), target);
						mappingData.SPCallMappings.Add((SPCallMapping)mapping);
						break;
					case "TvfCall":
						mapping = new TvfCallMapping(driverID, this.GetElement(mappingElement, this._project.TvfCalls, elementName, "table valued function call"), target);
						mappingData.TvfCallMappings.Add((TvfCallMapping)mapping);
						break;
					default:
						throw this.Error(mappingElement, "'{0}' isn't a kind of element which can be mapped (Entity, TypedView, SPCall, TvfCall)", elementKind);
				}
				mapping.IsAutoCreated = this.BoolAttribute(mappingElement, "AutoCreated");
				foreach(var fieldMappingElement in mappingElement.Elements("FieldMapping"))
				{
					var fieldName = this.MandatoryAttribute(fieldMappingElement, "Field");
					var entityMapped = mapping.MappedElement as EntityDefinition;
					var field = entityMapped != null ? this.GetEntityField(fieldMappingElement, entityMapped, fieldName)
													 : mapping.MappedElement.FindFieldByName(fieldName);
					if(field == null)
					{
						throw this.Error(fieldMappingElement, "the {0} '{1}' has no field '{2}'", mapping.MappedElement.ElementTypeName, mapping.MappedElement.FullName, fieldName);
					}
					var targetFieldName = this.MandatoryAttribute(fieldMappingElement, "Target");
					var targetField = target.FindFieldByName(targetFieldName);
					if(targetField == null)
					{
						throw this.Error(fieldMappingElement, "the target '{0}' has no field '{1}'", target.FullNameWithCatalog, targetFieldName);
					}
					var fieldMapping = new FieldMapping(field, targetField);
					var sequenceName = Attribute(fieldMappingElement, "Sequence", string.Empty);
					if(sequenceName.Length > 0)
					{
						fieldMapping.SequenceToUse = target.ContainingSchema.FindSequenceByName(sequenceName);
						if(fieldMapping.SequenceToUse == null)
						{
							throw this.Error(fieldMappingElement, "the schema '{0}' has no sequence '{1}'", target.ContainingSchema.SchemaOwner, sequenceName);
						}
					}
					var typeConverterName = Attribute(fieldMappingElement, "TypeConverter", string.Empty);
					if(typeConverterName.Length > 0)
					{
						fieldMapping.TypeConverterToUse = new TypeConverterDefinition(typeConverterName);
					}
					mapping.FieldMappings.Add(fieldMapping);
				}
			}
		}


		/// <summary>
		/// Finds the target a mapping element names: the catalog (optional when the database has one), schema, name, the kind of target and,
		/// for a resultset, the resultset's name.
		/// </summary>
		private IProjectElementMapTargetElement GetTarget(XElement element, DatabaseMappingData mappingData)
		{
			var catalogName = Attribute(element, "Catalog", string.Empty);
			var catalog = catalogName.Length == 0 && mappingData.Catalogs.Count == 1 ? mappingData.Catalogs[0]
																					: mappingData.Catalogs.FirstOrDefault(c => c.CatalogName == catalogName);
			if(catalog == null)
			{
				throw this.Error(element, "the database has no catalog '{0}'", catalogName);
			}
			var schemaName = this.MandatoryAttribute(element, "Schema");
			var schema = catalog.FindSchemaByName(schemaName);
			if(schema == null)
			{
				throw this.Error(element, "the catalog '{0}' has no schema '{1}'", catalog.CatalogName, schemaName);
			}
			var targetName = this.MandatoryAttribute(element, "Target");
			var targetType = this.EnumAttribute(element, "TargetType", ProjectElementMapTargetElementType.Table);
			IProjectElementMapTargetElement toReturn = null;
			switch(targetType)
			{
				case ProjectElementMapTargetElementType.Table:
					toReturn = schema.FindTableByName(targetName);
					break;
				case ProjectElementMapTargetElementType.View:
					toReturn = schema.FindViewByName(targetName);
					break;
				case ProjectElementMapTargetElementType.StoredProcedure:
					toReturn = schema.FindStoredProcedureByName(targetName);
					break;
				case ProjectElementMapTargetElementType.TableValuedFunction:
					toReturn = schema.FindTableValuedFunctionByName(targetName);
					break;
				case ProjectElementMapTargetElementType.StoredProcedureResultset:
				case ProjectElementMapTargetElementType.TableValuedFunctionResultset:
					DBStoredProcedure procedure = targetType == ProjectElementMapTargetElementType.StoredProcedureResultset ? schema.FindStoredProcedureByName(targetName)
																														: schema.FindTableValuedFunctionByName(targetName);
					var resultsetName = this.MandatoryAttribute(element, "Resultset");
					toReturn = procedure == null ? null : procedure.Resultsets.FirstOrDefault(r => r.Name == resultsetName);
					targetName += "." + resultsetName;
					break;
			}
			if(toReturn == null)
			{
				throw this.Error(element, "the schema '{0}' of catalog '{1}' has no {2} '{3}'", schemaName, catalog.CatalogName, targetType, targetName);
			}
			return toReturn;
		}


		/// <summary>
		/// Creates an element of a kind from the Name and Group attributes of the element specified, and reads its settings.
		/// </summary>
		private T ReadElementHeader<T>(XElement element, Func<string, string, T> creator)
			where T : GroupableModelElement
		{
			var toReturn = creator(this.MandatoryAttribute(element, "Name"), Attribute(element, "Group", string.Empty));
			this.ReadSettings(element, toReturn.OutputSettingValues);
			return toReturn;
		}


		/// <summary>
		/// Reads the Setting child elements of the element specified into the settings specified.
		/// </summary>
		private void ReadSettings(XElement element, OutputSettingValues settings)
		{
			foreach(var settingElement in element.Elements("Setting"))
			{
				settings.SetSettingValue(this.MandatoryAttribute(settingElement, "Name"), this.MandatoryAttribute(settingElement, "Value"), true);
			}
		}


		/// <summary>
		/// Reads the Field child elements of the element specified into the fields of the model element specified.
		/// </summary>
		private void ReadFields(XElement element, GroupableModelElement modelElement)
		{
			foreach(var fieldElement in element.Elements("Field"))
			{
				var name = this.MandatoryAttribute(fieldElement, "Name");
				if(modelElement.FindFieldByName(name) != null)
				{
					throw this.Error(fieldElement, "the {0} '{1}' has two fields '{2}'", modelElement.ElementTypeName, modelElement.FullName, name);
				}
				var fieldType = this.GetFieldType(fieldElement);
				var typeShortcut = fieldType as TypeShortcut;
				modelElement.AddField(new FieldElement(name, typeShortcut != null ? new ScalarFieldType(typeShortcut.SystemType) : fieldType)
									  {
										  TypeShortcut = typeShortcut,
										  IsOptional = this.BoolAttribute(fieldElement, "Optional"),
										  IsReadOnly = this.BoolAttribute(fieldElement, "ReadOnly"),
										  IsPartOfIdentifyingFields = this.BoolAttribute(fieldElement, "Identifying"),
										  MaxLength = this.IntAttribute(fieldElement, "Length"),
										  Precision = this.IntAttribute(fieldElement, "Precision"),
										  Scale = this.IntAttribute(fieldElement, "Scale"),
										  Direction = this.EnumAttribute(fieldElement, "Direction", ParameterDirection.Input),
										  Description = Attribute(fieldElement, "Description", string.Empty)
									  });
			}
		}


		/// <summary>
		/// Reads the UniqueConstraint child elements of the element specified into the unique constraints of the model element specified.
		/// </summary>
		private void ReadUniqueConstraints(XElement element, EntityBaseElement modelElement)
		{
			foreach(var ucElement in element.Elements("UniqueConstraint"))
			{
				var uc = new UniqueConstraint(this.MandatoryAttribute(ucElement, "Name"));
				foreach(var fieldElement in ucElement.Elements("FieldRef"))
				{
					var fieldName = this.MandatoryAttribute(fieldElement, "Name");
					var field = modelElement.FindFieldByName(fieldName);
					if(field == null)
					{
						throw this.Error(fieldElement, "the {0} '{1}' has no field '{2}'", modelElement.ElementTypeName, modelElement.FullName, fieldName);
					}
					uc.Fields.Add(field);
				}
				modelElement.UniqueConstraints.Add(uc);
			}
		}


		/// <summary>
		/// Gets the type the Type attribute of the field element specified names: a type shortcut or a value type.
		/// </summary>
		private IFieldType GetFieldType(XElement fieldElement)
		{
			var typeName = this.MandatoryAttribute(fieldElement, "Type");
			IFieldType toReturn = this._project.FindTypeShortcut(typeName);
			if(toReturn == null)
			{
				toReturn = this._project.ValueTypes.FirstOrDefault(v => v.FullName == typeName);
			}
			if(toReturn == null)
			{
				throw this.Error(fieldElement, "the field type '{0}' is neither a type shortcut nor a value type of the project", typeName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the entity with the full name specified.
		/// </summary>
		private EntityDefinition GetEntity(XElement element, string fullName)
		{
			var toReturn = this._project.FindEntityByFullName(fullName);
			if(toReturn == null)
			{
				throw this.Error(element, "the entity '{0}' isn't in the project", fullName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the field with the name specified of the entity specified or of one of its supertypes.
		/// </summary>
		private FieldElement GetEntityField(XElement element, EntityDefinition entity, string fieldName)
		{
			var toReturn = entity.GetAllFieldsInElement().FirstOrDefault(f => f.Name == fieldName);
			if(toReturn == null)
			{
				throw this.Error(element, "the entity '{0}' has no field '{1}'", entity.FullName, fieldName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the element with the full name specified from the elements specified.
		/// </summary>
		private T GetElement<T>(XElement element, IEnumerable<T> elements, string fullName, string kindOfElement)
			where T : GroupableModelElement
		{
			var toReturn = elements.FirstOrDefault(e => e.FullName == fullName);
			if(toReturn == null)
			{
				throw this.Error(element, "the {0} '{1}' isn't in the project", kindOfElement, fullName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the relationship with the ID specified.
		/// </summary>
		private NormalRelationshipEdge GetRelationship(XElement element, string id)
		{
			NormalRelationshipEdge toReturn;
			if(!this._relationshipsByID.TryGetValue(id, out toReturn))
			{
				throw this.Error(element, "there's no relationship with the ID '{0}'", id);
			}
			return toReturn;
		}


		#region Attribute helpers
		/// <summary>
		/// Gets the elements named childName in the container element named containerName of the element specified.
		/// </summary>
		private static IEnumerable<XElement> Children(XElement element, string containerName, string childName)
		{
			var container = element.Element(containerName);
			return container == null ? Enumerable.Empty<XElement>() : container.Elements(childName);
		}


		/// <summary>
		/// Gets the value of the attribute specified, or the default specified if it isn't there.
		/// </summary>
		private static string Attribute(XElement element, string name, string defaultValue)
		{
			var attribute = element.Attribute(name);
			return attribute == null ? defaultValue : attribute.Value;
		}


		/// <summary>
		/// Gets the value of the attribute specified, which has to be there.
		/// </summary>
		private string MandatoryAttribute(XElement element, string name)
		{
			var attribute = element.Attribute(name);
			if(attribute == null)
			{
				throw this.Error(element, "the element '{0}' has no attribute '{1}'", element.Name.LocalName, name);
			}
			return attribute.Value;
		}


		/// <summary>
		/// Gets the value of the boolean attribute specified; false if it isn't there.
		/// </summary>
		private bool BoolAttribute(XElement element, string name)
		{
			var value = Attribute(element, name, "false");
			try
			{
				return XmlConvert.ToBoolean(value);
			}
			catch(FormatException)
			{
				throw this.Error(element, "the attribute '{0}' has the value '{1}', which isn't true or false", name, value);
			}
		}


		/// <summary>
		/// Gets the type the mandatory attribute specified names.
		/// </summary>
		private Type TypeAttribute(XElement element, string name)
		{
			var typeName = this.MandatoryAttribute(element, name);
			var toReturn = Type.GetType(typeName, false);
			if(toReturn == null)
			{
				throw this.Error(element, "the type '{0}' can't be found", typeName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the integer attribute specified; 0 if it isn't there.
		/// </summary>
		private int IntAttribute(XElement element, string name)
		{
			var value = Attribute(element, name, "0");
			int toReturn;
			if(!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out toReturn))
			{
				throw this.Error(element, "the attribute '{0}' has the value '{1}', which isn't a number", name, value);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the enum attribute specified, by member name; the default specified if it isn't there.
		/// </summary>
		private T EnumAttribute<T>(XElement element, string name, T defaultValue)
			where T : struct
		{
			var value = Attribute(element, name, null);
			if(value == null)
			{
				return defaultValue;
			}
			T toReturn;
			if(!Enum.TryParse(value, false, out toReturn) || !Enum.IsDefined(typeof(T), toReturn))
			{
				throw this.Error(element, "the attribute '{0}' has the value '{1}', which isn't one of {2}", name, value, string.Join(", ", Enum.GetNames(typeof(T))));
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the exception for an error at the element specified.
		/// </summary>
		private ProjectFileException Error(XElement element, string format, params object[] arguments)
		{
			return new ProjectFileException(this.Describe(element, format, arguments), null);
		}


		/// <summary>
		/// Describes an error at the element specified, with the file and line.
		/// </summary>
		private string Describe(XElement element, string format, params object[] arguments)
		{
			var lineInfo = (IXmlLineInfo)element;
			var what = arguments.Length == 0 ? format : string.Format(format, arguments);
			return string.Format("Project file '{0}', line {1}: {2}.", this._fileName, lineInfo.HasLineInfo() ? lineInfo.LineNumber : 0, what);
		}
		#endregion
	}
}
