/*
 * Exercises the EDMX importer and the project importer the way the import wizard does. The file is
 * set on the importer's source data collector, a retriever is produced and configured, the
 * first-level call lists the offered elements, and the second-level call turns a selection of them
 * into ImportableData. The tests then check the entities, relationships, inheritance, database
 * data and mappings in that data. Further tests cover supertype pulling, the copy-paste producer,
 * and the exception thrown for missing or malformed files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using Xunit;
using EdmxImporter = BRINENOR.EldeRia.Pro.Importers.EdmxImporter;
using ProjectImporter = BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter;

namespace Importers.Tests
{
	/// <summary>
	/// The EDMX importer on the example EDMX and the project importer on the example project, as the import wizard drives them.
	/// </summary>
	public class ImporterTests
	{
		#region Helpers
		/// <summary>
		/// Climbs parent folders from the base directory until it finds BackEnd.sln, then resolves
		/// the relative path against that folder. If no folder up to the root has BackEnd.sln, it
		/// throws FileNotFoundException with the relative path.
		/// </summary>
		private static string FindRepositoryFile(string relativePath)
		{
			for(var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
			{
				if(File.Exists(Path.Combine(folder.FullName, "BackEnd.sln")))
				{
					return Path.Combine(folder.FullName, relativePath);
				}
			}
			throw new FileNotFoundException(relativePath);
		}


		/// <summary>
		/// Writes the content into a file of its own in a new temporary folder (the EDMX importer writes its parts next to the file).
		/// </summary>
		private static string WriteTempFile(string fileName, string content)
		{
			// A new GUID-named folder per call keeps files that the importer writes beside its
			// input apart between tests.
			var folder = Path.Combine(Path.GetTempPath(), "Importers.Tests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			var toReturn = Path.Combine(folder, fileName);
			File.WriteAllText(toReturn, content);
			return toReturn;
		}


		/// <summary>
		/// Creates the retriever as the wizard does: the file goes into the importer's source data collector first.
		/// </summary>
		private static TRetriever CreateRetriever<TRetriever>(ImporterBase<TRetriever> importer, string file, bool superTypes, bool mappings)
			where TRetriever : ImportInformationRetrieverBase, new()
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EldeRia Pro");
			var preferences = Path.Combine(folder, ApplicationConstants.PreferencesFilename);
			if(!File.Exists(preferences))
			{
				// A default preferences file is written only when none exists in the application
				// data folder, so an existing one is left untouched.
				Directory.CreateDirectory(folder);
				using(var writer = XmlWriter.Create(preferences))
				{
					// The using block disposes the writer, which flushes the serialized
					// configuration to the file before the importer runs.
					new UserConfiguration().SerializeToWriter(writer);
				}
			}
			var collector = importer.CreateSourceDataCollector();
			TypeDescriptor.GetProperties(collector)[collector.PropertyNames.Single()].SetValue(collector, file);
			Assert.True(collector.IsReady);
			var retriever = importer.ProduceRetriever(typeof(ImporterTests).Assembly.Location);
			retriever.ImportSuperTypesAutomatically = superTypes;
			retriever.ImportMappingsAndRelationalModelData = mappings;
			return retriever;
		}


		/// <summary>
		/// An empty names list selects everything offered at the first level. Otherwise only
		/// offered elements whose Name is in the list go on to the second-level call.
		/// </summary>
		private static ImportableData Import<TRetriever>(ImporterBase<TRetriever> importer, string file, bool superTypes, bool mappings, params string[] names)
			where TRetriever : ImportInformationRetrieverBase, new()
		{
			var retriever = CreateRetriever(importer, file, superTypes, mappings);
			var offered = retriever.GetFirstLevelInfo();
			return retriever.GetSecondLevelInfo(names.Length == 0 ? offered : offered.Where(r => names.Contains(r.Name)).ToList());
		}


		private static ImportableData ImportShopEdmx(bool superTypes, bool mappings, params string[] names)
		{
			// The example EDMX is copied into a temporary folder so that whatever the importer
			// writes next to it stays out of the repository.
			var file = WriteTempFile("Shop.edmx", File.ReadAllText(FindRepositoryFile("examples/DesignerHost/Shop.edmx")));
			return Import(new EdmxImporter.Importer(), file, superTypes, mappings, names);
		}


		private static ImportableData ImportExampleProject(bool superTypes, bool mappings, params string[] names)
		{
			// The example project is read in place from the repository.
			return Import(new ProjectImporter.Importer(), FindRepositoryFile("examples/DesignerHost/Example.elderiaproj"), superTypes, mappings, names);
		}
		#endregion


		[Fact]
		public void EdmxImporterGivesTheEntitiesKeysFactsRelationshipsAndInheritanceOfTheEdmx()
		{
			var data = ImportShopEdmx(true, true);

			// Names are sorted before comparing, so the importer's output order does not matter.
			Assert.Equal(new[] { "Customer", "DiscontinuedProduct", "OrderLine", "Product", "SalesOrder" }, data.Entities.Select(e => e.Name).OrderBy(n => n));
			var customer = data.Entities.Single(e => e.Name == "Customer");
			Assert.Equal(new[] { "CustomerId" }, customer.Fields.Where(f => f.IsPartOfIdentifyingFields).Select(f => f.Name));
			Assert.True(customer.Fields.Single(f => f.Name == "CustomerId").IsReadOnly);
			// A field of a complex type gets the model-qualified type name, and the complex type
			// itself becomes a value type whose Street field is optional.
			Assert.Equal("ShopModel:Address", customer.Fields.Single(f => f.Name == "Address").FieldType);
			Assert.True(data.ValueTypes.Single(v => v.Name == "Address").Fields.Single(f => f.Name == "Street").IsOptional);
			Assert.Equal("OrderStatus", data.Entities.Single(e => e.Name == "SalesOrder").Fields.Single(f => f.Name == "Status").FieldType);
			// The enum type becomes a type shortcut backed by int.
			Assert.Equal(typeof(int), data.TypeShortcuts["OrderStatus"].SystemType);

			// the 1:n association with its foreign key, and the m:n association over the join table's entity.
			var customerOrders = data.Relationships.OfType<ImportableNormalRelationship>().Single(r => r.StartEntity == customer);
			Assert.Equal(EntityRelationshipType.OneToMany, customerOrders.RelationshipType);
			Assert.Equal("SalesOrder", customerOrders.EndEntity.Name);
			Assert.Equal("Orders", customerOrders.StartNavigator);
			// Value2 of the field pair is the foreign key field on the SalesOrder side.
			Assert.Equal("CustomerId", customerOrders.FieldRelationships.Single().Value2.Name);
			var manyToMany = data.Relationships.OfType<ImportableIndirectRelationship>().Single();
			// The m:n relationship runs from SalesOrder to Product, and its first relationship
			// starts at the join entity OrderLine.
			Assert.Equal(new[] { "SalesOrder", "Product", "OrderLine" }, new[] { manyToMany.StartEntity.Name, manyToMany.EndEntity.Name, manyToMany.FirstRelationship.StartEntity.Name });

			// target per entity hierarchy on ProductKind.
			var edge = data.InheritanceEdges.Single();
			Assert.Equal("DiscontinuedProduct", edge.SubType.Name);
			Assert.Equal("Product", edge.SuperType.Name);
			Assert.Equal(InheritanceHierarchyType.TargetPerEntityHierarchy, edge.SubType.InheritanceType);
			Assert.Equal("D", edge.SubType.DiscriminatorValue);
			Assert.Equal("ProductKind", edge.SuperType.DiscriminatorField.Name);
			// the discriminator is mapped onto its column.
			var productMapping = data.MappingData.Single().Mappings.Single(m => m.MappedElementBase == edge.SuperType);
			// The discriminator field is matched on its referred field and must map to the column
			// of the same name.
			Assert.Equal("ProductKind", productMapping.FieldMappings.Single(m => m.MappedField.ReferredField == edge.SuperType.DiscriminatorField).MappedTarget.FieldName);

			// the storage model's facts and the mappings.
			var dbData = data.DBData.Single();
			// The storage model carries the driver ID given in the EDMX.
			Assert.Equal("2D18D138-1DD2-467E-86CC-4838250611AE", dbData.DriverID);
			var customerTable = dbData.Targets.Single(t => t.Name == "Customer");
			var id = customerTable.Fields.Single(f => f.FieldName == "CustomerId");
			Assert.True(id.IsPrimaryKey && id.IsIdentity && !id.IsNullable);
			Assert.True(customerTable.Fields.Single(f => f.FieldName == "Street").IsNullable);
			Assert.True(customerTable.Fields.Single(f => f.FieldName == "Version").IsComputed);
			Assert.Equal("NL", customerTable.Fields.Single(f => f.FieldName == "Country").DefaultValue);
			Assert.True(dbData.Targets.Single(t => t.Name == "SalesOrder").Fields.Single(f => f.FieldName == "CustomerId").IsForeignKey);
			// The whole storage model yields three foreign key constraints.
			Assert.Equal(3, dbData.ForeignKeyConstraints.Count);
			var customerMapping = data.MappingData.Single().Mappings.Single(m => m.MappedElementBase == customer);
			// The entity mapping refers to the very same target object as the database data, not
			// to a copy.
			Assert.Same(customerTable, customerMapping.MappedTarget);
			var street = customerMapping.FieldMappings.Single(m => m.MappedTarget.FieldName == "Street");
			// The Street column maps through the Address field into Street: the path plus the
			// referred field gives Address, Street.
			Assert.Equal(new[] { "Address", "Street" }, street.MappedField.Path.Concat(new[] { street.MappedField.ReferredField }).Select(f => f.Name));
		}


		[Fact]
		public void EdmxImporterGivesTheDiscriminatorToTheRootOfAOneTableHierarchyWhichHasNoCondition()
		{
			// Removing Product's condition and mapping it with IsTypeOf leaves the hierarchy root
			// without a condition. The discriminator must still be found and given to Product.
			var edmx = File.ReadAllText(FindRepositoryFile("examples/DesignerHost/Shop.edmx")).Replace("<Condition ColumnName=\"ProductKind\" Value=\"P\" />", string.Empty)
							.Replace("TypeName=\"ShopModel.Product\"", "TypeName=\"IsTypeOf(ShopModel.Product)\"");
			var data = Import(new EdmxImporter.Importer(), WriteTempFile("Shop.edmx", edmx), true, false);

			Assert.Equal("ProductKind", data.Entities.Single(e => e.Name == "Product").DiscriminatorField.Name);
		}


		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void EdmxImporterPullsInTheSuperTypeOnlyWhenAsked(bool superTypes)
		{
			// Only the subtype is picked, so any supertype in the result was pulled in by the
			// importer.
			var data = ImportShopEdmx(superTypes, false, "DiscontinuedProduct");

			Assert.Equal(superTypes ? new[] { "DiscontinuedProduct", "Product" } : new[] { "DiscontinuedProduct" }, data.Entities.Select(e => e.Name).OrderBy(n => n));
			Assert.Equal(superTypes ? 1 : 0, data.InheritanceEdges.Count);
			// Without its supertype the subtype has no edge and reports no inheritance type.
			Assert.Equal(superTypes ? InheritanceHierarchyType.TargetPerEntityHierarchy : InheritanceHierarchyType.None, data.Entities.Single(e => e.Name == "DiscontinuedProduct").InheritanceType);
			// Mappings were not asked for, so no database data comes back.
			Assert.Empty(data.DBData);
		}


		[Fact]
		public void ProjectImporterGivesBackTheElementsAndMappingsOfTheProject()
		{
			var data = ImportExampleProject(true, true);

			Assert.Equal(new[] { "Customer", "Department", "Employee", "NorthEmployee", "Order" }, data.Entities.Select(e => e.Name).OrderBy(n => n));
			Assert.Equal("CustomerOrders", data.TypedViews.Single().Name);
			Assert.Equal("OrdersOfCustomer", data.StoredProcedureCalls.Single().Name);
			Assert.Equal("CustomerOrderList", data.TypedLists.Single().Name);
			Assert.Single(data.Relationships.OfType<ImportableIndirectRelationship>());
			Assert.Equal("Employee", data.InheritanceEdges.Single().SuperType.Name);
			var customer = data.Entities.Single(e => e.Name == "Customer");
			// The single unique constraint of Customer consists of the single field Code.
			Assert.Equal("Code", customer.UniqueConstraints.Single().Single().Name);

			var mapping = data.MappingData.Single().Mappings.Single(m => m.MappedElementBase == customer);
			// The target's schema and name are joined with a dot to compare them as one string.
			Assert.Equal("sales.customer", mapping.MappedTarget.Schema + "." + mapping.MappedTarget.Name);
			var idMapping = mapping.FieldMappings.Single(m => m.MappedField.ReferredField.Name == "Id");
			Assert.Equal("id", idMapping.MappedTarget.FieldName);
			// The key field's mapping keeps the sequence it uses.
			Assert.Equal("customer_id_seq", idMapping.SequenceToUse.Name);
			var dbData = data.DBData.Single();
			Assert.Equal(new[] { "fk_employee_customer", "fk_employee_department", "fk_orders_customer" }, dbData.ForeignKeyConstraints.Select(f => f.Name).OrderBy(n => n));
		}


		[Fact]
		public void ProjectImporterGivesEachDatabaseOnlyTheForeignKeyConstraintsOfItsOwnTables()
		{
			// the example's database a second time, under the Firebird driver.
			var content = File.ReadAllText(FindRepositoryFile("examples/DesignerHost/Example.elderiaproj"));
			// start is the first Database element. end lies just past its closing tag and the one
			// '\n' after it.
			var start = content.IndexOf("\t\t<Database DriverID=", StringComparison.Ordinal);
			var end = content.IndexOf("\t\t</Database>", StringComparison.Ordinal) + "\t\t</Database>\n".Length;
			// A copy of the Database block, with its driver ID replaced, is inserted right after
			// the original, so the project holds the same tables under two databases.
			content = content.Insert(end, content.Substring(start, end - start).Replace("88EBFD8C-CBDD-4452-88AF-1C99E41A123F", "BCF16BE3-7E29-4E07-AC27-9FBF79D3CA7A"));

			// Only Customer and Order are picked, with mappings and without supertypes, so each
			// database holds only the tables these entities map to.
			var data = Import(new ProjectImporter.Importer(), WriteTempFile("TwoDatabases.elderiaproj", content), false, true, "Customer", "Order");

			Assert.Equal(2, data.DBData.Count);
			foreach(var dbData in data.DBData)
			{
				// Each database must get exactly one constraint, and that constraint's table must
				// be one of that database's own targets.
				var fk = Assert.Single(dbData.ForeignKeyConstraints);
				Assert.Contains(fk.AppliedToTable, dbData.Targets);
			}
		}


		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ProjectImporterPullsInTheSuperTypeOnlyWhenAsked(bool superTypes)
		{
			var data = ImportExampleProject(superTypes, false, "NorthEmployee");

			var northEmployee = data.Entities.Single(e => e.Name == "NorthEmployee");
			// The picked entity is marked as directly included.
			Assert.True(northEmployee.IsIncludedDirectly);
			if(superTypes)
			{
				// The supertype is in the data but only as pulled in, not as picked.
				Assert.False(data.Entities.Single(e => e.Name == "Employee").IsIncludedDirectly);
				Assert.Same(northEmployee, data.InheritanceEdges.Single().SubType);
				Assert.Equal(InheritanceHierarchyType.TargetPerEntityHierarchy, northEmployee.InheritanceType);
			}
			else
			{
				// without its supertype the entity is no longer in a hierarchy.
				Assert.Single(data.Entities);
				Assert.Equal(InheritanceHierarchyType.None, northEmployee.InheritanceType);
			}
		}


		[Fact]
		public void ProjectImporterListsAnEntityPickedAndReachedThroughATypedListOnce()
		{
			// The typed list reaches Customer and Order, and Customer is also picked by name.
			var data = ImportExampleProject(false, false, "CustomerOrderList", "Customer");

			Assert.Equal(new[] { "Customer", "Order" }, data.Entities.Select(e => e.Name).OrderBy(n => n));
			// Customer must appear only once, and it keeps the directly included mark from being
			// picked.
			Assert.True(data.Entities.Single(e => e.Name == "Customer").IsIncludedDirectly);
		}


		[Fact]
		public void CopyPasteProducesTheDataOfTheCopiedElementsFromALoadedProject()
		{
			var project = Project.Load(FindRepositoryFile("examples/DesignerHost/Example.elderiaproj"));
			// The raw definition is resolved through the caches by its ObjectID, which here maps
			// to the project's Order entity.
			var raw = new RawImportableEntityModelElementDefinition(ImportableElementType.Entity, "Order", string.Empty);
			var caches = new Dictionary<ImportableElementType, Dictionary<Guid, object>>()
			{
				{ ImportableElementType.Entity, new Dictionary<Guid, object>() { { raw.ObjectID, project.FindEntityByFullName("Order") } } }
			};
			// The project importer also serves as the copy-paste producer controller.
			ICopyPasteProducerController controller = new ProjectImporter.Importer();

			var data = controller.GetDataForClipboard(project, new List<RawImportableElementDefinition>() { raw }, caches);

			Assert.Equal(project.ProjectID, data.SourceProjectID);
			// Fields come back in the order they have in the project.
			Assert.Equal(new[] { "OrderId", "CustomerId", "Weight", "Ratio", "OrderedOn" }, data.Entities.Single().Fields.Select(f => f.Name));
			Assert.Equal("orders", data.MappingData.Single().Mappings.Single().MappedTarget.Name);
			// An empty selection gives null instead of empty data.
			Assert.Null(controller.GetDataForClipboard(project, new List<RawImportableElementDefinition>(), caches));
		}


		[Theory]
		[InlineData("edmx", null)]
		[InlineData("edmx", "<Edmx")]
		[InlineData("project", null)]
		[InlineData("project", "<Project Name=\"Broken\"><Entities><Entity Name=\"A\"><Field Name=\"Id\" Type=\"nosuchtype\" /></Entity></Entities></Project>")]
		public void MissingOrMalformedFileGivesTheImportersException(string kind, string content)
		{
			// Without content the path points to a GUID-named file that is never created.
			// Otherwise the file holds a truncated EDMX or a project with an unknown field type.
			var file = (content == null) ? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + kind) : WriteTempFile("Broken." + kind, content);
			// The cast gives both branches of the conditional one common retriever base type.
			ImportInformationRetrieverBase retriever = (kind == "edmx") ? (ImportInformationRetrieverBase)CreateRetriever(new EdmxImporter.Importer(), file, true, true)
																		: CreateRetriever(new ProjectImporter.Importer(), file, true, true);

			// The failure shows up when the first-level information is read. The importer's
			// exception names the file and wraps the original error as its inner exception.
			var exception = Assert.Throws<ImporterAbortException>(() => retriever.GetFirstLevelInfo());
			Assert.Contains(file, exception.Message);
			Assert.NotNull(exception.InnerException);
		}
	}
}
