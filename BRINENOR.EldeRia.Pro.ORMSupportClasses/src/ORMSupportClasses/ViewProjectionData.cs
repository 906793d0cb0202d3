using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Contains all data which is to determine how the entity is projected on a view
	/// </summary>
	/// <typeparam name="TEntity">Type of the entity</typeparam>
	[Serializable]
	public class ViewProjectionData<TEntity> : IViewProjectionData
		where TEntity : class, IEntityCore
	{
		#region Class Member Declarations

		private List<IEntityPropertyProjector> _projectors;
		/// <summary>
		/// The filter and target type are fixed at construction, while projectors and
		/// AllowDuplicates can be changed afterwards.
		/// </summary>
		private readonly IPredicate _filter;
		private bool _allowDuplicates;
		private readonly Type _typeOfTargetEntity;

		#endregion


		#region Constructors

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="projectors">List of projectors, which determine the mappings of the view fields on the physical fields of the Entity</param>
		public ViewProjectionData(List<IEntityPropertyProjector> projectors)
			: this(projectors, null, true)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="projectors">List of projectors, which determine the mappings of the view fields on the physical fields of the Entity</param>
		/// <param name="filter">Additional filter to use for the view</param>
		/// <param name="allowDuplicates">Whether duplicates are allowed in the view</param>
		public ViewProjectionData(List<IEntityPropertyProjector> projectors, IPredicate filter, bool allowDuplicates)
		{
			_allowDuplicates = allowDuplicates;
			_projectors = projectors;
			_filter = filter;
			// The public constructors always take the target type from TEntity; only the internal
			// constructor can set a different one.
			_typeOfTargetEntity = typeof (TEntity);
		}


		/// <summary>
		/// Internal CTor. Don't check Entitytype, which is allowed because this is an internal CTor.
		/// </summary>
		/// <param name="projectors">List of projectors, which determine the mappings of the view fields on the physical fields of the Entity</param>
		/// <param name="filter">Additional filter to use for the view</param>
		/// <param name="allowDuplicates">Whether duplicates are allowed in the view</param>
		/// <param name="typeOfTargetEntity">The type of target entity.</param>
		internal ViewProjectionData(List<IEntityPropertyProjector> projectors, IPredicate filter, bool allowDuplicates, Type typeOfTargetEntity)
		{
			// The type passed in is stored without checking it against TEntity, so
			// TypeOfTargetEntity may differ from the generic argument when this constructor is
			// used.
			_allowDuplicates = allowDuplicates;
			_projectors = projectors;
			_filter = filter;
			_typeOfTargetEntity = typeOfTargetEntity;
		}

		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets or sets the projectors, which determine the mappings of the view fields on the physical fields of the Entity.
		/// </summary>
		/// <value>The projectors.</value>
		public List<IEntityPropertyProjector> Projectors
		{
			get { return _projectors; }
			set
			{
				// The list is stored by reference, not copied, so later changes to it by the
				// caller are visible through this instance.
				_projectors = value;
			}
		}


		/// <summary>
		/// Gets or sets whether duplicates are allowed in a view projection.
		/// </summary>
		/// <value>The whether duplicates are allowed in a view.</value>
		public bool AllowDuplicates
		{
			get { return _allowDuplicates; }
			set { _allowDuplicates = value; }
		}

		/// <summary>
		/// Gets the type of the target entity.
		/// </summary>
		/// <value>The type of the target entity.</value>
		public Type TypeOfTargetEntity
		{
			get { return _typeOfTargetEntity; }
		}

		/// <summary>
		/// Gets the additional filter for the view
		/// </summary>
		/// <value>The additional filter.</value>
		public IPredicate AdditionalFilter
		{
			get { return _filter; }
		}

		#endregion
	}
}
