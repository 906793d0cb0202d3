namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Class contains a powerfull FK relationship store for logical FK relationships. This object can be used to bypass the 
	/// Change Relationship problem from other RAD tools.
	/// </summary>
	[Serializable]
	public class DBRelation : DBElementBase, IDBRelation
	{
		// members for this class
		private IDBForeignKeyConstraint _table1TableIntermediateFK;
		private IDBForeignKeyConstraint _tableIntermediateTable2FK;
		private IDBForeignKeyConstraint _table1Table2FK;
		private RelationType _relationType;

	
		/// <summary>
		/// Default CTor
		/// </summary>
		public DBRelation()
		{
			_table1TableIntermediateFK = null;
			_tableIntermediateTable2FK = null;
			_table1Table2FK = null;
			// A default-built relation is OneToOne with all keys null, so Table1, Table2 and
			// TableIntermediate return null until the keys are set.
			_relationType = RelationType.OneToOne;
		}


		/// <summary>
		/// CTor. Constructs a single 1m or 11 relationship.
		/// </summary>
		/// <param name="table1Table2FK">MANY side FK in relation</param>
		/// <param name="relationType">type of relation</param>
		public DBRelation(IDBForeignKeyConstraint table1Table2FK, RelationType relationType)
		{
			_table1Table2FK = table1Table2FK;
			_table1TableIntermediateFK = null;
			_tableIntermediateTable2FK = null;
			// The caller supplies the type. Passing ManyToMany here leaves the intermediate keys
			// null, and the table getters would then throw.
			_relationType = relationType;
		}


		/// <summary>
		/// CTor. Constructs a mm relation
		/// </summary>
		/// <param name="table1TableIntermediateFK">FK Constraint to Intermediate table in m:n relation</param>
		/// <param name="tableIntermediateTable2FK">FK Constraint from IT to other side of relation, 2nd table with PK</param>
		public DBRelation(IDBForeignKeyConstraint table1TableIntermediateFK, IDBForeignKeyConstraint tableIntermediateTable2FK)
		{
			_table1TableIntermediateFK = table1TableIntermediateFK;
			_tableIntermediateTable2FK = tableIntermediateTable2FK;
			_table1Table2FK = null;
			// The type is fixed to ManyToMany because both intermediate keys are given; the direct
			// key stays null.
			_relationType = RelationType.ManyToMany;
		}



		/// <summary>
		/// Access to RelationType property
		/// </summary>
		public RelationType Type
		{
			get { return _relationType; }
			set { _relationType = value; }
		}


		/// <summary>
		/// Access to member _table1TableIntermediateFK
		/// </summary>
		public IDBForeignKeyConstraint Table1TableIntermediateFK
		{
			get { return _table1TableIntermediateFK; }
			set { _table1TableIntermediateFK = value; }
		}


		/// <summary>
		/// Access to member _tableIntermediateTable2FK
		/// </summary>
		public IDBForeignKeyConstraint TableIntermediateTable2FK
		{
			get { return _tableIntermediateTable2FK; }
			set { _tableIntermediateTable2FK = value; }
		}


		/// <summary>
		/// Access to member _table1Table2FK
		/// </summary>
		public IDBForeignKeyConstraint Table1Table2FK
		{
			get { return _table1Table2FK; }
			set { _table1Table2FK = value; }
		}


		/// <summary>
		/// Read only property access to _table1 member. 
		/// This table is the PK side of a 1:1 or 1:m relationship. In a m:n relationship it's the FK side from the intermediate table.
		/// This field should be used in SQL queries as
		/// 
		///	Select * from Table1 [inner|left outer|right outer] join Table2 on Table1.somepk = Table2.somefk and...
		/// </summary>
		public IDBTable Table1
		{
			get
			{
				IDBTable toReturn = null;

				// The null guard needs only one of the two keys. If Type does not match the key
				// that is set, the switch reads a null key and throws.
				if(_table1Table2FK == null && _table1TableIntermediateFK == null)
				{
					// not setup yet, return null
					return null;
				}

				switch(Type)
				{
					case RelationType.ManyToMany:
						// Find parent table of the FK set of constraint 1
						toReturn = ((IDBTableField)(_table1TableIntermediateFK.PrimaryKeyFields[0])).ParentTable;
						break;		
					case RelationType.OneToOne:
					case RelationType.OneToMany:
						// Find parent table of the PK side of the 1:1 or 1:m
						toReturn = ((IDBTableField)(_table1Table2FK.PrimaryKeyFields[0])).ParentTable;
						break;
				}
				return toReturn;
			}
		}
		

		/// <summary>
		/// Read only property access to _table2 member. 
		/// This table is the FK side of a 1:1 or 1:m relationship. In a m:n relationship it's the PK side from the intermediate table.
		/// This field should be used in SQL queries as
		/// 
		///	Select * from Table1 [inner|left outer|right outer] join Table2 on Table1.somepk = Table2.somefk and...
		/// </summary>
		public IDBTable Table2
		{
			get	
			{
				IDBTable toReturn = null;

				if(_table1Table2FK == null && _tableIntermediateTable2FK == null)
				{
					// not setup yet, return null
					return null;
				}

				switch(Type)
				{
					case RelationType.ManyToMany:
						// Find parent table of the PK side of the many-many relation
						toReturn = ((IDBTableField)(_tableIntermediateTable2FK.PrimaryKeyFields[0])).ParentTable;
						break;		
					case RelationType.OneToOne:
					case RelationType.OneToMany:
						// Find parent table of the FK set of constraint 1
						toReturn = ((IDBTableField)(_table1Table2FK.ForeignKeyFields[0])).ParentTable;
						break;
				}
				return toReturn;
			}
		}


		/// <summary>
		/// Read only property access to _tableIntermediate member.
		/// This table is the intermediate table of a m:n relationship. This field should be used in SQL queries
		/// as follows:
		/// 
		///	Select * from Table1 [inner|left outer|right outer] join TableIntermediate on Table1.somepk = TableIntermediate.somefk and...
		///	[inner|left outer|right outer] join Table2 on TableIntermediate.somefk = Table2.somepk and...
		/// </summary>
		public IDBTable TableIntermediate
		{
			get	
			{
				IDBTable toReturn = null;

				if(_table1TableIntermediateFK == null && _tableIntermediateTable2FK == null)
				{
					// not setup yet, return null
					return null;
				}

				switch(Type)
				{
					case RelationType.ManyToMany:
						// Find parent table of any of the FK's, we'll use table1 (set of constraint 1)
						toReturn = ((IDBTableField)(_table1TableIntermediateFK.ForeignKeyFields[0])).ParentTable;
						break;		
					case RelationType.OneToOne:
					case RelationType.OneToMany:
						// not used.
						toReturn = null;
						break;
				}
				return toReturn;
			}
		}
	}
}
