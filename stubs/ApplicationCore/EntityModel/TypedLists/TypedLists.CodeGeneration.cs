// Stand-in of the designer's application core (not among the sources): the members of typed lists the code generator and
// the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A typed list: the members the code generator uses.
	/// </summary>
	public partial class TypedListDefinition
	{
		/// <summary>
		/// Gets the relationships to build the typed list's query from: its edges between two different aliases.
		/// </summary>
		public IEnumerable<TypedListRelationshipEdge> GetAllRelationshipsForQueryConstruction()
		{
			return this.Edges.Where(e => e.StartVertex != e.EndVertex).ToList();
		}
	}


	/// <summary>
	/// A relationship of a typed list between two entity aliases: the members the code generator uses.
	/// </summary>
	public partial class TypedListRelationshipEdge
	{
		/// <summary>
		/// Gets the fields of the relationship on the start alias's side.
		/// </summary>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromStartEntityAlias()
		{
			return GetRelationshipFields(this.StartVertexIsRelationshipStartVertex);
		}


		/// <summary>
		/// Gets the fields of the relationship on the end alias's side.
		/// </summary>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromEndEntityAlias()
		{
			return GetRelationshipFields(!this.StartVertexIsRelationshipStartVertex);
		}


		/// <summary>
		/// Gets the fields of the represented relationship on its start or end entity's side.
		/// </summary>
		private IEnumerable<IFieldElementCore> GetRelationshipFields(bool ofRelationshipStartEntity)
		{
			bool pkSide = (ofRelationshipStartEntity == this.RepresentedRelationship.StartEntityIsPkSide);
			return (pkSide ? this.RepresentedRelationship.GetPkFieldsFromPkSide() : this.RepresentedRelationship.GetFkFieldsFromFkSide()).Cast<IFieldElementCore>().ToList();
		}
	}


	/// <summary>
	/// An alias of an entity in a typed list: the members the code generator uses.
	/// </summary>
	public partial class EntityAlias
	{
		/// <summary>
		/// Gets the name to use in generated code: the alias, or the entity's name if there's no alias.
		/// </summary>
		public string NameForOutput
		{
			get { return string.IsNullOrEmpty(this.Alias) ? this.AliassedEntity.Name : this.Alias; }
		}
	}


	/// <summary>
	/// A field of a typed list: the members the code generator uses.
	/// </summary>
	public partial class TypedListFieldDefinition : IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private OutputSettingValues _outputSettingValues;
		#endregion

		/// <summary>Gets / sets the aggregate function the field applies.</summary>
		public AggregateFunction AggregateFunctionToUse { get; set; }
		/// <summary>Gets the field mapped, with the path to it.</summary>
		public MappedFieldWrapper MappedFieldWrapper
		{
			get { return new MappedFieldWrapper(this.MappedFieldInstance); }
		}
		/// <summary>Gets / sets the caption.</summary>
		public string Caption { get; set; }
		/// <summary>Gets the output setting values.</summary>
		public OutputSettingValues OutputSettingValues
		{
			get { return _outputSettingValues ?? (_outputSettingValues = new OutputSettingValues()); }
		}
	}
}
