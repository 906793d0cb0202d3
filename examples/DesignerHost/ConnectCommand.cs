using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DesignerHost
{
	/// <summary>
	/// The 'connect' command: does what the designer's connect dialog does. It opens, in a form, the screen through which the driver
	/// collects its connection data: the driver's own control if the driver provides one (IDBConnectionDataControlProvider), else a
	/// PropertyGrid over the driver's connection-data collector. On OK it prints the connection elements collected and goes on as the
	/// 'catalog' command does with them.
	/// </summary>
	public class ConnectCommand
	{
		#region Class Member Declarations
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the connection elements, the listing and the catalog to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public ConnectCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Runs the command with the arguments specified: the driver name, then optionally NAME=VALUE pairs the screen starts with (the
		/// collector's properties, or for a driver with its own control its connection elements), the catalog command's options and
		/// --accept-after=SECONDS, which presses OK after that many seconds (for runs without a user, e.g. under xvfb-run).
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 on success, 1 on an error (or Cancel), which is printed</returns>
		public int Run(IList<string> arguments)
		{
			var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var driverName = CatalogCommand.SplitArguments(arguments, values, options).FirstOrDefault();
			var catalogCommand = new CatalogCommand(this._output, this._error);
			try
			{
				var driver = DriverLocator.CreateDriver(driverName);
				string acceptAfter;
				int secondsToAccept = -1;
				if(options.TryGetValue("accept-after", out acceptAfter) && !int.TryParse(acceptAfter, out secondsToAccept))
				{
					throw new ArgumentException(string.Format("'{0}' isn't a number of seconds.", acceptAfter));
				}
				using(var form = new ConnectForm(driver, values, secondsToAccept))
				{
					var result = form.ShowDialog();
					if(result != DialogResult.OK)
					{
						throw new InvalidOperationException(result == DialogResult.Abort ? "The connection data is incomplete or invalid. " + form.StatusText : "Cancelled.");
					}
				}
				this._output.WriteLine("Connection elements:");
				foreach(var pair in driver.ConnectionElements.OrderBy(p => (int)p.Key))
				{
					this._output.WriteLine("  {0}={1}", GetElementName(pair.Key), IsPasswordElement(pair.Key) && !string.IsNullOrEmpty(pair.Value) ? "***" : pair.Value);
				}
				catalogCommand.RetrieveAndPrintCatalog(driver, options);
				return 0;
			}
			catch(Exception ex)
			{
				catalogCommand.ReportError(ex);
				return 1;
			}
		}


		/// <summary>
		/// Gets the name of the connection element specified as first declared, followed by the other names the enum has for it, if any.
		/// </summary>
		private static string GetElementName(ConnectionElement element)
		{
			var names = typeof(ConnectionElement).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => (ConnectionElement)f.GetValue(null) == element)
												 .Select(f => f.Name).ToList();
			return names.Count > 1 ? string.Format("{0} (also {1})", names[0], string.Join(", ", names.Skip(1))) : element.ToString();
		}


		/// <summary>
		/// Returns true if the connection element specified holds a password, which isn't printed.
		/// </summary>
		private static bool IsPasswordElement(ConnectionElement element)
		{
			return (element == ConnectionElement.Password) || (element == ConnectionElement.DatabasePassword) || (element == ConnectionElement.AccessDBPassword);
		}
	}


	/// <summary>
	/// The connect form: the driver's connection-data screen with OK and Cancel. OK is accepted only if the screen validates its data and
	/// fills the driver's connection elements; else the form says so and stays open.
	/// </summary>
	internal class ConnectForm : Form
	{
		#region Class Member Declarations
		private readonly DBDriverBase _driver;
		private readonly IConnectionDataControl _connectionDataControl;
		private readonly ConnectionDataBase _collector;
		private readonly Label _statusLabel;
		private readonly Button _okButton;
		private readonly Timer _acceptTimer;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driver">The driver whose connection data is collected.</param>
		/// <param name="values">The values the screen starts with (per property of the collector, or per connection element for a driver with
		/// its own control).</param>
		/// <param name="secondsToAccept">After how many seconds OK is pressed; negative for never.</param>
		internal ConnectForm(DBDriverBase driver, IDictionary<string, string> values, int secondsToAccept)
		{
			_driver = driver;
			this.Text = string.Format("Connect: {0} {1}", driver.DBDriverType, driver.DBDriverVersion);
			this.ClientSize = new Size(480, 360);
			this.StartPosition = FormStartPosition.CenterScreen;
			Control screen;
			var provider = driver as IDBConnectionDataControlProvider;
			if(provider != null)
			{
				_connectionDataControl = provider.CreateConnectionDataControl(false);
				if(values.Count > 0)
				{
					CatalogCommand.ApplyConnectionElements(driver, values);
					_connectionDataControl.FillControls();
				}
				_connectionDataControl.TestConnectionClicked += (s, e) => this.TestConnection();
				screen = (Control)_connectionDataControl;
			}
			else
			{
				_collector = driver.CreateConnectionDataCollector();
				CatalogCommand.SetConnectionDataProperties(_collector, values);
				screen = new PropertyGrid() { SelectedObject = _collector, ToolbarVisible = false };
			}
			screen.Dock = DockStyle.Fill;
			_statusLabel = new Label() { Dock = DockStyle.Bottom, Height = 36, ForeColor = Color.DarkRed };
			_okButton = new Button() { Text = "OK" };
			_okButton.Click += (s, e) => this.Accept();
			var cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(_okButton);
			this.Controls.Add(screen);
			this.Controls.Add(_statusLabel);
			this.Controls.Add(buttons);
			this.AcceptButton = _okButton;
			this.CancelButton = cancelButton;
			if(secondsToAccept >= 0)
			{
				_acceptTimer = new Timer() { Interval = Math.Max(1, secondsToAccept * 1000) };
				_acceptTimer.Tick += (s, e) => this.AcceptUnattended();
				this.Shown += (s, e) => _acceptTimer.Start();
			}
		}


		/// <summary>
		/// Accepts the data entered: the screen validates it and fills the driver's connection elements; the form then closes with OK.
		/// </summary>
		private void Accept()
		{
			var filled = (_connectionDataControl != null) ? (_connectionDataControl.ValidateInformation() && _connectionDataControl.InitTestConnection())
														  : _collector.InitTestConnection();
			if(!filled)
			{
				_statusLabel.Text = "Incomplete or invalid: " + (_collector != null ? CatalogCommand.DescribeConnectionData(_collector) : "fill in the required fields.");
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}


		/// <summary>
		/// Presses OK for a run without a user; if the data isn't accepted the form closes without OK.
		/// </summary>
		private void AcceptUnattended()
		{
			_acceptTimer.Stop();
			_okButton.PerformClick();
			if(this.DialogResult != DialogResult.OK)
			{
				this.DialogResult = DialogResult.Abort;
				this.Close();
			}
		}


		/// <summary>
		/// Tests a connection with the connection elements the driver's control just filled, and shows the result.
		/// </summary>
		private void TestConnection()
		{
			try
			{
				using(var connection = _driver.CreateConnection())
				{
					connection.Open();
					_statusLabel.Text = "Connected: " + connection.ServerVersion;
				}
			}
			catch(Exception ex)
			{
				_statusLabel.Text = "Connection failed: " + ex.Message;
			}
		}


		/// <summary>
		/// Disposes the timer with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (_acceptTimer != null))
			{
				_acceptTimer.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the text the form shows about the data entered.
		/// </summary>
		internal string StatusText
		{
			get { return _statusLabel.Text; }
		}
		#endregion
	}
}
