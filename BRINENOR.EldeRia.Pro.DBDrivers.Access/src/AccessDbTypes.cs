namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// The DB types of an MS Access database, as the AccessDBDriver indexes its type arrays with them.
	/// </summary>
	public enum AccessDbTypes
	{
		/// <summary>Byte (unsigned 8 bit integer)</summary>
		Byte,
		/// <summary>Currency</summary>
		Currency,
		/// <summary>Date/Time</summary>
		Date,
		/// <summary>Decimal</summary>
		Decimal,
		/// <summary>Double</summary>
		Double,
		/// <summary>Integer (16 bit)</summary>
		Integer,
		/// <summary>Long Integer (32 bit), also AutoNumber</summary>
		LongInteger,
		/// <summary>Memo (long text)</summary>
		Memo,
		/// <summary>OLE Object (binary)</summary>
		OleObject,
		/// <summary>Replication ID (GUID)</summary>
		ReplicationID,
		/// <summary>Single</summary>
		Single,
		/// <summary>Text (up to 255 characters)</summary>
		Text,
		/// <summary>Yes/No</summary>
		YesNo
	}
}
