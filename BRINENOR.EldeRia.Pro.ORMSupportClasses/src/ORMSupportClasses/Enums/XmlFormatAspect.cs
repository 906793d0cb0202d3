namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Aspects of the XML format used when entities are written to XML or read from it.
	/// </summary>
	[System.FlagsAttribute]
	public enum XmlFormatAspect
	{
		/// <summary>Verbose format, no aspects.</summary>
		None=0,
		/// <summary>Compact format of version 2.0 (element names are the field and entity names).</summary>
		Compact20=1,
		/// <summary>Dates are written in the xml datatype format instead of as ticks.</summary>
		DatesInXmlDataType=2,
		/// <summary>Multi-line text is written in CDATA blocks.</summary>
		MLTextInCDataBlocks=4,
		/// <summary>Compact format of version 2.5, which is read and written with an XmlReader / XmlWriter.</summary>
		Compact25=8
	}
}
