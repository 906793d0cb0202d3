using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper class to capture query fragments to be used with generating queries. Contains all supported query fragment types.
	/// </summary>
	public class QueryFragments
	{
		#region Class Member Declarations
		/// <summary>
		/// Items are kept in insertion order, and ToString renders them in that order, so the order
		/// of the Add calls is the order of the text.
		/// </summary>
		private readonly List<ValuePair<QueryFragmentType, object>> _queryFragments;
		private readonly string _delimiter;
		private string _prefix, _suffix;
		#endregion


		/// <summary>
		/// Enum which defines all possible query fragment types
		/// </summary>
		private enum QueryFragmentType
		{
			/// <summary>
			/// The kind is stored with each item, but ToString ignores it and only calls ToString
			/// on the stored object.
			/// </summary>
			StringFragment,
			CommaStringList,
			SemiColonStringList,
			SpaceStringList,
			QueryFragments,
			StringPlaceHolder
		}


		/// <summary>
		/// CTor
		/// </summary>
		public QueryFragments() : this(" ", 8)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="delimiter">The delimiter to place between the fragments.</param>
		public QueryFragments(string delimiter) : this(delimiter, 8)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="delimiter">The delimiter to place between the fragments.</param>
		/// <param name="capacity">The initial capacity.</param>
		public QueryFragments(string delimiter, int capacity)
		{
			// Readonly: the list instance never changes, only its contents.
			_queryFragments = new List<ValuePair<QueryFragmentType, object>>(capacity);
			_delimiter = delimiter ?? string.Empty;
			_prefix = string.Empty;
			_suffix = string.Empty;
		}


		/// <summary>
		/// Adds the fragments specified, each as a separate fragment.
		/// </summary>
		/// <param name="fragments">The fragments.</param>
		public void AddFragments(params string[] fragments)
		{
			foreach(string fragment in fragments)
			{
				this.AddFragment(fragment);
			}
		}


		/// <summary>
		/// Adds the fragments specified as one fragment: they're concatenated without delimiter.
		/// </summary>
		/// <param name="fragments">The fragments.</param>
		/// <returns>the fragment added</returns>
		public string AddStringFragmentsAsSingleUnit(params string[] fragments)
		{
			return this.AddFragment(string.Concat(fragments));
		}


		/// <summary>
		/// Adds a new QueryFragments object whose fragments are separated by ', '.
		/// </summary>
		/// <param name="bracketSurrounded">if true, the fragments are surrounded with brackets '()'</param>
		/// <param name="capacity">The initial capacity.</param>
		/// <returns>the QueryFragments object added, to which the caller can add fragments</returns>
		public QueryFragments AddCommaDelimitedQueryFragments(bool bracketSurrounded, int capacity)
		{
			QueryFragments toReturn = new QueryFragments(", ", capacity);
			if(bracketSurrounded)
			{
				toReturn.Prefix = "(";
				toReturn.Suffix = ")";
			}
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.QueryFragments, toReturn));
			return toReturn;
		}


		/// <summary>
		/// Adds a new QueryFragments object whose fragments are separated by the delimiter specified.
		/// </summary>
		/// <param name="delimiter">The delimiter.</param>
		/// <returns>the QueryFragments object added, to which the caller can add fragments</returns>
		public QueryFragments AddDelimitedQueryFragments(string delimiter)
		{
			QueryFragments toReturn = new QueryFragments(delimiter);
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.QueryFragments, toReturn));
			return toReturn;
		}


		/// <summary>
		/// Adds the place holder.
		/// </summary>
		/// <returns>StringPlaceHolder object which can be used to add a string value later. Can be useful in case query generation code generates
		/// sub-pieces of the query (e.g. the 'where' part) before the rest of the query is generate. In that case this placeholder can be
		/// used to append this query fragment to the main list.</returns>
		public StringPlaceHolder AddPlaceHolder()
		{
			// The placeholder's position is fixed now, while its text can be filled later, so a
			// part such as a filter can be built after the parts that follow it.
			var placeHolder = new StringPlaceHolder();
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.StringPlaceHolder, placeHolder));
			return placeHolder;
		}

		/// <summary>
		/// Adds a string fragment to this list.
		/// </summary>
		/// <param name="fragment">The fragment.</param>
		/// <returns>the fragment added</returns>
		public string AddFragment(string fragment)
		{
			// A null fragment is still stored and counted, but ToString skips it.
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.StringFragment, fragment));
			return fragment;
		}

		
		/// <summary>
		/// Adds a string fragment using the string.Format method.
		/// </summary>
		/// <param name="formatString">The format string.</param>
		/// <param name="args">The args.</param>
		/// <returns>the fragment added</returns>
		public string AddFormatted(string formatString, params object[] args)
		{
			// string.Format throws FormatException when the format refers to more arguments than
			// are given.
			return this.AddFragment(string.Format(formatString, args));
		}


		/// <summary>
		/// Adds a delimited fragment to be used which has elements of the list seperated by ', '
		/// </summary>
		/// <param name="bracketSurrounded">if true, will surround the fragment with brackets '()'</param>
		/// <returns>DelimitedStringList object to which caller can add more string elements.</returns>
		public DelimitedStringList AddCommaFragmentList(bool bracketSurrounded)
		{
			// Commas are used with no trailing delimiter.
			return AddCommaFragmentList(bracketSurrounded, false);
		}
		

		/// <summary>
		/// Adds a delimited fragment to be used which has elements of the list seperated by ', '
		/// </summary>
		/// <param name="bracketSurrounded">if true, will surround the fragment with brackets '()'</param>
		/// <param name="appendDanglingDelimiter">if true, will append a dangling delimiter, i.e. a delimiter after the last element in the list.</param>
		/// <returns>DelimitedStringList object to which callre can add more string elements.</returns>
		public DelimitedStringList AddCommaFragmentList(bool bracketSurrounded, bool appendDanglingDelimiter)
		{
			// For example, items "a" and "b" with brackets give "(a, b)"; with the dangling
			// delimiter they give "(a, b, )".
			return AddDelimitedString(", ", QueryFragmentType.CommaStringList, bracketSurrounded, appendDanglingDelimiter);
		}


		/// <summary>
		/// Adds a delimited fragment to be used which has elements of the list seperated by ';'
		/// </summary>
		/// <param name="bracketSurrounded">if true, will surround the fragment with brackets '()'</param>
		/// <returns>DelimitedStringList object to which caller can add more string elements.</returns>
		public DelimitedStringList AddSemiColonFragmentList(bool bracketSurrounded)
		{
			return AddSemiColonFragmentList(bracketSurrounded, false);
		}
		

		/// <summary>
		/// Adds a delimited fragment to be used which has elements of the list seperated by ';'
		/// </summary>
		/// <param name="bracketSurrounded">if true, will surround the fragment with brackets '()'</param>
		/// <param name="appendDanglingDelimiter">if true, will append a dangling delimiter, i.e. a delimiter after the last element in the list.</param>
		/// <returns>DelimitedStringList object to which caller can add more string elements.</returns>
		public DelimitedStringList AddSemiColonFragmentList(bool bracketSurrounded, bool appendDanglingDelimiter)
		{
			return AddDelimitedString(";", QueryFragmentType.SemiColonStringList, bracketSurrounded, appendDanglingDelimiter);
		}


		/// <summary>
		/// Adds a delimited fragment to be used which has elements of the list seperated by ' '
		/// </summary>
		/// <returns>DelimitedStringList object to which caller can add more string elements.</returns>
		public DelimitedStringList AddSpaceFragmentList()
		{
			// Spaces are used with neither brackets nor a trailing delimiter.
			return AddDelimitedString(" ", QueryFragmentType.SpaceStringList, false, false);
		}
		

		/// <summary>
		/// Adds an existing QueryFragments object to this instance. This allows chapined QueryFragment generation, where a query is generated in multiple QueryFragments objects, which
		/// are then appended into one.
		/// </summary>
		/// <param name="toAdd">The fragments to add.</param>
		public void AddExistingQueryFragments(QueryFragments toAdd)
		{
			// Adding this instance to itself is ignored because ToString would then recurse
			// without end.
			if((toAdd == null) || (toAdd == this))
			{
				return;
			}
			// Only the reference is stored, so later additions to toAdd still show up in this
			// instance's output.
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.QueryFragments, toAdd));
		}


		/// <summary>
		/// Adds a basic query fragments object. This allows to chain fragments.
		/// </summary>
		/// <returns>A new QueryFragments object</returns>
        public QueryFragments AddQueryFragments()
        {
			// The new child is added at once, so anything the caller adds to it later is rendered
			// at this position.
			QueryFragments toReturn = new QueryFragments();
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(QueryFragmentType.QueryFragments, toReturn));
			return toReturn;
        }
		

		/// <summary>
		/// Returns the query fragments as a string with the delimiter inbetween, surrounded by the prefix and suffix if there's a fragment to render
		/// </summary>
		/// <returns>the fragments as a string with the delimiter inbetween.</returns>
		public override string ToString()
		{
			// estimate: count * 50 characters
			StringBuilder toReturn = new StringBuilder(_queryFragments.Count * 50);
			// A single space goes between the fragments that are rendered, with none before the
			// first or after the last.
			bool firstElement=true;
			foreach(var queryFragment in _queryFragments)
			{
				// Null values, and empty results just below, are skipped along with their
				// separator; an unfilled placeholder or an empty list adds no double spaces.
				if(queryFragment.Value2 == null)
				{
					continue;
				}
				// Nested QueryFragments and DelimitedStringList objects are rendered recursively
				// here.
				var queryFragmentStr = queryFragment.Value2.ToString();
				if(!string.IsNullOrEmpty(queryFragmentStr))
				{
					if(!firstElement)
					{
						toReturn.Append(_delimiter);
					}
					toReturn.Append(queryFragmentStr);
					firstElement = false;
				}	
			}
			if(firstElement)
			{
				return string.Empty;
			}
			return _prefix + toReturn.ToString() + _suffix;
		}


		/// <summary>
		/// Adds the delimited string to the fragments.
		/// </summary>
		/// <param name="delimiter">The delimiter.</param>
		/// <param name="fragmentType">Type of the fragment.</param>
		/// <param name="bracketSurrounded">if true [bracket surrounded], i.e. inclosed in parenthesis</param>
		/// <param name="appendDanglingDelimiter">if true [append dangling delimiter].</param>
		/// <returns>DelimitedStringList object which can be used to add fragments.</returns>
		private DelimitedStringList AddDelimitedString(string delimiter, QueryFragmentType fragmentType, bool bracketSurrounded, bool appendDanglingDelimiter)
		{
			// The list is registered before it is configured; as it is a reference, setting
			// brackets and the delimiter afterwards still counts.
			DelimitedStringList listToAdd = new DelimitedStringList(delimiter);
			_queryFragments.Add(new ValuePair<QueryFragmentType, object>(fragmentType, listToAdd));
			if(bracketSurrounded)
			{
				// An empty list still renders as empty, without brackets, because
				// DelimitedStringList writes its prefix and suffix only when it has items.
				listToAdd.SetPrefixSuffix("(", ")");
			}
			listToAdd.AppendDanglingDelimiter = appendDanglingDelimiter;
			return listToAdd;
		}


		#region Class properties

		/// <summary>
		/// Gets the count of elements in the fragments list.
		/// </summary>
		public int Count
		{
			// This counts top-level items, including null and empty ones, and not nested
			// fragments.
			get { return _queryFragments.Count; }
		}


		/// <summary>
		/// Gets or sets the text placed before the fragments in ToString, if there's a fragment to render.
		/// </summary>
		public string Prefix
		{
			get { return _prefix; }
			set { _prefix = value ?? string.Empty; }
		}


		/// <summary>
		/// Gets or sets the text placed after the fragments in ToString, if there's a fragment to render.
		/// </summary>
		public string Suffix
		{
			get { return _suffix; }
			set { _suffix = value ?? string.Empty; }
		}

		#endregion
	}


	/// <summary>
	/// Class which defines a string place holder, which can be added to a QueryFragments instance, so query generation doesn't neccesarily
	/// have to happen in order.
	/// </summary>
	public class StringPlaceHolder
	{
		#region Class member declarations
		/// <summary>
		/// This is never null: both the constructor and the setter turn null into an empty string.
		/// </summary>
		private string _value;
		#endregion

		
		/// <summary>
		/// CTor
		/// </summary>
		public StringPlaceHolder()
		{
			_value = string.Empty;
		}


		/// <summary>
		/// Sets the value of the string place holder based on the format string and arguments supplied.
		/// </summary>
		/// <param name="formatString">The format string.</param>
		/// <param name="args">The args.</param>
		public void SetFormatted(string formatString, params object[] args)
		{
			this.Value = string.Format(formatString, args);
		}


		/// <summary>
		/// Returns the current value set to this place holder.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _value;
		}


		#region Class Property Declarations

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get { return _value; }
			// Coalescing keeps ToString from returning null, so QueryFragments sees an empty value
			// and skips the placeholder.
			set { _value = value ?? string.Empty; }
		}
		#endregion
	}
}
