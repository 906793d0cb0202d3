// Stand-in of the designer's application core (not among the sources): the members of fields the code generator and the
// TDL interpreter call.
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field: the members the code generator uses.
	/// </summary>
	public partial class FieldElement : IIdentifyingField
	{
		#region Class Member Declarations
		private OutputSettingValues _outputSettingValues;
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets whether the field is a foreign key field of a relationship of its entity.
		/// </summary>
		public bool IsForeignKeyField
		{
			get
			{
				var entity = this.ContainingElement as EntityDefinition;
				return (entity != null) && entity.GetAllRelationshipsContainingFkField(this).Any();
			}
		}

		/// <summary>
		/// Gets the output setting values of the field.
		/// </summary>
		public OutputSettingValues OutputSettingValues
		{
			get { return _outputSettingValues ?? (_outputSettingValues = new OutputSettingValues()); }
		}
		#endregion
	}
}
