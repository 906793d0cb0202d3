/*
 * Runs DesignerHost's connect command in-process with writers it can inspect. The command takes a
 * driver name, Name=value connection data and an auto-accept option. Its printed screen values and
 * its error text show how connection data is displayed, masked and validated.
 */
using System.IO;
using DesignerHost;
using Xunit;

namespace Drivers.Tests
{
	/// <summary>
	/// DesignerHost's connect command (WinForms: run under xvfb-run -a), accepted without a user.
	/// </summary>
	public class ConnectCommandTests
	{
		[Fact]
		public void DriversOwnScreenIsAcceptedAndTheCatalogRunGivesTheProvidersError()
		{
			var output = new StringWriter();
			var error = new StringWriter();
			// "--accept-after=0" makes the screen accept with no user input. The exit code 1 shows
			// that the catalog read after it failed.
			var result = new ConnectCommand(output, error).Run(new[] { "SybaseAse", "Server=127.0.0.1", "Login=sa", "Password=secret", "--accept-after=0" });
			Assert.Equal(1, result);
			// The output lists each property with its other accepted names in parentheses;
			// ServerName was given here as "Server".
			Assert.Matches(@"  ServerName \(also [A-Za-z, ]+\)=127.0.0.1", output.ToString());
			Assert.Contains("Login", output.ToString());
			Assert.Contains("=***", output.ToString());
			// The password is printed as *** and its text never reaches the output.
			Assert.DoesNotContain("secret", output.ToString());
			Assert.Contains("'Sybase.Data.AseClient'", error.ToString());
		}


		[Fact]
		public void PropertyGridOverTheCollectorRejectsIncompleteData()
		{
			var error = new StringWriter();
			var result = new ConnectCommand(TextWriter.Null, error).Run(new[] { "Oracle", "UserID=hr", "--accept-after=0" });
			Assert.Equal(1, result);
			Assert.Contains("The connection data is incomplete or invalid.", error.ToString());
			// The error lists the missing property with its type, as Name=<Type>.
			Assert.Contains("ServiceName=<String>", error.ToString());
		}
	}
}
