// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The definition of a project element still to be created from a relational model element (its target).
	/// </summary>
	public class RawProjectElementDefinition
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="target">The target the element is created from and mapped onto.</param>
		/// <param name="elementType">The kind of element to create.</param>
		/// <param name="elementName">The name of the element to create.</param>
		/// <param name="targetHasAlreadyElementMapped">True if an element of this kind is already mapped onto the target.</param>
		public RawProjectElementDefinition(IProjectElementMapTargetElement target, ProjectElementType elementType, string elementName, bool targetHasAlreadyElementMapped)
		{
			this.Target = target;
			this.ElementType = elementType;
			this.ElementName = elementName;
			this.TargetHasAlreadyElementMapped = targetHasAlreadyElementMapped;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the target the element is created from and mapped onto.
		/// </summary>
		public IProjectElementMapTargetElement Target { get; private set; }

		/// <summary>
		/// Gets the kind of element to create.
		/// </summary>
		public ProjectElementType ElementType { get; private set; }

		/// <summary>
		/// Gets the name of the element to create.
		/// </summary>
		public string ElementName { get; private set; }

		/// <summary>
		/// Gets a value indicating whether an element of this kind is already mapped onto the target.
		/// </summary>
		public bool TargetHasAlreadyElementMapped { get; private set; }
		#endregion
	}
}
