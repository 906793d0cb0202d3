// Stand-in of the designer's application core (not among the sources): the members of normal (1:1, 1:n, m:1)
// relationships the code generator and the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A normal relationship: the members the code generator uses.
	/// </summary>
	public partial class NormalRelationshipEdge
	{
		/// <summary>
		/// Gets the FK side's fields of the relationship as text: their names, separated by ", " (or concatenated).
		/// </summary>
		/// <param name="useDelimiter">If true the names are separated by ", ".</param>
		public string GetFkFieldsAsStringFromFkSide(bool useDelimiter)
		{
			return string.Join(useDelimiter ? ", " : string.Empty, this.GetFkFieldsFromFkSide().Select(f => f.Name));
		}


		/// <summary>
		/// Gets the PK side's fields of the relationship as text: their names, separated by ", " (or concatenated).
		/// </summary>
		/// <param name="useDelimiter">If true the names are separated by ", ".</param>
		public string GetPkFieldsAsStringFromPkSide(bool useDelimiter)
		{
			return string.Join(useDelimiter ? ", " : string.Empty, this.GetPkFieldsFromPkSide().Select(f => f.Name));
		}


		/// <summary>
		/// Gets the pairs of PK field and FK field.
		/// </summary>
		public IEnumerable<Pair<IFieldElementCore, IFieldElementCore>> GetPkFkFieldPairs()
		{
			return this.FieldRelationships.Select(r => new Pair<IFieldElementCore, IFieldElementCore>(r.PkField, r.FkField)).ToList();
		}


		/// <summary>
		/// Gets the FK field assigned to a PK field (null if none).
		/// </summary>
		public IFieldElementCore GetFkFieldAssignedToPkField(IFieldElementCore pkField)
		{
			return this.FieldRelationships.Where(r => r.PkField == pkField).Select(r => r.FkField).FirstOrDefault();
		}


		/// <summary>
		/// Gets the PK field assigned to an FK field (null if none).
		/// </summary>
		public IFieldElementCore GetPkFieldAssignedToFkField(IFieldElementCore fkField)
		{
			return this.FieldRelationships.Where(r => r.FkField == fkField).Select(r => r.PkField).FirstOrDefault();
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the navigator of the FK side entity.
		/// </summary>
		public string NavigatorFkSide
		{
			get { return this.StartEntityIsPkSide ? this.EndEntityNavigator : this.StartEntityNavigator; }
		}
		#endregion
	}
}
