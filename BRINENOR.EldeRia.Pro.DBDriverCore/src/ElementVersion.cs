namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// This class is used to provide versioning information for DBCatalog or DBElementBase derived objects.
	/// This information can be used to determine a difference between two catalogs or to detect outdated data
	/// stored in persisting memory. 
	/// </summary>
	[Serializable]
	public class ElementVersion
	{
		/// <summary>
		/// A unique GUID value which can be used to identify different versions of a catalog element base derived object.
		/// </summary>
		private Guid _versionID;

		/// <summary>
		/// The date/time value when the element was instantiated to correspond to an element in a db
		/// </summary>
		private DateTime _creationDate;

		/// <summary>
		/// Date and time value when an element is changed by hand by the developer or programmatically.
		/// </summary>
		private DateTime _lastChangedDate;


		/// <summary>
		/// Constructor, initializes the creation date and last change date to the current date and time.
		/// </summary>
		public ElementVersion()
		{
			// Each instance gets a new identity at construction. Only this constructor assigns it,
			// and no member changes it afterwards.
			_versionID = Guid.NewGuid();
			// Both dates use local time, so creation and last-changed dates start out at almost
			// the same moment.
			_creationDate = DateTime.Now;
			_lastChangedDate = DateTime.Now;
		}


		/// <summary>
		/// Marks the element as modified. This results in a refresh of the _lastChangedDate
		/// member.
		/// </summary>
		public void MarkAsChanged()
		{
			// Only the last-changed date moves; the creation date and VersionID stay as first set.
			_lastChangedDate = DateTime.Now;
		}


		/// <summary>
		/// Specialized ToString implementation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The dates use a fixed pattern with four fractional-second digits, so changes less
			// than a second apart can still be told apart.
			return string.Format("VersionID: {0}. Created on: {1}. Last modified on: {2}", _versionID.ToString(), _creationDate.ToString("dd-MMM-yyyy. HH:mm:ss.ffff"), _lastChangedDate.ToString("dd-MMM-yyyy. HH:mm:ss.ffff"));
		}


		/// <summary>
		/// Read only access to VersionID member
		/// </summary>
		public Guid VersionID
		{
			get { return _versionID; }
		}


		/// <summary>
		/// Read only access to LastChangedDate member.
		/// </summary>
		public DateTime LastChangedDate
		{
			get { return _lastChangedDate; }
		}


		/// <summary>
		/// Read only access to CreationDate member.
		/// </summary>
		public DateTime CreationDate
		{
			get { return _creationDate; }
		}
	}
}
