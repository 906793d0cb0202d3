using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector of an entity field value to a property of the projection result with the name specified.
	/// </summary>
	[Serializable]
	public class EntityPropertyProjector : IEntityPropertyProjector
	{
		#region Class Member Declarations
		private readonly IEntityFieldCore _projectionSource;
		private readonly string _projectedResultName;
		private Type _valueType;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="projectionSource">The field whose value is projected.</param>
		/// <param name="projectedResultName">The name of the projected value.</param>
		public EntityPropertyProjector(IEntityFieldCore projectionSource, string projectedResultName)
		{
			ArgumentVerifier.CantBeNull(projectionSource, "projectionSource");
			_projectionSource = projectionSource;
			_projectedResultName = projectedResultName;
			_valueType = projectionSource.DataType;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the field whose value is projected.
		/// </summary>
		public IEntityFieldCore ProjectionSource
		{
			get { return _projectionSource; }
		}

		/// <summary>
		/// Gets the name of the projected value.
		/// </summary>
		public string ProjectedResultName
		{
			get { return _projectedResultName; }
		}

		/// <summary>
		/// Gets or sets the type of the projected value; by default the field's type.
		/// </summary>
		public Type ValueType
		{
			get { return _valueType; }
			set { _valueType = value; }
		}
		#endregion
	}
}
