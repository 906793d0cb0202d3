// Stand-in of the designer's application core (not among the sources): a model view (a diagram of part of the entity
// model), as far as the code generator reads it.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews
{
	/// <summary>
	/// A view on part of the entity model.
	/// </summary>
	public class ModelView
	{
		/// <summary>Gets / sets the name.</summary>
		public string Name { get; set; }
	}
}
