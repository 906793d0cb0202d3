// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// The core of a field of a model element, as unique constraints and field paths refer to it.
	/// </summary>
	public interface IFieldElementCore
	{
		/// <summary>
		/// Gets the name of the field.
		/// </summary>
		string Name { get; }
	}
}
