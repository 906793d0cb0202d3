using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Interface which defines objects which can be targeted in fields which have to contain such references, forming a class map 
    /// </summary>
    public interface IProjectElementMapTargetElement
    {
        /// <summary>
        /// Finds a field with the specified name
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Null if field with specified name not found, otherwise the field object.</returns>
        IProjectElementFieldMapTargetElement FindFieldByName(string fieldName);

        /// <summary>
        /// Finds a field with the specified name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="caseInsensitiveComparison">if set to <c>true</c> comparisons for the field name are case insensitive, otherwise they're case sensitive.</param>
        /// <returns>Null if field with specified name not found, otherwise the field object.</returns>
        IProjectElementFieldMapTargetElement FindFieldByName(string fieldName, bool caseInsensitiveComparison);


        /// <summary>
        /// Gets the name of this Object, without catalog or schema prefix.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the full fully qualified name of this instance without the catalog prefix, based on its Name, parent object and the database driver it resides in.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the full fully qualified name of this instance with the catalog prefix, based on its Name, parent object and the database driver it resides in.
        /// </summary>
        string FullNameWithCatalog { get; }

        /// <summary>
        /// Gets the full fully qualified name of this instance without the catalog prefix, based on its Name, parent object and the database driver it resides in
        /// for use in Xml. Has to be used when storing a reference to an object via its full  name.
        /// </summary>
        string FullNameForXml { get; }

        /// <summary>
        /// Gets the full fully qualified name of this instance with the catalog prefix, based on its Name, parent object and the database driver it resides in
        /// for use in Xml. Has to be used when storing a reference to an object via its full  name.
        /// </summary>
        string FullNameForXmlWithCatalog { get; }

        /// <summary>
        /// Gets the driver id which is belonging to the database driver this object is used in.
        /// </summary>
        string DriverID { get; }

        /// <summary>
        /// Returns the schema in which this element resides.
        /// </summary>
        DBSchema ContainingSchema { get; }

        /// <summary>
        /// Gets the fields collection with its values expanded to appropriate sub-classes
        /// </summary>
        IList Fields { get; }

        /// <summary>
        /// Gets the foreign key constraints on this instance. Is always empty for DBView objects.
        /// </summary>
        IEnumerable<DBForeignKeyConstraint> ForeignKeyConstraints { get; }

        /// <summary>
        /// Gets the unique constraints on this instance. Is always empty for DBView objects.
        /// </summary>
        IEnumerable<DBUniqueConstraint> UniqueConstraints { get; }

        /// <summary>
        /// Enumerates over the primary key fields found in this object.
        /// </summary>
        IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields { get; }

        /// <summary>
        /// Gets the custom properties for this table instance
        /// </summary>
        CustomProperties CustomProperties { get; }

        /// <summary>
        /// Get the element type of this instance
        /// </summary>
        ProjectElementMapTargetElementType ElementType { get; }

        /// <summary>
        /// Indicates whether the table has been marked for deletion; tables marked for deletion are not carried
        /// over during a merge of a DBSchema by EldeRia Pro.
        /// </summary>
        bool MarkedForDeletion { get; }

    }
}
