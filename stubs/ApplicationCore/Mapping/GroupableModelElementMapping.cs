// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a model element onto a target element of a database's meta-data, with a field mapping per mapped field.
	/// </summary>
	public abstract partial class GroupableModelElementMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database the target is in.</param>
		/// <param name="mappedElement">The element mapped.</param>
		/// <param name="mappedTarget">The target it's mapped onto.</param>
		protected GroupableModelElementMapping(string driverID, GroupableModelElement mappedElement, IProjectElementMapTargetElement mappedTarget)
		{
			this.DriverID = driverID;
			this.MappedElement = mappedElement;
			this.MappedTarget = mappedTarget;
			this.FieldMappings = new List<FieldMapping>();
		}


		/// <summary>
		/// Gets the field mapping of the field specified.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>the field mapping, or null if the field isn't mapped</returns>
		public FieldMapping GetFieldMappingOfField(FieldElement field)
		{
			return this.FieldMappings.FirstOrDefault(m => m.MappedFieldInstance == field);
		}


		/// <summary>
		/// Gets the mappings of the identifying fields.
		/// </summary>
		/// <param name="ownFieldsOnly">If true, only the mappings of identifying fields defined in the mapped element itself, else also those
		/// of identifying fields inherited from supertypes.</param>
		public IEnumerable<FieldMapping> GetAllIdentifyingFieldMappings(bool ownFieldsOnly)
		{
			return this.FieldMappings.Where(m => m.MappedFieldInstance.IsPartOfIdentifyingFields &&
												 (!ownFieldsOnly || (m.MappedFieldInstance.ContainingElement == this.MappedElement)));
		}


		/// <summary>
		/// Gets the target fields onto which a field is mapped.
		/// </summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllMappedFieldTargets()
		{
			return this.FieldMappings.Select(m => m.MappedTarget).Where(t => t != null).Distinct();
		}


		/// <summary>
		/// Gets the fields of the target onto which no field is mapped.
		/// </summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllUnmappedTargetElements()
		{
			if(this.MappedTarget == null)
			{
				return Enumerable.Empty<IProjectElementFieldMapTargetElement>();
			}
			var mapped = new HashSet<IProjectElementFieldMapTargetElement>(this.GetAllMappedFieldTargets());
			return this.MappedTarget.Fields.Cast<IProjectElementFieldMapTargetElement>().Where(f => !mapped.Contains(f)).ToList();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the ID of the driver of the database the target is in.
		/// </summary>
		public string DriverID { get; private set; }

		/// <summary>
		/// Gets the element mapped.
		/// </summary>
		public GroupableModelElement MappedElement { get; private set; }

		/// <summary>
		/// Gets the target the element is mapped onto.
		/// </summary>
		public IProjectElementMapTargetElement MappedTarget { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the mapping was created by the designer rather than by the user.
		/// </summary>
		public bool IsAutoCreated { get; set; }

		/// <summary>
		/// Gets the field mappings.
		/// </summary>
		public List<FieldMapping> FieldMappings { get; private set; }
		#endregion
	}
}
