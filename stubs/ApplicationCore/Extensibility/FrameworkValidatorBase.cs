// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Base class of the validators of a project for a target framework. A validator sends a correctable message per issue it finds to the
	/// MessageManagerSingleton. The Report* checks are shared by the validators: each reports its issues as errors or as warnings, as the
	/// caller asks, and returns false only when it reported an error, so warnings don't make a project invalid.
	/// </summary>
	public abstract class FrameworkValidatorBase
	{
		/// <summary>
		/// Validates the project specified for the framework of this validator, sending a message per issue found.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>true if the project is valid for the framework, false otherwise</returns>
		public abstract bool Validate(Project toValidate);


		#region Message plumbing
		/// <summary>
		/// Creates a message without corrections and dispatches it.
		/// </summary>
		/// <param name="isError">True for an error, false for a warning.</param>
		/// <param name="messageCode">The code of the message; may be empty.</param>
		/// <param name="messageFormat">The text, as a format string.</param>
		/// <param name="formatArguments">The arguments of the format string.</param>
		protected void CreateAndDispatchCorrectableMessage(bool isError, string messageCode, string messageFormat, params object[] formatArguments)
		{
			this.DispatchCorrectableMessage(this.CreateCorrectableMessage(isError, messageCode, false, messageFormat, formatArguments));
		}


		/// <summary>
		/// Creates a message, with this validator as its source, to add corrections to before it's dispatched.
		/// </summary>
		/// <param name="isError">True for an error, false for a warning.</param>
		/// <param name="messageCode">The code of the message; may be empty.</param>
		/// <param name="isCorrectable">True if the corrections to add correct the issue, false if they only help the user.</param>
		/// <param name="messageFormat">The text, as a format string.</param>
		/// <param name="formatArguments">The arguments of the format string.</param>
		protected CorrectableMessage CreateCorrectableMessage(bool isError, string messageCode, bool isCorrectable, string messageFormat, params object[] formatArguments)
		{
			return new CorrectableMessage(this.GetType().Namespace, isError, messageCode, isCorrectable, messageFormat, formatArguments);
		}


		/// <summary>
		/// Dispatches the message specified to the MessageManagerSingleton.
		/// </summary>
		protected void DispatchCorrectableMessage(CorrectableMessage toDispatch)
		{
			MessageManagerSingleton.GetInstance().DispatchMessage(toDispatch);
		}


		/// <summary>
		/// Gets the description of the database of the driver specified, as messages name it.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="nameType">The kind of name: Friendly gives the database's short name, or the driver ID if the driver isn't loaded.</param>
		protected string GetDbDescriptionForDriverID(string driverID, NameTypeToReturn nameType)
		{
			var configuration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
			return (nameType == NameTypeToReturn.Friendly) && (configuration != null) ? configuration.DatabaseShortName : driverID;
		}


		/// <summary>
		/// Creates a message about the element specified with the correction to open it in its editor, dispatches it and returns whether it
		/// leaves the project valid (i.e. it's a warning).
		/// </summary>
		private bool Report(bool error, GroupableModelElement element, SourceLocationEditorHintType editorHint, string correction, string messageFormat,
							params object[] formatArguments)
		{
			var message = this.CreateCorrectableMessage(error, string.Empty, true, messageFormat, formatArguments);
			var location = element.CreateSourceLocationDataObject();
			location.EditorHint = editorHint;
			message.AddCorrection(correction, 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(location), CorrectionActionType.Hyperlink);
			this.DispatchCorrectableMessage(message);
			return !error;
		}
		#endregion


		#region Report* checks
		/// <summary>
		/// Reports the entities without identifying fields (primary key), except read-only entities, which don't need one.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(Project toValidate, bool error)
		{
			return this.ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, error, new HashSet<ActionCombinationType> { ActionCombinationType.Read });
		}


		/// <summary>
		/// Reports the entities without identifying fields (primary key), except those whose supported action combination is one of the
		/// combinations specified. Corrections: open the entity, or remove it from the project.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <param name="combinationsToAllow">The action combinations of entities which may lack identifying fields.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected virtual bool ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(Project toValidate, bool error, HashSet<ActionCombinationType> combinationsToAllow)
		{
			bool toReturn = true;
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().Where(e => !e.IdentifyingFields.Any() && !combinationsToAllow.Contains(e.SupportedActionCombination))
											.OrderBy(e => e.FullName))
			{
				var entityForClosure = entity;
				var message = this.CreateCorrectableMessage(error, string.Empty, true, "The entity '{0}' has no identifying fields (primary key), which is required by this framework.",
															entity.FullName);
				message.AddCorrection(string.Format("Open the entity '{0}' in its editor and mark one or more fields as identifying fields.", entity.FullName), 1,
									  () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityForClosure.CreateSourceLocationDataObject()), CorrectionActionType.Hyperlink);
				message.AddCorrection(string.Format("Remove the entity '{0}' from the project.", entity.FullName), 2,
									  () => { toValidate.RemoveEntityDefinition(entityForClosure); return true; }, CorrectionActionType.Hyperlink);
				this.DispatchCorrectableMessage(message);
				toReturn &= !error;
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the m:n relationships which aren't pure: their intermediate entity has other fields than the FK fields of the two
		/// relationships the m:n relationship is formed over, or these don't form its identifying fields. Corrections: open the
		/// intermediate entity, or remove the m:n relationship.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportNonPureManyToManyRelationships(Project toValidate, bool error)
		{
			bool toReturn = true;
			foreach(var relationship in toValidate.EntityModel.GetEdgesSyncedAsList().OfType<IndirectRelationshipEdge>().Where(r => !r.IsPureManyToMany))
			{
				var relationshipForClosure = relationship;
				var intermediate = relationship.DetermineIntermediateEntity();
				var message = this.CreateCorrectableMessage(error, string.Empty, true,
															"The m:n relationship '{0}' is formed over the intermediate entity '{1}', which has other fields than the foreign key fields " +
															"of the two relationships it's formed over, or these don't form its identifying fields. This framework supports only pure m:n relationships.",
															relationship.FullDescription, intermediate.FullName);
				message.AddCorrection(string.Format("Open the entity '{0}' in its editor and correct its fields.", intermediate.FullName), 1,
									  () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(intermediate.CreateSourceLocationDataObject()), CorrectionActionType.Hyperlink);
				message.AddCorrection(string.Format("Remove the relationship '{0}' from the project.", relationship.FullDescription), 2,
									  () => { toValidate.RemoveRelationship(relationshipForClosure); return true; }, CorrectionActionType.Hyperlink);
				this.DispatchCorrectableMessage(message);
				toReturn &= !error;
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the field mappings in the database of the driver specified which use a sequence which isn't a system sequence (a system
		/// sequence, e.g. @@IDENTITY, has no schema): not supported. Corrections: open the element's mappings, or remove the sequence from
		/// the field mapping.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="driverID">The driver of the database to check.</param>
		/// <returns>false if an issue was reported, true otherwise</returns>
		protected bool ReportNonSystemSequenceUsageAsCorrectableMessage(Project toValidate, string driverID)
		{
			bool toReturn = true;
			var mappingData = toValidate.MappingData.MappingDataPerDriverID.FindFirstByKey(driverID);
			if(mappingData == null)
			{
				return true;
			}
			foreach(var mapping in mappingData.GetAllMappings().ToList())
			{
				foreach(var fieldMapping in mapping.FieldMappings.Where(fm => (fm.SequenceToUse != null) && (fm.SequenceToUse.ContainingSchema != null)))
				{
					toReturn = false;
					var fieldMappingForClosure = fieldMapping;
					var location = mapping.MappedElement.CreateSourceLocationDataObject();
					location.EditorHint = SourceLocationEditorHintType.EntityElementMappingsTab;
					var message = this.CreateCorrectableMessage(true, string.Empty, true,
																"The field '{0}' of the {1} '{2}' is mapped onto '{3}' with the sequence '{4}', which isn't a system sequence. Only system sequences are supported by this framework.",
																fieldMapping.MappedFieldInstance.Name, mapping.MappedElement.ElementTypeName, mapping.MappedElement.FullName,
																fieldMapping.MappedTarget.FullName, fieldMapping.SequenceToUse.FullName);
					message.AddCorrection(string.Format("Open the {0} '{1}' in its editor and correct the field mappings.", mapping.MappedElement.ElementTypeName, mapping.MappedElement.FullName), 1,
										  () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(location), CorrectionActionType.Hyperlink);
					message.AddCorrection(string.Format("Remove the sequence from the mapping of the field '{0}'.", fieldMapping.MappedFieldInstance.Name), 2,
										  () => { fieldMappingForClosure.SequenceToUse = null; return true; }, CorrectionActionType.Hyperlink);
					this.DispatchCorrectableMessage(message);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the identifying fields of type byte[] (binary primary keys): not supported.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>false if an issue was reported, true otherwise</returns>
		protected virtual bool ReportBinaryPkFieldsAsCorrectableMessage(Project toValidate)
		{
			bool toReturn = true;
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().OrderBy(e => e.FullName))
			{
				foreach(var field in entity.Fields.Where(f => f.IsPartOfIdentifyingFields && (f.FieldType != null) && (f.FieldType.RepresentedType == typeof(byte[]))))
				{
					toReturn &= this.Report(true, entity, SourceLocationEditorHintType.None,
											string.Format("Open the entity '{0}' in its editor and change the type of the field '{1}', or make it a non-identifying field.", entity.FullName, field.Name),
											"The field '{0}' of the entity '{1}' is an identifying field of type byte[]. Binary primary keys aren't supported by this framework.",
											field.Name, entity.FullName);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the discriminator fields which are identifying fields (part of the primary key).
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportDiscriminatorFieldsInPkAsCorrectableMessage(Project toValidate, bool error)
		{
			bool toReturn = true;
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().Where(e => (e.DiscriminatorField != null) && e.DiscriminatorField.IsPartOfIdentifyingFields)
											.OrderBy(e => e.FullName))
			{
				toReturn &= this.Report(error, entity, SourceLocationEditorHintType.None,
										string.Format("Open the entity '{0}' in its editor and pick a discriminator field which isn't an identifying field.", entity.FullName),
										"The discriminator field '{0}' of the entity '{1}' is an identifying field. A discriminator field in the primary key isn't supported by this framework.",
										entity.DiscriminatorField.Name, entity.FullName);
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the name conflicts between the sub-elements of an element: two fields or navigators of an entity (including those it
		/// inherits) or two fields of a value type, typed view, stored procedure call or table valued function call whose names differ only
		/// in case or not at all, which can't both exist in the generated code.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportSubElementNameConflictsAsCorrectableMessages(Project toValidate, bool error)
		{
			bool toReturn = true;
			var elements = toValidate.EntityModel.Vertices.Cast<GroupableModelElement>().Concat(toValidate.ValueTypes).Concat(toValidate.TypedViews)
									 .Concat(toValidate.SPCalls).Concat(toValidate.TvfCalls).ToList();
			foreach(var element in elements)
			{
				var names = new List<string>();
				var entity = element as EntityDefinition;
				if(entity != null)
				{
					var path = entity.GetAllEntitiesOnPathToHierarchyRoot();
					names.AddRange(entity.GetAllFieldsInElement().Select(f => f.Name));
					foreach(var relationship in toValidate.EntityModel.Edges)
					{
						if(path.Contains(relationship.StartVertex) && !string.IsNullOrEmpty(relationship.StartEntityNavigator))
						{
							names.Add(relationship.StartEntityNavigator);
						}
						if(path.Contains(relationship.EndVertex) && !string.IsNullOrEmpty(relationship.EndEntityNavigator))
						{
							names.Add(relationship.EndEntityNavigator);
						}
					}
				}
				else
				{
					names.AddRange(element.Fields.Select(f => f.Name));
				}
				foreach(var conflict in names.GroupBy(n => n, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
				{
					toReturn &= this.Report(error, element, SourceLocationEditorHintType.None,
											string.Format("Open the {0} '{1}' in its editor and rename the fields or navigators named '{2}'.", element.ElementTypeName, element.FullName, conflict.Key),
											"The {0} '{1}' has {2} fields or navigators named '{3}' (ignoring case), which conflict in the generated code.",
											element.ElementTypeName, element.FullName, conflict.Count(), string.Join("', '", conflict.Distinct().ToArray()));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the table valued function calls: not supported. Corrections: remove the call from the project.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected virtual bool ReportTvfCallsAsCorrectableMessages(Project toValidate, bool error)
		{
			bool toReturn = true;
			foreach(var call in toValidate.TvfCalls.ToList())
			{
				var callForClosure = call;
				var message = this.CreateCorrectableMessage(error, string.Empty, true, "The table valued function call '{0}' isn't supported by this framework.", call.FullName);
				message.AddCorrection(string.Format("Remove the table valued function call '{0}' from the project.", call.FullName), 1,
									  () => { toValidate.RemoveTvfCallDefinition(callForClosure); return true; }, CorrectionActionType.Hyperlink);
				this.DispatchCorrectableMessage(message);
				toReturn &= !error;
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the fields of entities and value types whose type is a value type: not supported.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportValueTypeUsageAsCorrectableMessage(Project toValidate, bool error)
		{
			bool toReturn = true;
			foreach(var element in toValidate.EntityModel.Vertices.Cast<EntityBaseElement>().Concat(toValidate.ValueTypes).OrderBy(e => e.FullName).ToList())
			{
				foreach(var field in element.Fields.Where(f => (f.FieldType != null) && (f.FieldType.KindOfType == FieldTypeKind.ValueType)))
				{
					toReturn &= this.Report(error, element, SourceLocationEditorHintType.None,
											string.Format("Open the {0} '{1}' in its editor and give the field '{2}' a type which isn't a value type.", element.ElementTypeName, element.FullName, field.Name),
											"The field '{0}' of the {1} '{2}' has the value type '{3}' as its type. Value typed fields aren't supported by this framework.",
											field.Name, element.ElementTypeName, element.FullName, field.FieldType.TypeName);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the non-optional fields of split-off entities (other than their identifying fields): a split-off entity shares its target
		/// with the entity it's split off from, so a row needn't have values for its fields. Corrections: make the field optional.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportNonOptionalFieldsInSplitOffEntitiesAsCorrectableMessage(Project toValidate, bool error)
		{
			bool toReturn = true;
			var reported = new HashSet<FieldElement>();
			foreach(var driverID in toValidate.MappingData.MappingDataPerDriverID.Select(d => d.DriverID).ToList())
			{
				foreach(var splitOff in toValidate.GetAllSplitOffEntities(driverID).SelectMany(p => p.Value).Distinct().OrderBy(e => e.FullName))
				{
					foreach(var field in splitOff.Fields.Where(f => !f.IsOptional && !f.IsPartOfIdentifyingFields && reported.Add(f)))
					{
						var fieldForClosure = field;
						var message = this.CreateCorrectableMessage(error, string.Empty, true,
																	"The entity '{0}' is split off from another entity mapped onto the same target, however its field '{1}' isn't optional. " +
																	"Fields of split-off entities have to be optional for this framework.", splitOff.FullName, field.Name);
						message.AddCorrection(string.Format("Make the field '{0}' of the entity '{1}' optional.", field.Name, splitOff.FullName), 1,
											  () => { fieldForClosure.IsOptional = true; return true; }, CorrectionActionType.Hyperlink);
						this.DispatchCorrectableMessage(message);
						toReturn &= !error;
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the inheritance hierarchies whose entities don't all have the same inheritance type.
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <param name="error">True to report errors, false to report warnings.</param>
		/// <returns>false if an error was reported, true otherwise</returns>
		protected bool ReportMultipleInheritanceTypesPerHierarchyAsCorrectableMessage(Project toValidate, bool error)
		{
			bool toReturn = true;
			foreach(var hierarchy in toValidate.InheritanceHierarchies.GetVerticesSyncedAsList().GroupBy(e => e.GetAllEntitiesOnPathToHierarchyRoot().Last()).OrderBy(g => g.Key.FullName))
			{
				var types = hierarchy.Select(e => e.InheritanceType).Distinct().OrderBy(t => t).ToList();
				if(types.Count > 1)
				{
					toReturn &= this.Report(error, hierarchy.Key, SourceLocationEditorHintType.ControlView,
											string.Format("Open the entities of the hierarchy of '{0}' in their editors and give them all the same inheritance type.", hierarchy.Key.FullName),
											"The inheritance hierarchy of the entity '{0}' mixes the inheritance types {1}. This framework supports one inheritance type per hierarchy.",
											hierarchy.Key.FullName, string.Join(", ", types.Select(t => t.ToString()).ToArray()));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports, as warnings, the entities in an inheritance hierarchy which aren't mapped in any database of the project: the framework
		/// can't instantiate them.
		/// </summary>
		/// <param name="containingProject">The project to validate.</param>
		/// <returns>true: warnings don't make the project invalid</returns>
		protected virtual bool ReportNotUtilizedInheritanceHierarchies(Project containingProject)
		{
			foreach(var entity in containingProject.InheritanceHierarchies.GetVerticesSyncedAsList().Where(e => !e.IsAbstract).OrderBy(e => e.FullName))
			{
				if(!containingProject.MappingData.MappingDataPerDriverID.Any(d => d.FindEntityMappingByEntity(entity, false) != null))
				{
					this.Report(false, entity, SourceLocationEditorHintType.EntityElementMappingsTab,
								string.Format("Open the entity '{0}' in its editor and map it onto a target.", entity.FullName),
								"The entity '{0}' is in an inheritance hierarchy but isn't mapped onto a target in any database.", entity.FullName);
				}
			}
			return true;
		}
		#endregion
	}
}
