/*
 * Sends the first argument, case-insensitively, to one command class with the remaining arguments
 * and returns that command's exit code. Each case checks the argument count, the command name
 * included; too few arguments, or for generate any count other than four, fall through to the
 * usage text, as do a missing or unknown command. The usage text ends with the plugin and driver
 * names found at run time, sorted ordinally.
 */
using System;
using System.Linq;

namespace DesignerHost
{
	/// <summary>
	/// Does the designer's part for the hosted code, and no more. Commands: catalog, connect, generate, validate, import and plugin (the
	/// usage text printed below says what each takes).
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Runs the command named by the first argument.
		/// </summary>
		/// <param name="args">The command and its arguments.</param>
		/// <returns>0 on success, 1 on an error, 2 on a usage error</returns>
		public static int Main(string[] args)
		{
			// With no arguments the empty string matches no case, so the usage text is printed.
			var command = args.Length > 0 ? args[0] : string.Empty;
			switch(command.ToLowerInvariant())
			{
				case "catalog":
					// Two arguments mean the command and a driver.
					if(args.Length < 2)
					{
						break;
					}
					return new CatalogCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
				case "connect":
					if(args.Length < 2)
					{
						break;
					}
					return new ConnectCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
				case "generate":
					// Exactly the command, project file, preset and output folder; an extra
					// argument also gets the usage text.
					if(args.Length != 4)
					{
						break;
					}
					return new GenerateCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
				case "validate":
					// Options count here too, so "validate P --fix" passes this check with three
					// arguments and ValidateCommand then rejects it with 1.
					if(args.Length < 3)
					{
						break;
					}
					return new ValidateCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
				case "import":
					// The kind and file are required; element names after them are optional.
					if(args.Length < 3)
					{
						break;
					}
					return new ImportCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
				case "plugin":
					// This check gives PluginCommand the plugin name and project file it reads
					// without checking.
					if(args.Length < 3)
					{
						break;
					}
					return new PluginCommand(Console.Out, Console.Error).Run(args.Skip(1).ToList());
			}
			// The usage text goes to the error writer.
			Console.Error.WriteLine("Usage:");
			Console.Error.WriteLine("  DesignerHost catalog DRIVER [NAME=VALUE ...] [--catalog=NAME] [--schemas=NAME,...] [--xml=FILE]");
			Console.Error.WriteLine("      Reads a database's catalog through the driver and prints it; NAME=VALUE pairs are the connection data the driver");
			Console.Error.WriteLine("      asks for (run it without them to see which); --xml also writes the catalog as XML.");
			Console.Error.WriteLine("  DesignerHost connect DRIVER [NAME=VALUE ...] [--accept-after=SECONDS] [catalog options]");
			Console.Error.WriteLine("      Opens the driver's connection screen (WinForms: run it under xvfb-run -a without a display); on OK prints the");
			Console.Error.WriteLine("      connection elements and goes on as catalog does. --accept-after presses OK after that many seconds.");
			Console.Error.WriteLine("  DesignerHost generate PROJECTFILE PRESET OUTPUTFOLDER");
			Console.Error.WriteLine("      Runs a code generation cycle over the project with the preset's tasks (the templates are in the preset's folder)");
			Console.Error.WriteLine("      and writes the files into OUTPUTFOLDER; prints the task log.");
			Console.Error.WriteLine("  DesignerHost validate PROJECTFILE FRAMEWORK [--fix]");
			Console.Error.WriteLine("      Loads the project and validates it for the framework (EntityFrameworkv1/v4/v5/v6, LinqToSql, EldeRiaPro, NHibernate),");
			Console.Error.WriteLine("      printing each message with its corrections and the result; --fix also applies, per error, the first correction which changes the project and saves it.");
			Console.Error.WriteLine("  DesignerHost import edmx FILE | import project FILE [ELEMENT...]");
			Console.Error.WriteLine("      Imports from an EDMX file or a project file as the import wizard does: prints the elements offered, picks all (or the");
			Console.Error.WriteLine("      named ones, by Name or Group.Name) and prints what is imported, with supertypes and the mappings and meta-data.");
			Console.Error.WriteLine("  DesignerHost plugin NAME PROJECTFILE [VALUE]");
			Console.Error.WriteLine("      Runs a plugin on a project file as the designer does (windows need a display); VALUE is the target of a plugin");
			// Names come from scanning the plugins assembly; ordinal sorting puts upper-case names
			// before lower-case ones.
			Console.Error.WriteLine("      which works on a string. Plugins: {0}", string.Join(", ", PluginCommand.FindPluginTypes().Keys.OrderBy(k => k, StringComparer.Ordinal)));
			Console.Error.WriteLine("Drivers: {0}", string.Join(", ", DriverLocator.FindDriverTypes().Keys.OrderBy(k => k, StringComparer.Ordinal)));
			// 2 keeps usage errors apart from a command's own failure codes.
			return 2;
		}
	}
}
