// Stand-in of the designer's application core (not among the sources): the members of typed lists the code generator and
// the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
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
		public MappableFieldWrapper MappedFieldWrapper
		{
			get { return new MappableFieldWrapper(null, this.MappedFieldInstance); }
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
