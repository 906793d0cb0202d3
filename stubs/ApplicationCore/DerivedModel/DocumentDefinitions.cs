// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>The kinds of sources of a document field.</summary>
	public enum DocumentFieldSourceType
	{
		/// <summary>A field of an entity.</summary>
		EntityField,
		/// <summary>An embedded document.</summary>
		SubElement,
		/// <summary>A column of a view.</summary>
		ViewColumn
	}


	/// <summary>The source of a document field.</summary>
	public class DocumentFieldSource
	{
		/// <summary>Gets / sets the kind of source.</summary>
		public DocumentFieldSourceType SourceType { get; set; }
		/// <summary>Gets / sets the name of the source element.</summary>
		public string ElementName { get; set; }
	}


	/// <summary>A document field whose source is an entity field.</summary>
	public class EntityFieldSource : DocumentFieldSource
	{
		/// <summary>Gets / sets the document element the field comes from.</summary>
		public DocumentElement SourceElement { get; set; }
		/// <summary>Gets / sets the entity field.</summary>
		public IFieldElementCore SourceField { get; set; }
	}


	/// <summary>A field of a document.</summary>
	public class DocumentFieldDefinition
	{
		/// <summary>Gets / sets the source of the field.</summary>
		public DocumentFieldSource Source { get; set; }
	}


	/// <summary>A document: its root element and fields.</summary>
	public abstract class DocumentDefinitionBase : DocumentFieldSource
	{
		/// <summary>Gets / sets how many instances the document holds.</summary>
		public CardinalityType Cardinality { get; set; }
		/// <summary>Gets / sets the root element.</summary>
		public DocumentElement RootElement { get; set; }
		/// <summary>Gets the fields.</summary>
		public List<DocumentFieldDefinition> Fields { get; } = new List<DocumentFieldDefinition>();
	}


	/// <summary>A root document of a derived model.</summary>
	public class RootDocumentDefinition : DocumentDefinitionBase, IOutputSettingValuesTarget
	{
		/// <summary>Gets / sets the name.</summary>
		public string Name { get; set; }
		/// <summary>Gets the full name (model name and name).</summary>
		public string FullName
		{
			get { return (this.ContainingModel == null) ? this.Name : this.ContainingModel.Name + "." + this.Name; }
		}
		/// <summary>Gets / sets the model the document is in.</summary>
		public DerivedModelDefinition ContainingModel { get; set; }
		/// <summary>Gets the name of the model the document is in.</summary>
		public string ContainingModelName
		{
			get { return (this.ContainingModel == null) ? string.Empty : this.ContainingModel.Name; }
		}
		/// <summary>Gets the output setting values.</summary>
		public OutputSettingValues OutputSettingValues { get; } = new OutputSettingValues();
	}


	/// <summary>A document embedded in another one.</summary>
	public class EmbeddedDocumentDefinition : DocumentDefinitionBase
	{
	}


	/// <summary>An element of a document: an entity or value type reached over a path of navigators.</summary>
	public class DocumentElement
	{
		/// <summary>Gets / sets whether the element has no value type.</summary>
		public bool NoValueType { get; set; }
		/// <summary>Gets / sets the entity referenced.</summary>
		public ReferencedEntityInfo ReferencedEntity { get; set; }
		/// <summary>Gets / sets the value type referenced.</summary>
		public ReferencedValueTypeInfo ReferencedValueType { get; set; }

		/// <summary>
		/// Gets the path to the element as text, without the start path given.
		/// </summary>
		public string GetCombinedPathAsStringExcludingStartPath(SourceNavigatorPath startPath)
		{
			SourceNavigatorPath path = (this.ReferencedEntity != null) ? this.ReferencedEntity.Path : ((this.ReferencedValueType != null) ? this.ReferencedValueType.Path : null);
			return (path == null) ? string.Empty : path.ToString(startPath);
		}
	}


	/// <summary>An entity referenced by a document element.</summary>
	public class ReferencedEntityInfo
	{
		/// <summary>Gets / sets the entity.</summary>
		public EntityDefinition Entity { get; set; }
		/// <summary>Gets / sets the path of navigators to it.</summary>
		public SourceNavigatorPath Path { get; set; }
	}


	/// <summary>A value type referenced by a document element.</summary>
	public class ReferencedValueTypeInfo
	{
		/// <summary>Gets / sets the path of navigators to it.</summary>
		public SourceNavigatorPath Path { get; set; }
	}


	/// <summary>A path of navigators.</summary>
	public class SourceNavigatorPath
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="pathElements">The navigators of the path.</param>
		public SourceNavigatorPath(List<Navigator> pathElements)
		{
			this.PathElements = pathElements ?? new List<Navigator>();
		}

		/// <summary>Gets the path from the index given on.</summary>
		public SourceNavigatorPath NewFromIndex(int index)
		{
			return new SourceNavigatorPath(this.PathElements.Skip(index).ToList());
		}

		/// <summary>Gets the path as text (navigator names joined by '.'), without the path given at its start.</summary>
		public string ToString(SourceNavigatorPath pathToExclude)
		{
			int skip = (pathToExclude == null) ? 0 : pathToExclude.Length;
			return string.Join(".", this.PathElements.Skip(skip).Select(n => n.Name));
		}

		/// <summary>Gets the path as text.</summary>
		public override string ToString()
		{
			return ToString(null);
		}

		/// <summary>Gets the number of navigators.</summary>
		public int Length
		{
			get { return this.PathElements.Count; }
		}
		/// <summary>Gets the navigators.</summary>
		public List<Navigator> PathElements { get; }
	}
}
