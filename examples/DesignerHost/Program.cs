using System;
using System.Linq;

namespace DesignerHost
{
	/// <summary>
	/// Does the designer's part for the hosted code, and no more. Commands:
	///   catalog DRIVER [NAME=VALUE ...] [--catalog=NAME] [--schemas=NAME,...] [--xml=FILE]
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
			var command = args.Length > 0 ? args[0] : string.Empty;
			switch(command.ToLowerInvariant())
			{
				case "catalog":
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
			}
			Console.Error.WriteLine("Usage:");
			Console.Error.WriteLine("  DesignerHost catalog DRIVER [NAME=VALUE ...] [--catalog=NAME] [--schemas=NAME,...] [--xml=FILE]");
			Console.Error.WriteLine("      Reads a database's catalog through the driver and prints it; NAME=VALUE pairs are the connection data the driver");
			Console.Error.WriteLine("      asks for (run it without them to see which); --xml also writes the catalog as XML.");
			Console.Error.WriteLine("  DesignerHost connect DRIVER [NAME=VALUE ...] [--accept-after=SECONDS] [catalog options]");
			Console.Error.WriteLine("      Opens the driver's connection screen (WinForms: run it under xvfb-run -a without a display); on OK prints the");
			Console.Error.WriteLine("      connection elements and goes on as catalog does. --accept-after presses OK after that many seconds.");
			Console.Error.WriteLine("Drivers: {0}", string.Join(", ", DriverLocator.FindDriverTypes().Keys.OrderBy(k => k, StringComparer.Ordinal)));
			return 2;
		}
	}
}
