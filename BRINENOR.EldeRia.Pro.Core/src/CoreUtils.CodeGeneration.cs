using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// General utility methods: the ones the code generator uses.
	/// </summary>
	public static partial class CoreUtils
	{
		/// <summary>
		/// Gets the text encoding of an encoding type.
		/// </summary>
		/// <param name="encodingType">The encoding type.</param>
		public static Encoding EncodingTypeToTextEncoding(this EncodingType encodingType)
		{
			switch(encodingType)
			{
				case EncodingType.Unicode:
					return Encoding.Unicode;
				case EncodingType.ASCII:
					return Encoding.ASCII;
				default:
					return Encoding.UTF8;
			}
		}


		/// <summary>
		/// Makes a name CLS compliant: characters which can't be in an identifier become '_', and a name which doesn't start
		/// with a letter or '_' gets a '_' in front.
		/// </summary>
		/// <param name="name">The name.</param>
		public static string MakeCLSCompliantName(string name)
		{
			if(string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}
			var toReturn = new StringBuilder(name.Length + 1);
			foreach(char c in name)
			{
				toReturn.Append((char.IsLetterOrDigit(c) || (c == '_')) ? c : '_');
			}
			if(!char.IsLetter(toReturn[0]) && (toReturn[0] != '_'))
			{
				toReturn.Insert(0, '_');
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Makes the path of a file or folder relative to another one (a folder path ends with a directory separator).
		/// </summary>
		/// <param name="fromPath">The path to start from.</param>
		/// <param name="toPath">The path to reach.</param>
		/// <returns>the relative path, or toPath itself if they have no common root</returns>
		public static string MakeRelativePath(string fromPath, string toPath)
		{
			if(string.IsNullOrEmpty(fromPath) || string.IsNullOrEmpty(toPath))
			{
				return toPath ?? string.Empty;
			}
			var fromUri = new Uri(Path.GetFullPath(fromPath));
			var toUri = new Uri(Path.GetFullPath(toPath));
			if(fromUri.Scheme != toUri.Scheme)
			{
				return toPath;
			}
			string relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
			return relativePath.Replace('/', Path.DirectorySeparatorChar);
		}


		/// <summary>
		/// Splits a name into its words: at '_', spaces and where a capital starts a new word ("CustomerOrderID" gives
		/// "Customer", "Order", "ID").
		/// </summary>
		/// <param name="toFragmentize">The name to split.</param>
		/// <param name="splitOnUnderscores">If true '_' and spaces separate words too.</param>
		/// <param name="keepCapitalRunsTogether">If true a run of capitals stays one word.</param>
		public static IEnumerable<string> FragmentizeString(string toFragmentize, bool splitOnUnderscores, bool keepCapitalRunsTogether)
		{
			var toReturn = new List<string>();
			if(string.IsNullOrEmpty(toFragmentize))
			{
				return toReturn;
			}
			var current = new StringBuilder();
			for(int i = 0; i < toFragmentize.Length; i++)
			{
				char c = toFragmentize[i];
				if(splitOnUnderscores && ((c == '_') || char.IsWhiteSpace(c)))
				{
					AddFragment(toReturn, current);
					continue;
				}
				if(char.IsUpper(c) && (current.Length > 0))
				{
					bool previousIsUpper = char.IsUpper(current[current.Length - 1]);
					bool nextIsLower = (i + 1 < toFragmentize.Length) && char.IsLower(toFragmentize[i + 1]);
					if(!previousIsUpper || !keepCapitalRunsTogether || nextIsLower)
					{
						AddFragment(toReturn, current);
					}
				}
				current.Append(c);
			}
			AddFragment(toReturn, current);
			return toReturn;
		}


		/// <summary>
		/// Adds the fragment built so far to the list, if any, and starts a new one.
		/// </summary>
		private static void AddFragment(List<string> fragments, StringBuilder current)
		{
			if(current.Length > 0)
			{
				fragments.Add(current.ToString());
				current.Clear();
			}
		}
	}
}
