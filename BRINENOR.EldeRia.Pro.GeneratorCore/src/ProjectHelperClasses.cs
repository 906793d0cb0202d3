using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
    /// <summary>
    /// Class which stores information about relationships between entities in the TL query tree which couldn't be added
    /// using m:1/1:n nested relationships and need a From clause-new part related based lookup
    /// </summary>
    public class TypedListLinqQueryChunkInfo
    {
        /// <summary>
        /// CTor
        /// </summary>
        public TypedListLinqQueryChunkInfo()
        {
            // The HashSet keeps each alias once even when several edges share it. JoinInfos keeps
            // one entry per added edge, duplicates included.
            EntityAliasses = new HashSet<EntityAlias>();
            JoinInfos = new List<TypedListLinqJoinInfo>();
        }


        /// <summary>
        /// Adds the specified TL relationship edge to this querychunk.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        public void Add(TypedListRelationshipEdge relationship)
        {
            // Both end aliases are registered so the chunk knows every entity its joins touch.
            JoinInfos.Add(new TypedListLinqJoinInfo(relationship));
            EntityAliasses.Add(relationship.StartVertex);
            EntityAliasses.Add(relationship.EndVertex);
        }


        /// <summary>
        /// The unique entities used in this query chunk
        /// </summary>
        public HashSet<EntityAlias> EntityAliasses { get; private set; }

        /// <summary>
        /// The unique list of join infos describing the LL joins to make for this chunk
        /// </summary>
        public List<TypedListLinqJoinInfo> JoinInfos { get; private set; }
    }



    /// <summary>
    /// Class which stores information about two entities involved in a query which can't be found via m:1/1:n nested entities.
    /// </summary>
    public class TypedListLinqJoinInfo
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        public TypedListLinqJoinInfo(TypedListRelationshipEdge relationship)
        {
            // A Right hint is normalised to Left by swapping sides, so consumers only ever see
            // Inner/Left-style joins.
            RepresentedRelationship = relationship;
            var startAlias = relationship.StartVertex;
            var endAlias = relationship.EndVertex;
            var startFields = relationship.GetRelationshipFieldsFromStartEntityAlias();
            var endFields = relationship.GetRelationshipFieldsFromEndEntityAlias();

            HintForJoins = relationship.HintForJoins;
            // swap aliasses if hint is Right, as the left and right sides are reversed.
            if(relationship.HintForJoins == JoinHint.Right)
            {
                var alias = startAlias;
                startAlias = endAlias;
                endAlias = alias;
                // also swap fields
                var fields = startFields;
                startFields = endFields;
                endFields = fields;
                // set hint to left.
                HintForJoins = JoinHint.Left;
            }
            // The left side is the end alias, or the start alias after a Right-hint swap. For
            // example, for edge A→B with no Right hint, Left=B and Right=A. With a Right hint,
            // Left=A and Right=B.
            LeftEntityAlias = endAlias;
            RightEntityAlias = startAlias;
            LeftFields = endFields;
            RightFields = startFields;
            LeftName = LeftEntityAlias.NameForOutput;
            RightName = RightEntityAlias.NameForOutput;
        }


        /// <summary>
        /// Determines the left side is pk side.
        /// </summary>
        /// <returns></returns>
        private bool DetermineLeftSideIsPkSide()
        {
            // This is recomputed from the original edge on every read, so it must mirror the alias
            // swap done in the constructor.
            bool toReturn = false;
            bool hintIsDefault = true;
            var relationship = RepresentedRelationship;
            // Due to how we act with from clause-nested joins, we have to do a reorder on the fields etc.
            // if the relationship is a flipped one, we have to reverse the edge values, at all times, otherwise the
            // outcome (name) is wrong.
            if(relationship.HintForJoins == JoinHint.Right)
            {
                hintIsDefault = false;
            }

            // if the hint is default, the left entity alias (powering leftfields etc.) is powered by the endvertex of the relationship. This means
            // that in those cases, if the leftVertex isn't on the Pk side in the underlying relationship, it's PK side, otherwise it's not.
            if(hintIsDefault)
            {
                // Without a Right hint, the left alias comes from the edge's end vertex, so the
                // start side's pk flag is inverted when the edge runs in the same direction as the
                // relationship.
                toReturn = relationship.StartVertexIsRelationshipStartVertex
                             ? !relationship.RepresentedRelationship.StartEntityIsPkSide
                             : relationship.RepresentedRelationship.StartEntityIsPkSide;
            }
            else
            {
                // the left entity alias is powered by the startvertex of the relationship. This means that all booleans involved change.
                toReturn = relationship.StartVertexIsRelationshipStartVertex
                             ? relationship.RepresentedRelationship.StartEntityIsPkSide
                             : !relationship.RepresentedRelationship.StartEntityIsPkSide;
            }

            return toReturn;
        }


        /// <summary>
        /// Gets a value indicating whether [left side is pk side].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [left side is pk side]; otherwise, <c>false</c>.
        /// </value>
        public bool LeftSideIsPkSide => DetermineLeftSideIsPkSide();

        /// <summary>
        /// Hint to use to join the two vertices into one join tree
        /// </summary>
        public JoinHint HintForJoins { get; private set; }

        /// <summary>
        /// The represented relationship as TypedListRelationshipEdge instance.
        /// </summary>
        public TypedListRelationshipEdge RepresentedRelationship { get; private set; }

        /// <summary>
        /// The left fields of the relationship. These are the fields used to join the left vertex.
        /// </summary>
        public IEnumerable<IFieldElementCore> LeftFields { get; private set; }

        /// <summary>
        /// The right fields of the relationship. These are the fields used to join the right vertex.
        /// </summary>
        public IEnumerable<IFieldElementCore> RightFields { get; private set; }

        /// <summary>
        /// The left entity alias of the join.
        /// </summary>
        public EntityAlias LeftEntityAlias { get; private set; }

        /// <summary>
        /// The right entity alias of the join.
        /// </summary>
        public EntityAlias RightEntityAlias { get; private set; }

        /// <summary>
        /// The name of the left entity alias
        /// </summary>
        public string LeftName { get; private set; }

        /// <summary>
        /// The name of the right entity alias
        /// </summary>
        public string RightName { get; private set; }


        /// <summary>
        /// True if the underlying relationship is a flipped version, causing the startvertex relationship to be
        /// directed at the PK/Many side instead of the Fk/one side.
        /// </summary>
        public bool FetchFromClauseAsNew => RepresentedRelationship.HintForJoins == JoinHint.Right;

        /// <summary>
        /// Returns the camelcased LeftName
        /// </summary>
        public string LeftNameCamelCased => GeneratorUtils.CamelCaseString(LeftName);

        /// <summary>
        /// Returns the camelcased RightName
        /// </summary>
        public string RightNameCamelCased => GeneratorUtils.CamelCaseString(RightName);

        /// <summary>
        /// The name of the left entity
        /// </summary>
        public string LeftEntityName => LeftEntityAlias.AliassedEntity.Name;

        /// <summary>
        /// The name of the right entity
        /// </summary>
        public string RightEntityName => RightEntityAlias.AliassedEntity.Name;
    }
}
