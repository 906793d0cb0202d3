using System;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
// written against an older form of the project API, whose entity and typed view fields are the model's FieldElement now
using EntityFieldDefinition = BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.FieldElement;
using TypedViewFieldDefinition = BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.FieldElement;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.Plugins
{
	/// <summary>
	/// This plug-in can be used to assign type converter definitions to entity fields and / or typed view fields
	/// based on the .NET type to convert, the type of the type converter and the type definition of the
	/// field in the entity or typedview.
	/// </summary>
	public class AssignTypeConvertersPlugin:PluginBase
	{
		private const string _version="2.0.0.0";
		private const string _build="04132006";
		private AssignTypeConvertersControl _control;
		private ArrayList _typeConversionsSelected;

		/// <summary>
		/// Ctor.
		/// </summary>
		public AssignTypeConvertersPlugin()
		{
			_typeConversionsSelected = new ArrayList();
		}
		
		
		/// <summary>
		/// If the plugin needs configuration, return the configuration control in this method. The plugin host will host the control inside its user interface
		/// and simply forward events between the control and the host. If this method returns a null reference (Nothing in VB.NET) no configuration
		/// control is available.
		/// </summary>
		/// <returns>Configuration Control, or null if none is present.</returns>
		public override Control GetConfigurationControl()
		{
			// Creates a new control bound to the current project on every call. Execute reads its
			// selection from the most recent control.
			_control = new AssignTypeConvertersControl(base.ProjectToTarget);
			return _control;
		}


		/// <summary>
		/// Returns the description of the plug in, used by the plugin host to identify, describe and initiate plugin execution
		/// </summary>
		/// <returns>PluginDescription instance describing the plug-in or null if the plug-in invocation has to be aborted.</returns>
		public override PluginDescription Describe()
		{
			PluginDescription toReturn = base.Describe();
			toReturn.Build = _build;
			toReturn.Description="General plug-in to assign Type Converter Definitions to entity fields and / or typed view fields of an EldeRia Pro project. It uses existing Type Conversion Definitions for matching.";
			toReturn.Id = new Guid("{E56BCD51-BB85-4ef2-BAB2-B39ACD7F2D10}");
			toReturn.Name = "Assign Type Converters Plug-in";
			toReturn.ShowProgressViewerDuringExecution=true;
			toReturn.TargetType = PluginTargetType.Project; // there's no other way to configure type converters.
			toReturn.TypeOfPlugin = PluginType.Transformation;
			toReturn.Vendor = "Northwind Software";
			toReturn.Version = _version;
			return toReturn;
		}


		/// <summary>
		/// Called by plugin host when plugin execution is to be initiated.
		/// </summary>
		public override void Execute()
		{
			// Reads the ticked rows once, at the start of the run. This relies on
			// GetConfigurationControl having created _control first; otherwise the dereference
			// fails.
			_typeConversionsSelected = _control.SelectedTypeConversions;
			// now walk over all entities, entity fields, typedviews and typedview fields to asign the type converter
			// definitions found which match the typeconversions selected.
			ProgressTaskInit(2);
			ProgressTaskStart("Processing entities");
			ProgressSubtaskInit(Entities.Count);
			foreach(EntityDefinition entityDef in Entities)
			{
				ProgressSubtaskStart("Processing entity: "+entityDef.Name);
				// Walks over a copy of the field list, because SetTypeConverter may change the
				// field's collection while it is being looped over.
				ArrayList allFields = new ArrayList(entityDef.Fields);
				foreach(EntityFieldDefinition entityField in allFields)
				{
					// find the type definition packaged in the mappedfield (read from the DB schema)
					TypeConverterDefinition matchingConverter = FindMatchingTypeConverter(entityField.MappedField.TypeDefinition);
					// Fields with no matching conversion keep their current converter. Clearing
					// them is never done here.
					if(matchingConverter!=null)
					{
						// different: write it.
						if(entityField.TypeConverter==null || !(entityField.TypeConverter.Equals(matchingConverter)))
						{
							// Only writes and logs when the converter actually changes, so running
							// the plug-in again on the same selection logs nothing new.
							entityField.SetTypeConverter(matchingConverter);
							// log this
							LogLineToApplicationOutput("Field '{0}' of entity '{1}' has now the type converter definition '{2}' assigned to it. Its .NET type has been changed to: '{3}'",new object[] {entityField.FieldName, entityDef.Name, matchingConverter.ToString(), entityField.DotNetType.FullName},"AssignTypeConvertersPlugin");
						}
					}
				}
				ProgressSubtaskComplete();
			}
			ProgressTaskComplete();

			ProgressTaskStart("Processing typed views");
			ProgressSubtaskInit(TypedViews.Count);
			foreach(TypedViewDefinition typedView in TypedViews)
			{
				ProgressSubtaskStart("Processing typed view: "+typedView.Name);
				// Walks over a copy of the field list, for the same reason as for entities.
				ArrayList allFields = new ArrayList(typedView.Fields);
				foreach(TypedViewFieldDefinition typedViewField in allFields)
				{
					// find the type definition packaged in the mappedfield (read from the DB schema)
					TypeConverterDefinition matchingConverter = FindMatchingTypeConverter(typedViewField.MappedField.TypeDefinition);
					if(matchingConverter!=null)
					{
						// different: write it.
						if(typedViewField.TypeConverter==null || !(typedViewField.TypeConverter.Equals(matchingConverter)))
						{
							typedViewField.SetTypeConverter(matchingConverter);
							// log this
							LogLineToApplicationOutput("Field '{0}' of typed view '{1}' has now the type converter definition '{2}' assigned to it. Its .NET type has been changed to: '{3}'",new object[] {typedViewField.FieldName, typedView.Name, matchingConverter.ToString(), typedViewField.DotNetType.FullName},"AssignTypeConvertersPlugin");
						}
					}
				}
				ProgressSubtaskComplete();
			}
			ProgressTaskComplete();
		}
		
		
		/// <summary>
		/// Picks the selected type conversion that matches the most set properties of the column's
		/// type definition and returns its converter. A conversion only qualifies if its .NET type
		/// matches and every property it has set is equal to the column's value.
		/// </summary>
		private TypeConverterDefinition FindMatchingTypeConverter(DBTypeDefinition typeDefinition)
		{
			TypeConverterDefinition toReturn = null;
			TypeConversionDefinition matchingConversion=null;
			// walk through the TypeConverters cache to find a match.
			// This is done by finding the converters which match most on the TypeDef passed
			// first check if the type to convert is the same
			int maxMatch = 0;
			// Counts how well this conversion fits: 1 for the .NET type, plus 1 for each of
			// DbType, length, precision and scale that is set and equal. For example, a conversion
			// with only LengthSet whose length matches scores 2. If any set value differs, the
			// loop moves on and the conversion can't be chosen.
			int hitCountOfConversion =0;
			foreach(TypeConversionDefinition conversion in _typeConversionsSelected)
			{
				// To match, a converter has to match at least on the type to convert with the type definition passed in.
				hitCountOfConversion =0;
				if(conversion.DotNetTypeToConvert==typeDefinition.DBTypeAsNETType)
				{
					hitCountOfConversion++;
					// compare all other fields now: dbtype, length, precision and scale. A typeconverter with the same match count wins.
					if(conversion.DbTypeSet)
					{
						// the group's DBType must match.
						if(typeDefinition.DBType != conversion.DbType)
						{
							// not a match
							continue;
						}
						else
						{
							hitCountOfConversion++;
						}
					}
					if(conversion.LengthSet)
					{
						// the group's length must match.
						if(typeDefinition.Length != conversion.Length)
						{
							// not a match
							continue;
						}
						else
						{
							hitCountOfConversion++;
						}
					}
					if(conversion.PrecisionSet)
					{
						// the group's precision must match.
						if(typeDefinition.Precision != conversion.Precision)
						{
							// not a match
							continue;
						}
						else
						{
							hitCountOfConversion++;
						}
					}
					if(conversion.ScaleSet)
					{
						// the group's scale must match.
						if(typeDefinition.Scale != conversion.Scale)
						{
							// not a match
							continue;
						}
						else
						{
							hitCountOfConversion++;
						}
					}
					// The comparison is strictly greater, so on a tie the conversion checked
					// earlier in the list stays chosen. A conversion whose .NET type doesn't match
					// is never a candidate, because its score is never compared.
					if(hitCountOfConversion>maxMatch)
					{
						// found a match
						matchingConversion = conversion;
						maxMatch = hitCountOfConversion;
					}
				}
			}
			// Returns null when no selected conversion matches, or when none are selected. In that
			// case the caller leaves the field's converter unchanged.
			if(matchingConversion!=null)
			{
				toReturn = matchingConversion.ConverterToUse;
			}
			return toReturn;
		}
	}
}
