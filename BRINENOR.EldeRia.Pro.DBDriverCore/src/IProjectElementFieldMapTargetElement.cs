using System;
using System.Data;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;


namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Interface which defines field objects wanting to be visible in the EldeRia Pro user interfaces and tools like the designer wizard and ORM Profiler
    /// </summary>
    public interface IProjectElementFieldMapTargetElement
    {
        /// <summary>
        /// Gets the name of the default value column.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is FK.
        /// </summary>
        bool IsForeignKey { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is PK.
        /// </summary>
        bool IsPrimaryKey { get; }

        /// <summary>
        /// Gets a value indicating whether this fields type is able to contain null.
        /// </summary>
        bool IsNullable { get; }

        /// <summary>
        /// Gets a value indicating whether this fields type is a database specific timestamp.
        /// </summary>
        bool IsTimeStamp { get; }

        /// <summary>
        /// Gets a value indicating whether the field has a default value.
        /// </summary>
        bool HasDefaultValue { get; }

        /// <summary>
        /// Gets a value indicating whether the field should be considered read only/computed.
        /// </summary>
        bool IsComputed { get; }

        /// <summary>
        /// Gets a value indicating whether the field is an identity.
        /// </summary>
        bool IsIdentity { get; }

        /// <summary>
        /// Gets a value indicating whether the field is considered to be a RowGUID type
        /// </summary>
        bool IsRowGUID { get; }

        /// <summary>
        /// Gets the parent object of the field (e.g. Table or View)
        /// </summary>
        IProjectElementMapTargetElement Parent { get; }

        /// <summary>
        /// Type of the DB field as a string value: resolving to the database type of the field.
        /// </summary>
        string DbTypeAsString { get; }

        /// <summary>
        /// System Type of the field as a string value: resolving a NET type of the field. Is a string value here to
        /// make the lifetime of this interface as long as possible.
        /// </summary>
        string NETTypeAsString { get; }

        /// <summary>
        /// Gets the (max) length of the field
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets the numeric precision
        /// </summary>
        int Precision { get; }

        /// <summary>
        /// Gets the scale
        /// </summary>
        int Scale { get; }

        /// <summary>
        /// Gets the name of User Defined Type of the field.
        /// </summary>
        string UDTName { get; }

        /// <summary>
        /// Gets the name of this field.
        /// </summary>
        string FieldName { get; }

        /// <summary>
        /// Gets the full fully qualified name of this field.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the direction of this field in a stored procedure
        /// </summary>
        ParameterDirection Direction { get; }

        /// <summary>
        /// Gets the type definition of this field.
        /// </summary>
        DBTypeDefinition TypeDefinition { get; }

        /// <summary>
        /// Gets the ordinal position of this field, which is the order in which the fields are found/counted in the Parent
        /// object. 
        /// </summary>
        int OrdinalPosition { get; }

        /// <summary>
        /// Gets the custom properties for this instance
        /// </summary>
        CustomProperties CustomProperties { get; }

        /// <summary>
        /// Indicates whether the table has been marked for deletion; tables marked for deletion are not carried
        /// over during a merge of a DBSchema by EldeRia Pro.
        /// </summary>
        bool MarkedForDeletion { get; }

        /// <summary>
        /// The default sequence which is associated with this field, if any. Null if no sequence is associated.
        /// </summary>
        DBSequence DefaultSequence { get; }
    }
}
