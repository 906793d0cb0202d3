// Stand-in of the designer's application core (not among the sources): a parameter of a stored procedure call.
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls
{
	/// <summary>
	/// A parameter of a stored procedure call (its direction is the field's Direction).
	/// </summary>
	public class SPCallParameterDefinition : FieldElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="fieldType">The type of the parameter.</param>
		public SPCallParameterDefinition(string name, IFieldType fieldType) : base(name, fieldType)
		{
		}
	}
}
