using System;
using BRINENOR.EldeRia.Pro.Core.Xml;

namespace BRINENOR.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// Marks a property as usable in a filter on the elements of its type. The ordinal gives the position of the property
	/// in the list of filterable properties.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class AllowInFilterAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AllowInFilterAttribute"/> class, usable in any filter, with no ordinal.
		/// </summary>
		public AllowInFilterAttribute()
			: this(-1)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="AllowInFilterAttribute"/> class, usable in any filter.
		/// </summary>
		/// <param name="ordinal">The position of the property in the list of filterable properties.</param>
		public AllowInFilterAttribute(int ordinal)
		{
			this.Ordinal = ordinal;
			this.FilterType = AllowedFilterType.Generic;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="AllowInFilterAttribute"/> class, with no ordinal.
		/// </summary>
		/// <param name="filterType">The type of filter the property is usable in.</param>
		public AllowInFilterAttribute(AllowedFilterType filterType)
			: this(-1)
		{
			this.FilterType = filterType;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="AllowInFilterAttribute"/> class, usable in any filter in the XML
		/// context specified, with no ordinal.
		/// </summary>
		/// <param name="xmlContext">The XML context the property is usable in.</param>
		public AllowInFilterAttribute(EldeRiaXmlContext xmlContext)
			: this(-1)
		{
			this.XmlContext = xmlContext;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the position of the property in the list of filterable properties, -1 if not specified.
		/// </summary>
		public int Ordinal { get; private set; }

		/// <summary>
		/// Gets the type of filter the property is usable in.
		/// </summary>
		public AllowedFilterType FilterType { get; private set; }

		/// <summary>
		/// Gets the XML context the property is usable in, if specified.
		/// </summary>
		public EldeRiaXmlContext? XmlContext { get; private set; }
		#endregion
	}
}
