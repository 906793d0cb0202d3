namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters;

	/// <summary>
	/// Generic class for Parameter objects, to be used in the creation of stored procedures.
	/// </summary>
	/// <remarks>This class hasn't the input/output specification in it, since this class is
	/// used for input and output parameters in stored procedures.</remarks>
	[Serializable]
	public class DBParameter: DBElementBase,  IDBParameter, ISerializable
	{
		/// <summary>
		/// Name of the parameter.
		/// </summary>
		private string _parameterName;
		
		/// <summary>
		/// The ordinal position for this parameter in the parameter list
		/// It uses 1- offset indexes
		/// </summary>
		private int _ordinalPosition;

		/// <summary>
		/// TypeDefinition for this parameter.
		/// </summary>
		private IDBTypeDefinition _typeDefinition;
		
		/// <summary>
		/// hashtable with custom properties, for developer use only.
		/// </summary>
		private Hashtable _customProperties;


	   /// <summary>
		/// CTor
		/// </summary>
		public DBParameter() 
		{
			_typeDefinition = new DBTypeDefinition();
			_parameterName = String.Empty;
			_customProperties = new Hashtable();
		}


		/// <summary>
		/// CTor required for Serialization. Uses backward compatible serialization methods.
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">strem info</param>
		protected DBParameter(SerializationInfo info, StreamingContext context)
		{
			// The new-format key is tried first. If it is null, the data is read with the older
			// "DBParameter+" prefixed keys.
			_typeDefinition = (IDBTypeDefinition)GeneralUtils.InfoGetValue(info, "_typeDefinition", typeof(IDBTypeDefinition));
			if(_typeDefinition == null)
			{
				// old database driver. Deserialize old style.
				_typeDefinition = (IDBTypeDefinition)GeneralUtils.InfoGetValue(info, "DBParameter+_typeDefinition", typeof(IDBTypeDefinition));
				_parameterName = GeneralUtils.InfoGetString(info, "DBParameter+_parameterName");
				_ordinalPosition = GeneralUtils.InfoGetInt32(info, "DBParameter+_ordinalPosition");
			}
			else
			{
				_parameterName = GeneralUtils.InfoGetString(info, "_parameterName");
				_ordinalPosition = GeneralUtils.InfoGetInt32(info, "_ordinalPosition");
				// A missing custom properties entry comes back null and is replaced below, so
				// CustomProperties never returns null after deserialization.
				_customProperties = (Hashtable)GeneralUtils.InfoGetValue(info, "_customProperties", typeof(Hashtable));
			}
			if(_customProperties == null)
			{
				_customProperties = new Hashtable();
			}
		}


		/// <summary>
		/// Interface implementation of ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These keys must match the unprefixed names that the deserializing constructor reads
			// first; renaming one makes reloads fall back to defaults or the old-format path.
			info.AddValue("_parameterName", _parameterName);
		    info.AddValue("_ordinalPosition", _ordinalPosition);
			info.AddValue("_typeDefinition", _typeDefinition, typeof(IDBTypeDefinition));
			info.AddValue("_customProperties", _customProperties, typeof(Hashtable));
		}




		/// <summary>
		/// Property Access
		/// </summary>
		public Hashtable CustomProperties
		{
			get { return _customProperties; }
		}


		/// <summary>
		/// The ordinal position for this parameter in the parameter list. 
		/// </summary>
		/// <remarks>The ordinal position is the index of this parameter in the parameter collection of the 
		/// stored procedure. It uses 1-offset indexes.</remarks>
		public virtual int OrdinalPosition
		{
			get{ return _ordinalPosition;}
			// No range check is made. The 1-based rule given above is left to callers to keep.
			set{ _ordinalPosition = value;}
		}
			


		/// <summary>
		/// The Name of the parameter
		/// </summary>	
		public virtual string ParameterName 
		{
			get{ return _parameterName;}
			set{ _parameterName = value;}
		}
			

		/// <summary>
		/// Retrieves or stores the TypeDefinition of this parameter.
		/// </summary>
		public IDBTypeDefinition TypeDefinition
		{
			get	{ return _typeDefinition; }
			set	{ _typeDefinition = value; }
		}		
	}
}
