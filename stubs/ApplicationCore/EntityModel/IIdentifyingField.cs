// Stand-in of the designer's application core (not among the sources): a field as the code generator reads it (entity
// fields, value type fields, typed view fields and stored procedure call parameters).
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field which can be part of the identifying fields of an entity.
	/// </summary>
	public interface IIdentifyingField : IFieldElementCore
	{
	}
}
