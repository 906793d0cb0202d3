// Stand-in of the designer's application core (not among the sources): the project serializer, written from its callers (the project importer).
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Writes project elements as XML through the writer it is created with.
	/// </summary>
	public class ProjectSerializer
	{
		/// <summary>
		/// Creates a new serializer over the writer specified.
		/// </summary>
		/// <param name="writer">The writer to write to.</param>
		public ProjectSerializer(XmlWriter writer)
		{
			this.Writer = writer;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the writer the serializer writes to.
		/// </summary>
		public XmlWriter Writer { get; private set; }
		#endregion
	}
}
