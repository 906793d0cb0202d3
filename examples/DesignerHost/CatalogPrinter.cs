using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DesignerHost
{
	/// <summary>
	/// Prints a DBCatalog as indented text: per schema its tables (fields, primary key, foreign keys, unique constraints), views, stored
	/// procedures and table valued functions (parameters, resultsets) and sequences, then the errors logged during retrieval.
	/// </summary>
	public static class CatalogPrinter
	{
		/// <summary>
		/// Prints the catalog specified to the writer specified.
		/// </summary>
		/// <param name="catalog">The catalog to print.</param>
		/// <param name="output">The writer to print to.</param>
		public static void Print(DBCatalog catalog, TextWriter output)
		{
			output.WriteLine("Catalog '{0}'", catalog.CatalogName);
			foreach(var schema in catalog.Schemas)
			{
				output.WriteLine("\tSchema '{0}'", schema.SchemaOwner);
				foreach(var table in schema.Tables)
				{
					output.WriteLine("\t\tTable '{0}'", table.Name);
					table.Fields.OrderBy(f => f.OrdinalPosition).ToList().ForEach(f => output.WriteLine("\t\t\tField {0}", DescribeField(f)));
					if(table.PrimaryKeyFields.Any())
					{
						output.WriteLine("\t\t\tPrimary key '{0}': {1}", table.PkConstraintName, JoinFieldNames(table.PrimaryKeyFields));
					}
					foreach(var fk in table.ForeignKeyConstraints)
					{
						output.WriteLine("\t\t\tForeign key '{0}': {1} -> {2} ({3}), update rule {4}, delete rule {5}", fk.ConstraintName, JoinFieldNames(fk.ForeignKeyFields),
										 fk.PKSide == null ? string.Empty : fk.PKSide.FullName, JoinFieldNames(fk.PrimaryKeyFields), fk.UpdateRuleAction, fk.DeleteRuleAction);
					}
					foreach(var uc in table.UniqueConstraints)
					{
						output.WriteLine("\t\t\tUnique constraint '{0}': {1}", uc.ConstraintName, JoinFieldNames(uc.Fields));
					}
				}
				foreach(var view in schema.Views)
				{
					output.WriteLine("\t\tView '{0}'", view.Name);
					view.Fields.OrderBy(f => f.OrdinalPosition).ToList().ForEach(f => output.WriteLine("\t\t\tField {0}", DescribeField(f)));
				}
				schema.StoredProcedures.ToList().ForEach(p => PrintProcedure("Stored procedure", p, output));
				schema.TableValuedFunctions.ToList().ForEach(p => PrintProcedure("Table valued function", p, output));
				foreach(var sequence in schema.Sequences)
				{
					output.WriteLine("\t\tSequence '{0}'", sequence.Name);
				}
			}
			var errors = catalog.ErrorLog.Concat(catalog.Schemas.SelectMany(s => s.ErrorLog)).ToList();
			foreach(var error in errors)
			{
				output.WriteLine("Logged during retrieval: {0} ({1})", error.ErrorDescription, error.Source);
			}
		}


		/// <summary>
		/// Prints the stored procedure or table valued function specified with its parameters and resultsets.
		/// </summary>
		private static void PrintProcedure(string kind, DBStoredProcedure procedure, TextWriter output)
		{
			output.WriteLine("\t\t{0} '{1}'", kind, procedure.Name);
			foreach(var parameter in procedure.Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value))
			{
				output.WriteLine("\t\t\tParameter '{0}': {1}, length {2}, precision {3}, scale {4}, {5}{6}", parameter.ParameterName, parameter.DbTypeAsString, parameter.Length,
								 parameter.Precision, parameter.Scale, parameter.Direction, parameter.IsResultsetParameter ? ", resultset parameter" : string.Empty);
			}
			foreach(var resultset in procedure.Resultsets)
			{
				output.WriteLine("\t\t\tResultset '{0}'", resultset.Name);
				resultset.Fields.OrderBy(f => f.OrdinalPosition).ToList().ForEach(f => output.WriteLine("\t\t\t\tField {0}", DescribeField(f)));
			}
		}


		/// <summary>
		/// Describes the field specified: name, type, length, precision, scale, nullability, identity, default sequence and .NET type.
		/// </summary>
		private static string DescribeField(DBField field)
		{
			var tableField = field as DBTableField;
			var netType = field.TypeDefinition.DBTypeAsNETType;
			return string.Format("'{0}': {1}, length {2}, precision {3}, scale {4}, {5}{6}{7} (.NET: {8})", field.FieldName, field.DbTypeAsString, field.Length, field.Precision,
								 field.Scale, field.IsNullable ? "nullable" : "not nullable", field.IsIdentity ? ", identity" : string.Empty,
								 ((tableField != null) && (tableField.DefaultSequence != null)) ? ", default sequence " + tableField.DefaultSequence.Name : string.Empty,
								 netType == null ? "?" : netType.FullName);
		}


		/// <summary>
		/// Joins the names of the fields specified.
		/// </summary>
		private static string JoinFieldNames(IEnumerable<DBField> fields)
		{
			return string.Join(", ", fields.Select(f => f.FieldName));
		}
	}
}
