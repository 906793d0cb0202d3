using System;
using System.Xml.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Extended <see cref="ExpressionElement{T}"/> class which carries an additional field for SqlParameter information if the passed in contents is a value.
	/// </summary>
	[Serializable]
	public class ExpressionFieldElement : ExpressionElement<IEntityFieldCore>, IExpressionFieldElement
	{
		#region Class Member Declarations
		/// <summary>
		/// This is not written by the inherited WriteXml, so it does not survive an XML round trip
		/// and must be set again after reading.
		/// </summary>
		private IFieldPersistenceInfo _persistenceInfo;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public ExpressionFieldElement() : base()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfContents">Type of the value.</param>
		/// <param name="contents">The contents.</param>
		/// <param name="persistenceInfo">The persistence info.</param>
		public ExpressionFieldElement(ExpressionElementType typeOfContents, IEntityFieldCore contents, IFieldPersistenceInfo persistenceInfo) : base(typeOfContents, contents)
		{
			// May be null; only the contents and type are passed to the base element.
			_persistenceInfo = persistenceInfo;
		}
		
		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the persistence info object referred to by this field. When the Contents are/ref a value
		/// this field serves to indicate _its_ field information, e.g. to prepare a SQL DBParameter object.
		/// </summary>
		public IFieldPersistenceInfo PersistenceInfo
		{
			get {return _persistenceInfo;}
			set {_persistenceInfo= value;}
		}
		#endregion
	}
}
