// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a field of a model element onto a field of the element's target.
	/// </summary>
	public partial class FieldMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="mappedFieldInstance">The field mapped.</param>
		/// <param name="mappedTarget">The target field it's mapped onto.</param>
		public FieldMapping(FieldElement mappedFieldInstance, IProjectElementFieldMapTargetElement mappedTarget)
		{
			this.MappedFieldInstance = mappedFieldInstance;
			this.MappedTarget = mappedTarget;
			mappedFieldInstance.RegisterMapping(this);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the field mapped.
		/// </summary>
		public FieldElement MappedFieldInstance { get; private set; }

		/// <summary>
		/// Gets the target field the field is mapped onto.
		/// </summary>
		public IProjectElementFieldMapTargetElement MappedTarget { get; private set; }

		/// <summary>
		/// Gets or sets the sequence which gives the target field its values on insert; null for none.
		/// </summary>
		public DBSequence SequenceToUse { get; set; }

		/// <summary>
		/// Gets or sets the type converter used between the field and the target field; null for none.
		/// </summary>
		public TypeConverterDefinition TypeConverterToUse { get; set; }
		#endregion
	}
}
