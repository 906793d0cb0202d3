// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A unique constraint on one or more fields of an entity or value type.
	/// </summary>
	public partial class UniqueConstraint : IEnumerable<IFieldElementCore>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the constraint.</param>
		public UniqueConstraint(string name)
		{
			this.Name = name;
			this.Fields = new List<FieldElement>();
		}


		/// <summary>
		/// Gets an enumerator over the fields of this constraint.
		/// </summary>
		public IEnumerator<IFieldElementCore> GetEnumerator()
		{
			return this.Fields.Cast<IFieldElementCore>().GetEnumerator();
		}


		/// <summary>
		/// Gets an enumerator over the fields of this constraint.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the fields of this constraint.
		/// </summary>
		public List<FieldElement> Fields { get; private set; }
		#endregion
	}
}
