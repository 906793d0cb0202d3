using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Exceptions;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
	/// <summary>
	/// Keeps data necessary to build / specify a projection set for a document. It maintains the required relations to join and the alias per field.
	/// </summary>
	public class DocumentProjectionData
	{
		private Dictionary<DocumentFieldDefinition, string> _sourceAliasPerDocumentField;
		private Dictionary<DocumentFieldDefinition, string> _fieldAliasPerDocumentField;
		private Dictionary<DocumentFieldDefinition, string> _inlinedFieldNamePerDocumentField;
		private Dictionary<SourceNavigatorPath, string> _aliasPerPath;
		private List<JoinInfoForNavigator> _joinInfoPerNavigator;
		private int _uniqueMarker;
		private int _nestingLevel;
		private Pair<Navigator, string> _correlationRelationship;
		private bool _useFirstJoinAsCorrelationRelationship;
		private SourceNavigatorPath _pathForBaseQueryAlias;
		private string _baseQueryAliasOverride;		// only assigned when a multi-join step is used as basequery relationship


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="useFirstJoinAsCorrelationRelationship">true if the first join has to be applied in the on-clause of the join,
		/// and not in the on close. This should be always the case for nested pivot queries, where the first join is the
		/// correlation relationship in the on close.</param>
		/// <param name="pathToExclude">The path to exclude from the join, used for building pivot nested projections. This
		/// excludes this path from the joins as the fields are already aggregated on the required level</param>
		/// <param name="nestingLevel">The nesting level.</param>
		public DocumentProjectionData(bool useFirstJoinAsCorrelationRelationship, SourceNavigatorPath pathToExclude, int nestingLevel)
		{
			_sourceAliasPerDocumentField = new Dictionary<DocumentFieldDefinition, string>();
			_fieldAliasPerDocumentField = new Dictionary<DocumentFieldDefinition, string>();
			_inlinedFieldNamePerDocumentField = new Dictionary<DocumentFieldDefinition, string>();
			_aliasPerPath = new Dictionary<SourceNavigatorPath, string>();
			_joinInfoPerNavigator = new List<JoinInfoForNavigator>();
			_uniqueMarker = 0;
			_nestingLevel = nestingLevel;
			_useFirstJoinAsCorrelationRelationship = useFirstJoinAsCorrelationRelationship;
			// Only the last navigator of the excluded path is kept, e.g. a path of length 3 yields
			// a one-element path from index 2, which is the path whose alias serves as base query
			// alias.
			_pathForBaseQueryAlias = pathToExclude != null && pathToExclude.Length > 0 ? pathToExclude.NewFromIndex(pathToExclude.Length - 1) : pathToExclude;
			_baseQueryAliasOverride = null;
		}


		/// <summary>
		/// Sets the source alias for the field, based on the path from document to field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="pathFromDocumentToField">The path from document to field.</param>
		public void SetSourceAliasForField(DocumentFieldDefinition field, SourceNavigatorPath pathFromDocumentToField)
		{
			if(field == null)
			{
				return;
			}
			// Stores an empty alias when the path isn't tracked, so callers always get a non-null
			// string; tracking must happen before this call.
			_sourceAliasPerDocumentField[field] = _aliasPerPath.GetValue(pathFromDocumentToField) ?? string.Empty;
		}


		/// <summary>
		/// Gets the source alias for field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		public string GetSourceAliasForField(DocumentFieldDefinition field)
		{
			return _sourceAliasPerDocumentField.GetValue(field) ?? string.Empty;
		}


		/// <summary>
		/// Gets the field alias for field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		public string GetFieldAliasForField(DocumentFieldDefinition field)
		{
			return _fieldAliasPerDocumentField.GetValue(field) ?? string.Empty;
		}
		

		/// <summary>
		/// Sets the name of the inlined field for the field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="inlinedFieldName">Name of the inlined field.</param>
		public void SetInlinedFieldNameForField(DocumentFieldDefinition field, string inlinedFieldName)
		{
			_inlinedFieldNamePerDocumentField[field] = inlinedFieldName;
		}


		/// <summary>
		/// Gets the name of the field for the field. If an inlined name is stored, the inlined name is returned. When not, the
		/// name of the source field is returned.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		public string GetFieldNameForField(DocumentFieldDefinition field)
		{
			if(field == null)
			{
				return string.Empty;
			}
			string fieldName = _inlinedFieldNamePerDocumentField.GetValue(field);
			if(string.IsNullOrEmpty(fieldName))
			{
				// Without a stored inlined name the source element name is used, so field.Source
				// must be set for non-null fields.
				fieldName = field.Source.ElementName;
			}
			return fieldName;
		}


		/// <summary>
		/// Marks the path as needing an alias
		/// </summary>
		/// <param name="pathToTrack">The path to track.</param>
		public void TrackForAlias(SourceNavigatorPath pathToTrack)
		{
			// Tracking the same path twice keeps its first alias, so aliases stay stable once
			// handed out.
			string alias = _aliasPerPath.GetValue(pathToTrack);
			if(!string.IsNullOrEmpty(alias))
			{
				// already available
				return;
			}
			// Aliases carry the nesting level so nested projections never reuse an alias of an
			// outer level; the marker only grows, e.g. level 1 gives __L1_0, __L1_1.
			alias = string.Format("__L{0}_{1}", _nestingLevel, _uniqueMarker);
			_uniqueMarker++;
			_aliasPerPath[pathToTrack] = alias;
		}


		/// <summary>
		/// Gets the alias for path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		public string GetAliasForPath(SourceNavigatorPath path)
		{
			return _aliasPerPath.GetValue(path) ?? string.Empty;
		}


		/// <summary>
		/// Builds the joins list. Requires that after all fields have been registered, as the joins are registered for fields
		/// only. This requires sources that navigate to entities, to be registered as well.
		/// </summary>
		internal void BuildJoinsList()
		{
			HashSet<SourceNavigatorPath> visitedPaths = new HashSet<SourceNavigatorPath>();
			bool isFirstPath = true;
			foreach(var pathAndAlias in _aliasPerPath)
			{
				// Starts at the base query alias for every tracked path, so each join chain is
				// rooted at the base query and re-walks shared prefixes already joined.
				string referringAlias = this.BaseQueryAlias;
				// go through only the paths against which the field has fields
				var currentPath = new List<Navigator>();
				foreach(var node in pathAndAlias.Key.PathElements)
				{
					currentPath.Add(node);
					var tmpPath = new SourceNavigatorPath(currentPath);
					// Every prefix of a tracked path must itself be tracked; an untracked prefix
					// means its join source has no alias, so this throws instead of emitting a
					// join without a source.
					string pathAlias = _aliasPerPath.GetValue(tmpPath);
					if(pathAlias == null)
					{
						throw new InternalErrorException(MethodBase.GetCurrentMethod(), string.Format("Path alias for tmpPath {0} not found, but should be there", tmpPath));
					}
					// Shared prefixes are joined only once; on a repeat visit just the referring
					// alias advances so deeper nodes join against the alias already emitted.
					if(visitedPaths.Contains(tmpPath))
					{
						// been here before already, skip
						referringAlias = pathAlias;
						continue;
					}

					// it's an indirect relationshipformed path, due to the indirection of the alias, we have to
					// replace the querysources by the PK side entity, and the intermediated entity will be 
					// pushed down to a separate join. The alias used for the pk-side entity is based on the currently used
					// relationship path, which means different navigations over the intermediate entities will give a different
					// starting point for the pk-entity. This is the only way to properly deal with this situation.
					Navigator nodeToJoinTo = node;
					bool isIndirectRel = node.ContainingEdge is IndirectRelationshipEdge;
					string nodeAlias = pathAlias;
					NormalRelationshipEdge firstRelationship = null;
					NormalRelationshipEdge secondRelationship = null;
					if(isIndirectRel)
					{
						IndirectRelationshipEdge indirectRel = (IndirectRelationshipEdge)node.ContainingEdge;
						firstRelationship = indirectRel.FirstRelationship;
						secondRelationship = indirectRel.SecondRelationship;
						// The edge's relationships are ordered from its start vertex; when this
						// navigator belongs to the end vertex they are swapped so the first
						// relationship always leaves the owning entity.
						if(node.OwningEntity == indirectRel.EndVertex)
						{
							// the startvertex is the node's owning entity so we flip first and second
							var tmp = secondRelationship;
							secondRelationship = firstRelationship;
							firstRelationship = tmp;
						}
						
						// now use the start navigator as join source
						nodeToJoinTo = firstRelationship.StartEntityIsPkSide ? firstRelationship.GetStartNavigatorAsObject() : firstRelationship.GetEndNavigatorAsObject();
						
						// set the nodeAlias to be the hashcode of the nodeToJoinTo so it's unique compared to other alias-es for
						// different joins on the entity. The hashcode is used to make it patternless, so no mismatch in join statement
						// occur due to similarity.
						nodeAlias = string.Format("__{0}", nodeToJoinTo.GetHashCode());
					}

					var relationship = new Pair<Navigator, string>(nodeToJoinTo, nodeAlias);
					// Only the very first node visited across all paths can become the correlation
					// relationship; it is kept out of the join list because it is applied as the
					// correlation of the nested query.
					if(isFirstPath && _useFirstJoinAsCorrelationRelationship)
					{
						_correlationRelationship = relationship;
						if(isIndirectRel)
						{
							// For an indirect first step the correlated source is the intermediate
							// entity under its hashcode alias, so the base query alias must
							// resolve to that alias from now on.
							_baseQueryAliasOverride = nodeAlias;
						}
					}
					else
					{
						_joinInfoPerNavigator.Add(new JoinInfoForNavigator(relationship.Value1, referringAlias, relationship.Value2));
					}

					if(isIndirectRel)
					{
						// add a join with the intermediate entity
						nodeToJoinTo = secondRelationship.StartEntityIsPkSide ? secondRelationship.GetEndNavigatorAsObject() : secondRelationship.GetStartNavigatorAsObject();
						// The second join links the intermediate entity alias to the target
						// entity, which keeps the path alias so fields registered against the path
						// still resolve.
						_joinInfoPerNavigator.Add(new JoinInfoForNavigator(nodeToJoinTo, nodeAlias, pathAlias));
					}
					visitedPaths.Add(tmpPath);
					// Cleared after the first node handled, whether it became the correlation
					// relationship or a join, so later nodes and paths always produce ordinary
					// joins.
					isFirstPath = false;
					referringAlias = pathAlias;
				}
			}
		}


		/// <summary>
		/// Builds the field aliases for all the fields, so after each field of this projection model the projection data will contain an alias,
		/// unless an alias isn't necessary. 
		/// </summary>
		internal void BuildFieldAliases()
		{
			// fields should be gathered in unique manner within this object. 
			HashSet<string> uniqueAliases = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

			// walk all fields, check for field sources and set field aliases where required.
			foreach(var field in _sourceAliasPerDocumentField.Keys)
			{
				// Only entity fields get a field alias; other sources are skipped and keep an
				// empty alias.
				if(field.Source == null || field.Source.SourceType != DocumentFieldSourceType.EntityField)
				{
					continue;
				}
				// get the field name and see if an alias is required. 
				string fieldName = this.GetFieldNameForField(field);
				string originalFieldName = fieldName;
				int counter = 0;
				// Names are compared case-insensitively, so Name and name clash; the counter rises
				// until the padded suffix gives an unused name.
				while(uniqueAliases.Contains(fieldName + counter.PaddingCounterToString()))
				{
					counter++;
				}
				fieldName += counter.PaddingCounterToString();
				uniqueAliases.Add(fieldName);
				// An empty alias means the field name was unique as is and needs no alias; only
				// renamed fields store one.
				_fieldAliasPerDocumentField[field] = string.Compare(fieldName, originalFieldName, StringComparison.InvariantCultureIgnoreCase) == 0 ? string.Empty : fieldName;
			}
		}


		/// <summary>
		/// Gets the join infos per navigator.
		/// </summary>
		public List<JoinInfoForNavigator> JoinInfosPerNavigator
		{
			get { return _joinInfoPerNavigator; }
		}


		/// <summary>
		/// Gets the correlation relationship.
		/// </summary>
		public Pair<Navigator, string> CorrelationRelationship
		{
			get { return _correlationRelationship; }
		}


		/// <summary>
		/// Gets the base query alias, based on the pathForBaseQueryAlias. Pre: builds are run. 
		/// </summary>
		public string BaseQueryAlias
		{
			get
			{
				// Without a path for the base query alias the fixed root alias is used and the
				// override is ignored.
				if(_pathForBaseQueryAlias == null || _pathForBaseQueryAlias.Length <= 0)
				{
					return "__BQ";
				}
				// The override is set only while building joins, so before BuildJoinsList this
				// falls back to the tracked path alias.
				if(!string.IsNullOrEmpty(_baseQueryAliasOverride))
				{
					return _baseQueryAliasOverride;
				}
				return this.GetAliasForPath(_pathForBaseQueryAlias);
			}
		}
	}
}
