using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A context: a set of entity objects which are tracked together.
	/// </summary>
	public class Context
	{
		#region Class Member Declarations
		private readonly Dictionary<Guid, IEntityCore> _entities = new Dictionary<Guid, IEntityCore>();
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public Context()
		{
			this.AllowRecursiveRemoval = true;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the entity specified to the context.
		/// </summary>
		/// <param name="toAdd">The entity.</param>
		public virtual void Add(IEntityCore toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			_entities[toAdd.ObjectID] = toAdd;
		}


		/// <summary>
		/// Removes the entity specified from the context.
		/// </summary>
		/// <param name="toRemove">The entity.</param>
		/// <summary>
		/// Adds the collection specified to this context: the collection's entities, and the entities fetched into it later, are in this context.
		/// </summary>
		/// <param name="toAdd">The collection.</param>
		public void Add(IEntityCollectionCore toAdd)
		{
			var participant = toAdd as IActiveContextParticipant;
			if(participant == null)
			{
				return;
			}
			participant.ActiveContext = this;
			foreach(object element in toAdd)
			{
				this.Add(element as IEntityCore);
			}
		}


		public virtual void Remove(IEntityCore toRemove)
		{
			if(toRemove == null)
			{
				return;
			}
			_entities.Remove(toRemove.ObjectID);
		}


		/// <summary>
		/// Called when the save of the entity specified was committed: a new entity is known by its object id from now on.
		/// </summary>
		/// <param name="savedEntity">The entity.</param>
		public void EntitySaveCommitted(IEntityCore savedEntity)
		{
			if(savedEntity != null)
			{
				_entities[savedEntity.ObjectID] = savedEntity;
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether removing an entity removes its related entities from the context as well.
		/// </summary>
		public bool AllowRecursiveRemoval { get; set; }
		#endregion
	}
}
