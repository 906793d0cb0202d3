namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Abstract base class of the elements contained in a schema: tables, views, stored procedures, table valued functions and sequences.
	/// </summary>
	public abstract class DBSchemaElement : DBElementBase, IExcludable
	{
		#region Class Member Declarations
		private string _name;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DBSchemaElement"/> class.
		/// </summary>
		/// <param name="containingSchema">The schema containing this element. Can be null.</param>
		protected DBSchemaElement(DBSchema containingSchema)
		{
			this.ContainingSchema = containingSchema;
			this._name = string.Empty;
		}


		#region Class Method Declarations
		/// <summary>
		/// Excludes this element from the schema containing it: the schema removes it and marks it as removed. Does nothing if there's no
		/// containing schema.
		/// </summary>
		public void Exclude()
		{
			if(this.ContainingSchema == null)
			{
				return;
			}
			this.ContainingSchema.ExcludeContainedElement(this);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the schema containing this element.
		/// </summary>
		public DBSchema ContainingSchema { get; set; }


		/// <summary>
		/// Gets or sets the name of this element. Raises PropertyChanged for Name when the value changes outside deserialization.
		/// </summary>
		public virtual string Name
		{
			get { return this._name; }
			set
			{
				if(this._name == value)
				{
					return;
				}
				this._name = value;
				if(!this.Deserializing)
				{
					this.OnPropertyChanged(nameof(Name));
				}
			}
		}


		/// <summary>
		/// Gets the full name of this element: the schema owner and the name, separated by a '.', or just the name if there's no schema.
		/// </summary>
		public override string FullName
		{
			get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.SchemaOwner + "." + this.Name; }
		}


		/// <summary>
		/// Gets the full name of this element prefixed with the catalog name and a '.', if the element is part of a schema in a catalog.
		/// </summary>
		public string FullNameWithCatalog
		{
			get
			{
				if((this.ContainingSchema == null) || (this.ContainingSchema.ParentCatalog == null))
				{
					return this.FullName;
				}
				return this.ContainingSchema.ParentCatalog.CatalogName + "." + this.FullName;
			}
		}


		/// <summary>
		/// Gets the full name of this element for xml: schema owner and name separated by ':', without the catalog. Field names in xml
		/// (schema:table:field) rely on this form.
		/// </summary>
		public override string FullNameForXml
		{
			get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.SchemaOwner + ":" + this.Name; }
		}


		/// <summary>
		/// Gets the full name of this element for xml including the catalog name: catalog:schema:name.
		/// </summary>
		public override string FullNameForXmlWithCatalog
		{
			get
			{
				if((this.ContainingSchema == null) || (this.ContainingSchema.ParentCatalog == null))
				{
					return this.FullNameForXml;
				}
				return this.ContainingSchema.ParentCatalog.CatalogName + ":" + this.FullNameForXml;
			}
		}
		#endregion
	}
}
