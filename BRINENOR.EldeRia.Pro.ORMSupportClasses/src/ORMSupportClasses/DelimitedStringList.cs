using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
#if CF || SILVERLIGHT
using BRINENOR.EldeRia.Pro.ORMSupportClasses.CF;
#else
#endif

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Generalization of a list of strings that can be transformed into a delimited list by separating each item of it with the delimiter string
	/// supplied.
	/// </summary>
	public class DelimitedStringList : List<string>
	{
		#region Class Member Declarations
		private string _delimiter;
		private string _prefix;
		private string _suffix;
		private bool _appendDanglingDelimiter;
		#endregion

		#region Class Constructors

		/// <summary>
		/// Default CTor. 
		/// </summary>
		/// <param name="delimiter">The delimiter to use between the elements of the list.</param>
		public DelimitedStringList(string delimiter)
		{
			InitClass(delimiter);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="collection">Initial elements</param>
		/// <param name="delimiter">The delimiter to use between the elements of the list.</param>
		public DelimitedStringList(IEnumerable<string> collection, string delimiter)
			: base(collection)
		{
			InitClass(delimiter);
		}
		#endregion


		#region Methods
		/// <summary>
		/// Adds a string to this instance, formed with the format string supplied, which is used in string.Format together with the arguments supplied.
		/// </summary>
		/// <param name="formatString">The format string.</param>
		/// <param name="args">The args.</param>
		/// <returns>The string which was added.</returns>
		/// <example>DelimitedStringList.AddFormatted("{0} = @{0}", "aap"); will add the string 'aap = @aap' to the list.</example>
		public string AddFormatted(string formatString, params object[] args)
		{
			string valueToAdd = string.Format(formatString, args);
			this.Add(valueToAdd);
			return valueToAdd;
		}
		
		
		/// <summary>
		/// Returns the current string list as a delimited string
		/// </summary>
		/// <returns>elements of the list which _count elements as a delimited string, using the delimiter specified in the class.</returns>
		public override string ToString()
		{
			if(this.Count <= 0)
			{
				return string.Empty;
			}
			else
			{
				// have to append the prefix, suffix, the items and the delimiters between an item.
				StringBuilder toReturn = new StringBuilder();
				toReturn.Append(_prefix);
				toReturn.Append(string.Join(_delimiter, this.ToArray()));
				if(this.AppendDanglingDelimiter)
				{
					toReturn.Append(_delimiter);
				}
				toReturn.Append(_suffix);
				return toReturn.ToString();
			}
		}
		
		
		/// <summary>
		/// Sets a prefix and suffix for the list. These are output once when data is fetched with ToString(). Output of this
		/// instance set on a query fragments  object to output a list in a sql statement, for example a select list wrapped in parentheses.
		/// </summary>
		/// <param name="prefix">The prefix.</param>
		/// <param name="suffix">The suffix.</param>
		/// <returns></returns>
		public DelimitedStringList SetPrefixSuffix(string prefix, string suffix)
		{
			_prefix = prefix;
			_suffix = suffix;
			return this;
		}
		#endregion


		#region Class Private methods
		private void InitClass(string delimiter)
		{
			_delimiter = delimiter;
			_prefix = string.Empty;
			_suffix = string.Empty;
			_appendDanglingDelimiter = false;
		}
		#endregion
		

		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the delimiter to use when generating a string with ToString().
		/// </summary>
		public string Delimiter
		{
			get { return _delimiter; }
			set { _delimiter = value; }
		}


		/// <summary>
		/// Gets or sets the prefix to output once when ToString() is called if the list contains more than 0 elements.
		/// </summary>
		public string Prefix
		{
			get { return _prefix; }
			set { _prefix = value; }
		}


		/// <summary>
		/// Gets or sets the suffix to output once when ToString() is called if the list contains more than 0 elements.
		/// </summary>
		public string Suffix
		{
			get { return _suffix; }
			set { _suffix = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether [append dangling delimiter], i.e. the delimiter after the last item in the list.
		/// </summary>
		public bool AppendDanglingDelimiter
		{
			get { return _appendDanglingDelimiter; }
			set { _appendDanglingDelimiter = value; }
		}
		#endregion
	}
}
