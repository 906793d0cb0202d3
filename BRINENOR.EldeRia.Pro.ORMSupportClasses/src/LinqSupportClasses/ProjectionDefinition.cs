using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Base class for all projection definition classes, which define (aggregate) projections, e.g. singular-value projections, tuple projections, anonymous type projections
	/// (aka: projection into a new object dynamically create type (not yet supported by EldeRia Pro)), group by projections, singular entity projection, etc. 
	/// </summary>
	public abstract class ProjectionDefinition
	{
		/// <summary>
		/// Gets the type of the projection
		/// </summary>
		public ProjectionType TypeOfProjection
		{
			get { return _typeOfProjection; }
		}
		#region Class Member Declarations

		/// <summary>
		/// Set only through InitClass, so a subclass that never calls it keeps the enum's default
		/// value.
		/// </summary>
		private ProjectionType _typeOfProjection;
				#endregion

		/// <summary>
		/// Initializes the class
		/// </summary>
		/// <param name="typeOfProjection">The type of projection.</param>
		protected void InitClass(ProjectionType typeOfProjection)
		{
			_typeOfProjection = typeOfProjection;
		}
	}
}
