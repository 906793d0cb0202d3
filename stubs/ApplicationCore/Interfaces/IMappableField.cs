// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// A field which can be mapped onto a target field, alone or as a step in a path of value-typed fields.
	/// </summary>
	public interface IMappableField
	{
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		string Name { get; }
	}
}
