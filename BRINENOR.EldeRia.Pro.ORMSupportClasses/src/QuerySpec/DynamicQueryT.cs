using System;
using System.Collections.Generic;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Query whose rows are materialized as instances of T: each value of a row is set on the property of T named after its field.
	/// </summary>
	/// <typeparam name="T">The type of the rows.</typeparam>
	public class DynamicQuery<T> : DynamicQuery
	{
		#region Class Member Declarations
		private readonly Func<object[], Dictionary<string, int>, T> _projectorFunc;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor which takes the query specified, with its projection, and creates the function which makes a T of a row of it.
		/// </summary>
		/// <param name="toCopy">The query to copy.</param>
		/// <exception cref="ORMQueryConstructionException">if T has no settable public property for a field of the projection</exception>
		internal DynamicQuery(DynamicQuery toCopy) : base(toCopy)
		{
			var fields = toCopy.GetAllFieldsFromProjection();
			var setters = new PropertyInfo[fields.Length];
			for(int i = 0; i < fields.Length; i++)
			{
				string name = DynamicQuery.GetFieldName(fields[i]);
				var property = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
				if((property == null) || !property.CanWrite)
				{
					throw new ORMQueryConstructionException(string.Format("The type '{0}' has no settable public property '{1}' for the field '{1}' of the projection.",
																		  typeof(T).FullName, name));
				}
				setters[i] = property;
			}
			_projectorFunc = (values, nameToIndexMap) =>
			{
				T toReturn = Activator.CreateInstance<T>();
				foreach(PropertyInfo setter in setters)
				{
					object value = values[nameToIndexMap[setter.Name]];
					setter.SetValue(toReturn, ((value == null) || (value == DBNull.Value)) ? null : ConvertValue(value, setter.PropertyType), null);
				}
				return toReturn;
			};
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Converts a value of a row to the type of the property it's set on.
		/// </summary>
		private static object ConvertValue(object value, Type propertyType)
		{
			Type targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
			if(targetType.IsInstanceOfType(value))
			{
				return value;
			}
			if(targetType.IsEnum)
			{
				return Enum.ToObject(targetType, value);
			}
			return Convert.ChangeType(value, targetType);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the function which makes a T of the values of a row, finding each value by name in the map (GetProjectionNameToIndexMap).
		/// </summary>
		public Func<object[], Dictionary<string, int>, T> ProjectorFunc
		{
			get { return _projectorFunc; }
		}

		/// <summary>
		/// Gets the type of the rows this query returns: T.
		/// </summary>
		public override Type ResultsetType
		{
			get { return typeof(T); }
		}

		/// <summary>
		/// Gets the kind of this query.
		/// </summary>
		protected override string QueryKind
		{
			get { return "DynamicQuery<" + typeof(T).Name + ">"; }
		}
		#endregion
	}
}
