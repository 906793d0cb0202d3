/*
 * Drives the two Sybase drivers' own WinForms connection screens by setting their text boxes by
 * control name. It then checks validation, the test-connection path and the connection string and
 * catalog the driver builds from what the screen stored.
 */
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.DBDrivers.SybaseAsa;
using BRINENOR.EldeRia.Pro.DBDrivers.SybaseAse;
using Xunit;

namespace Drivers.Tests
{
	/// <summary>
	/// The Sybase drivers' own connection screens (WinForms: run under xvfb-run -a) fill the drivers' connection elements.
	/// </summary>
	public class SybaseScreenTests
	{
		[Fact]
		public void AsaScreenFillsTheConnectionElementsFromItsTextBoxes()
		{
			var driver = new SybaseAsaDBDriver();
			var screen = driver.CreateConnectionDataControl(false);
			Type(screen, "_serverTextBox", "demo16");
			Type(screen, "_databaseTextBox", "sales");
			// Server and database alone don't validate; login and password are needed too.
			Assert.False(screen.ValidateInformation());
			Type(screen, "_loginIDTextBox", "dba");
			Type(screen, "_passwordTextBox", "sql");
			Assert.True(screen.ValidateInformation());
			// InitTestConnection returns true once valid, and the elements are filled by the time
			// ConstructConnectionString runs.
			Assert.True(screen.InitTestConnection());
			Assert.Equal("ServerName=demo16;DatabaseName=sales;UserID=dba;Password=sql", driver.ConstructConnectionString(driver.ConnectionElements));
			// The only catalog is the database typed in.
			Assert.Equal(new[] { "sales" }, driver.GetAllCatalogNames());
		}


		[Fact]
		public void AseScreenFillsTheConnectionElementsFromItsTextBoxes()
		{
			var driver = new SybaseAseDBDriver();
			var screen = driver.CreateConnectionDataControl(false);
			Type(screen, "_serverTextBox", "127.0.0.1");
			Type(screen, "_portTextBox", "5000");
			Type(screen, "_loginIDTextBox", "sa");
			Type(screen, "_passwordTextBox", "secret");
			var testClicked = false;
			screen.TestConnectionClicked += (s, e) => testClicked = true;
			((Button)((Control)screen).Controls["_testConnectionButton"]).PerformClick();
			// Clicking the screen's button raises TestConnectionClicked, which the handler above
			// records.
			Assert.True(testClicked);
			// No database box was filled, so the string uses master.
			Assert.Equal("Data Source=127.0.0.1;Port=5000;Database=master;UID=sa;PWD=secret", driver.ConstructConnectionString(driver.ConnectionElements));
		}


		/// <summary>
		/// Sets the text of the screen's text box with the name specified, as typing does.
		/// </summary>
		private static void Type(IConnectionDataControl screen, string textBoxName, string text)
		{
			((Control)screen).Controls[textBoxName].Text = text;
		}
	}
}
