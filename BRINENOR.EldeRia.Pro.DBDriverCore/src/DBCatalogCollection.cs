namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters;
	using System.Globalization;



	/// <summary>
	/// This class contains DBCatalog objects and provides easy access functionality to retrieve them.
	/// </summary>
	[Serializable]
	public class DBCatalogCollection : System.Collections.ArrayList, ISerializable
	{
		// _deserializing is used to determine if we're deserializing runtime or not. It's used to determine if we have to
		// raise the CollectionChanged event or not.
		private bool _deserializing;

		// event definitions

		/// <summary>Event which is raised when a DBCatalog object inside this collection signals that its schemacollection has changed.</summary>
		public event System.EventHandler CatalogChanged;
		/// <summary>Event which is raised when catalogs are added / removed from this collection.</summary>
		public event System.EventHandler CollectionChanged;


		/// <summary>
		/// CTor
		/// </summary>
		public DBCatalogCollection() 
		{
		}




		/// <summary>
		/// This constructor is the serialization constructor, invoked by .NET runtime to construct the object from serialized state.
		/// </summary>
		/// <param name="info">The serializationinfo to read the serialized data from.</param>
		/// <param name="context">context info.</param>
		public DBCatalogCollection(SerializationInfo info, StreamingContext context)
		{
			// Set before any Add call so that rebuilding the list raises no CollectionChanged
			// event; the finally block clears it even if a catalog fails to load.
			_deserializing = true;
			try
			{
				// A missing count reads as 0, so an empty or foreign payload yields an empty
				// collection instead of throwing.
				int amountCatalogs = GeneralUtils.InfoGetInt32(info, "AmountCatalogs");
				for(int i=0;i<amountCatalogs;i++)
				{
					// Entries are keyed "Catalog:0", "Catalog:1", and so on, matching
					// GetObjectData. An entry that cannot be read comes back null and is skipped,
					// so the result may hold fewer catalogs than the stored count.
					object deserializedCatalog = GeneralUtils.InfoGetValue(info, "Catalog:" + i, typeof(IDBCatalog));
					if(deserializedCatalog != null)
					{
						// Add casts to DBCatalog and hooks the schema-changed handler, so every
						// deserialized catalog must be a DBCatalog, not just an IDBCatalog.
						this.Add(deserializedCatalog);
						IDBCatalog toAddCatalog = (IDBCatalog)deserializedCatalog;
						((DBCatalog)toAddCatalog).WireSchemaEvents();

						// iterate over the contained schemas and set the object's parent catalog if that one's not set already.
						foreach(IDBSchema schemaToCheck in toAddCatalog.DBSchemas.Values)
						{
							// Existing parent links are kept; only schemas that came back without
							// a parent are pointed at the catalog that holds them.
							if(schemaToCheck.ParentCatalog == null)
							{
								schemaToCheck.ParentCatalog = toAddCatalog;
							}
						}
					}
				}
			}
			finally
			{
				_deserializing = false;
			}
		}



		/// <summary>
		/// Overrides the Add method from the ArrayList class to construct type safety.
		/// </summary>
		/// <param name="toAdd">object to add to the collection</param>
		/// <returns>The object added.</returns>
		public override int Add(object toAdd) 
		{
			((DBCatalog)toAdd).DBCatalogSchemaChanged += new System.EventHandler(this.OnCatalogSchemaChanged);
			// The handler is attached before the base Add, so a non-DBCatalog object throws on the
			// cast and is never stored.
			int toReturn = base.Add(toAdd);
			if(!_deserializing)
			{
				OnCollectionChanged(toAdd);
			}
			return toReturn;
		}


		/// <summary>
		/// Returns true if a catalog with the name catalogName is present in this collection.
		/// </summary>
		/// <param name="catalogName">The name of the catalog to search for.</param>
		/// <returns>True if the catalog with the specified name is present, false otherwise.</returns>
		public bool ContainsName(string catalogName)
		{
			bool toReturn = false;
			for(int i=0; i < this.Count; i++)
			{
				// Names compare case-insensitively with invariant casing, so "Sales" and "SALES"
				// match. A null catalogName throws on ToLower unless the collection is empty.
				if(this[i].CatalogName.ToLower(CultureInfo.InvariantCulture) == catalogName.ToLower(CultureInfo.InvariantCulture))
				{
					toReturn = true;
					break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Overrides the Remove method from the ArrayList class to obtain type safety.
		/// </summary>
		/// <param name="toRemove">object to remove from the collection</param>
		public override void Remove(object toRemove) 
		{
			((DBCatalog)toRemove).DBCatalogSchemaChanged -= new System.EventHandler(this.OnCatalogSchemaChanged);
			// Unhooking first means a catalog that is no longer held raises no more CatalogChanged
			// events through this collection.
			base.Remove(toRemove);
			if(!_deserializing)
			{
				OnCollectionChanged(toRemove);
			}
		}


		/// <summary>
		/// Removes the catalog with name catalogName from this collection
		/// </summary>
		/// <param name="catalogName">Catalog with name catalogName to remove</param>
		public virtual void Remove(string catalogName)
		{
			// This overload goes through Remove(object), so the catalog's schema-changed handler
			// is detached and a CollectionChanged event is raised.
			IDBCatalog toRemove = this.GetCatalogByName(catalogName);
			if(toRemove != null)
			{
				this.Remove((object)toRemove);
			}
		}


		/// <summary>
		/// Gets a catalog with name catalogName.
		/// </summary>
		/// <param name="catalogName">The name of the catalog to retrieve.</param>
		/// <returns>The requested catalog object, or null if not found.</returns>
		public IDBCatalog GetCatalogByName(string catalogName)
		{
			IDBCatalog toReturn = null;
			for(int i=0; i < this.Count; i++)
			{
				// Matching follows the same rule as ContainsName. With duplicate names, the first
				// one in list order is returned.
				if(this[i].CatalogName.ToLower(CultureInfo.InvariantCulture) == catalogName.ToLower(CultureInfo.InvariantCulture))
				{
					toReturn = this[i];
					break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Constructs a serialization object for this object, containing serialized data.
		/// </summary>
		/// <param name="info">The serialization object supplied by the .NET runtime which we'll use to fill with the serialized data from this object.</param>
		/// <param name="context">The streaming context for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The count is written first because the deserializing constructor reads it to know
			// how many indexed "Catalog:i" keys to look for.
			info.AddValue("AmountCatalogs", this.Count);
			for(int i=0;i<this.Count; i++)
			{
				// serialize catalog to stream.
				info.AddValue("Catalog:"+i, this[i], typeof(IDBCatalog));
			}
		}		


		/// <summary>
		/// This method will check if there are views available in the current catalogs in this collection,
		/// which are 'real' views, thus not system type views.
		/// </summary>
		/// <returns>True if there are real views present, false otherwise.</returns>
		public bool CheckIfCatalogsContainViews()
		{
			// init var, found is used to stop the recursive search
			bool toReturn = false;
			// loop thru the catalogs
			foreach(IDBCatalog catalogToCheck in this)
			{
				// based on schemaview presence
				int j;
				// The !toReturn condition stops the schema scan as soon as a real view is found in
				// any schema.
				for(j=0;j<catalogToCheck.DBSchemas.Count && !toReturn; j++)
				{
					IDBSchema toCheck = (IDBSchema) catalogToCheck.DBSchemas.GetByIndex(j);

					// check if this schema contains views. 
					if(toCheck.Views.Count > 0)
					{
						// check if the view found is a system view or not. (use the view's flag)
						for(int k = 0; k < toCheck.Views.Count; k++)
						{
							// System views do not count. A schema that holds only system views
							// adds nothing to the result.
							if(!((IDBView)toCheck.Views.GetByIndex(k)).IsSystemView)
							{
								toReturn = true;
								break;
							}
						}
					}
				}
				
				// check for found==true to exit this loop if present.
				if(toReturn)
				{
					// This exits the catalog loop. The inner break only leaves the view loop.
					break;
				}
			}
			return toReturn;
		}
		

		/// <summary>
		/// This method will check if there are stored procedures available in the current catalog,
		/// taking parameter checkType's value into account.
		/// </summary>
		/// <param name="checkType">the ProcCheckType type value which is used to determine the search for stored procedures.
		/// If ProcCheckType.Retrieval is supplied, only sprocs which are able to retrieve data (I.E. have resultset defs) are returned. This is mostly
		/// used for retrieval algorithms. Otherwise all found stored procedures are checked.</param>
		/// <returns>True if there are procedures, false otherwise.</returns>
		public bool CheckIfCatalogsContainStoredProcedures(ProcCheckType checkType)
		{
			// init var, found is used to stop the recursive search.
			bool toReturn = false;
			// loop thru the catalogs
			foreach(IDBCatalog catalogToCheck in this)
			{
				// based on sprocpresence
				int j;
				// The !toReturn condition ends the schema scan once a matching procedure has been
				// found.
				for(j=0;j<catalogToCheck.DBSchemas.Count && !toReturn; j++)
				{
					IDBSchema toCheck = (IDBSchema) catalogToCheck.DBSchemas.GetByIndex(j);

					// check if this schema contains sprocs.
					if(toCheck.StoredProcedures.Count > 0)
					{
						// check if we have to check on retrieval procs, or an existence check is enough
						if(checkType == ProcCheckType.Retrieval)
						{
							// check if the stored procedure found returns a dataset, if so, set found to true. Since sprocs are now used for delete / update / insert 
							// queries, we have to make sure the sprocs do return something, otherwise they're no use.
							for(int z = 0; z < toCheck.StoredProcedures.Count; z++)
							{
								IDBStoredProcedure storedProcToCheck = (IDBStoredProcedure)toCheck.StoredProcedures.GetByIndex(z);
								// In Retrieval mode, only a procedure that declares at least one
								// resultset counts. Procedures with zero resultsets are passed
								// over.
								if(storedProcToCheck.AmountResultsets > 0)
								{
									toReturn = true;
									break;
								}
							}
						}
						else
						{
							// no retrieval check, a sproc was found already, so return true. Stop searching, we found one already.
							toReturn = true;
							// In every other mode, one non-empty procedure list in any schema is
							// enough to return true.
							break;
						}
					}
				}
				
				// check for found==true to exit this loop if present.
				if(toReturn)
				{
					break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves all tables with no primary key from all DBSchema objects contained within all DBCatalog objects in this collection. 
		/// </summary>
		/// <returns>A collection type object with all IDBTable objects which have no primary key constraints defined. Please cast back to an IDBTable type object
		/// to get it back as a correct object.</returns>
		public ArrayList GetTablesWithoutKeys()
		{
			ArrayList toReturn = new ArrayList();
			// iterate over the catalogs and their dbschema objects
			foreach(IDBCatalog catalogToUse in this)
			{
				foreach(IDBSchema schemaToUse in catalogToUse.DBSchemas.Values)
				{
					//iterate over the tables in the schema
					foreach(IDBTable tableToCheck in schemaToUse.Tables.Values)
					{
						// A table counts as keyless when its primary key list is empty; the <=
						// also treats a negative count as empty.
						if(tableToCheck.PrimaryKeyFields.Count <= 0)
						{
							toReturn.Add(tableToCheck);
						}
					}
				}
			}
			return toReturn;
		}

	
		/// <summary>
		/// Handles the schema changed event of a catalog in this collection
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="eventArgs">Event arguments</param>
		private void OnCatalogSchemaChanged(object sender, EventArgs eventArgs)
		{
			// fire the CatalogChanged event
			if(this.CatalogChanged != null)
			{
				// The catalog that changed is passed on as the sender, not this collection, so
				// handlers can tell which catalog fired.
				this.CatalogChanged(sender, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Gets called when the collection has been changed, either by addition or removal of a catalog object.
		/// </summary>
		/// <param name="sender">Event sender</param>
		private void OnCollectionChanged(object sender)
		{
			if(this.CollectionChanged != null)
			{
				// The catalog that was added or removed is passed as the sender, so handlers see
				// the item, not the collection.
				this.CollectionChanged(sender, EventArgs.Empty);
			}
		}


		/// <summary>
		/// indexer, returns a IDBCatalog type
		/// </summary>
		public new IDBCatalog this[int index] 
		{
			get 
			{
				return ((IDBCatalog)(base[index]));
			}
			set 
			{
				// The setter bypasses Add, so a catalog stored here gets no schema-changed handler
				// and raises no CollectionChanged event.
				base[index] = value;
			}
		}
	}
}
