using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>Class which retrieves vendor specific exception information from a database specific exception. The returned
	/// Dictionary contains at least an entry for ExceptionInfoElement.ErrorCode and ExceptionInfoElement.Message.</summary>
	[Serializable]
	public class ExceptionInfoRetriever
	{
		/// <summary> CTor.</summary>
		public ExceptionInfoRetriever()
		{
		}

		/// <summary>
		/// Builds a dictionary of Vendor Specific Exception information. It uses some system.reflection routines to pull
		/// values out of the exception.
		/// </summary>
		/// <param name="dbSpecificException">DB specific exception to inspect.</param>
		/// <returns>Dictionary with with ExceptionInfoElement and its value for all properties found in the specific
		/// exception which can be mapped to an ExceptionInfoElement.</returns>
		public Dictionary<ExceptionInfoElement, object> GetExceptionInfo(System.Data.Common.DbException dbSpecificException)
		{
			// A null exception yields an empty dictionary, not null, so callers can look up keys
			// without a null check; only then is the "at least ErrorCode and Message" promise not
			// kept.
			if (dbSpecificException==null)
			{
				return new Dictionary<ExceptionInfoElement,object>();
			}
			// TypeDescriptor sees the runtime type's properties, so vendor-specific members like
			// Number or Errors are found without referencing the provider assembly.
			System.ComponentModel.PropertyDescriptorCollection dbSpecificProperties = System.ComponentModel.TypeDescriptor.GetProperties(dbSpecificException);
			Dictionary<ExceptionInfoElement, object> toReturn = new Dictionary<ExceptionInfoElement, object>();
			// base objects always there:
			toReturn.Add(ExceptionInfoElement.ErrorCode, dbSpecificException.ErrorCode);
			// These three come from DbException itself, so they are present for every non-null
			// exception; HelpLink may be null.
			toReturn.Add(ExceptionInfoElement.Message, dbSpecificException.Message);
			toReturn.Add(ExceptionInfoElement.HelpLink, dbSpecificException.HelpLink);

			// retrieve remaining properties manually:
			System.ComponentModel.PropertyDescriptor toReturnElement = dbSpecificProperties.Find(ExceptionInfoElement.ErrorNumber.ToString(), false);
			// Providers name this property differently; the enum name is tried first, then
			// "Number", and if neither exists the key is left out of the dictionary.
			if (toReturnElement==null)
			{
				// try 'Number'
				toReturnElement = dbSpecificProperties.Find("Number", false);
			}
			if (toReturnElement != null)
			{
				// Each optional key is added at most once, so Add cannot throw on a duplicate
				// here.
				toReturn.Add(ExceptionInfoElement.ErrorNumber, toReturnElement.GetValue(dbSpecificException));
			}

			// Same fallback as above: the enum name first, then "Errors"; the value is the
			// provider's own error collection object, stored as is.
			toReturnElement = dbSpecificProperties.Find(ExceptionInfoElement.ErrorObjects.ToString(), false);
			if (toReturnElement==null)
			{
				// try 'Errors'
				toReturnElement = dbSpecificProperties.Find("Errors", false);
			}
			if (toReturnElement != null)
			{
				toReturn.Add(ExceptionInfoElement.ErrorObjects, toReturnElement.GetValue(dbSpecificException));
			}

			// Hint and ServerName have no fallback name and are only added when the provider
			// exposes a property with exactly that name.
			toReturnElement = dbSpecificProperties.Find(ExceptionInfoElement.Hint.ToString(), false);
			if (toReturnElement != null)
			{
				toReturn.Add(ExceptionInfoElement.Hint, toReturnElement.GetValue(dbSpecificException));
			}
			toReturnElement = dbSpecificProperties.Find(ExceptionInfoElement.ServerName.ToString(), false);
			if (toReturnElement != null)
			{
				toReturn.Add(ExceptionInfoElement.ServerName, toReturnElement.GetValue(dbSpecificException));
			}
			return toReturn;
		}
	}
}
