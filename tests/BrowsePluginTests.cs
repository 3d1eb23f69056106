/*
 * Tests drive BrowsePlugin through the test class itself, which serves as its IHost: get_Variable
 * hands out a fresh temp folder as PluginPath and EchoText collects each message in _echoed. Load
 * writes GenieBrowse.xml from name and URL pairs, then calls Initialize, so each test starts from
 * a known table. Results are checked through ParseInput's return value and the exact echoed lines.
 * ShowAnd reaches the window while Show blocks in its modal loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using GeniePlugin.Interfaces;
using Xunit;

namespace GenieBrowse.Tests
{
	// The plug-in keeps its table and host in statics, so all tests live in one class and run in turn.
	public class BrowsePluginTests : IHost
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own random folder.
		/// </summary>
		private string _pluginPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private List<string> _echoed = new List<string>();
		private BrowsePlugin _plugin = new BrowsePlugin();

		string IHost.get_Variable(string name)
		{
			// Other names give null here, whereas the console host returns "".
			return name == "PluginPath" ? _pluginPath : null;
		}

		void IHost.EchoText(string text)
		{
			_echoed.Add(text);
		}

		private void Load(params string[] nameAndUrl)
		{
			Directory.CreateDirectory(_pluginPath);
			var xml = "";
			for (int i = 0; i < nameAndUrl.Length; i += 2)
				xml += "<BrowseTable><Name>" + nameAndUrl[i] + "</Name><URL>" + nameAndUrl[i + 1] + "</URL></BrowseTable>";
			File.WriteAllText(Path.Combine(_pluginPath, "GenieBrowse.xml"), "<DocumentElement>" + xml + "</DocumentElement>");
			_plugin.Initialize(this);
		}

		// Opens the window through Show() and lets the given action work on it inside its modal loop.
		private void ShowAnd(Action<Form, DataGridView> action)
		{
			// Show does not return until the window closes, so the timer's Tick runs inside that
			// modal loop; stopping it first makes the action run once.
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				timer.Stop();
				// Single throws unless exactly one browse window is open.
				var form = Application.OpenForms.Cast<Form>().Single(f => f is GenieBrowseForm);
				action(form, form.Controls.OfType<DataGridView>().Single());
			};
			timer.Start();
			_plugin.Show();
		}

		[Fact]
		public void LoadReadsTheFileAndAMissingFileKeepsTheTable()
		{
			Load("wiki", "w/%s");
			// This subfolder was never created, so the second Initialize finds no file and the
			// table from the first Load must remain.
			_pluginPath = Path.Combine(_pluginPath, "empty");
			_plugin.Initialize(this);
			_plugin.ParseInput("/browse");
			Assert.Contains("wiki - w/%s", _echoed);
		}

		[Fact]
		public void BrowseAloneListsTheSiteCodesByName()
		{
			Load("zed", "z/%s", "abc", "a/%s");
			Assert.Equal("", _plugin.ParseInput("/browse"));
			// Only listing lines contain " - "; "abc" must come before "zed" even though the file
			// lists "zed" first.
			Assert.Equal(new[] { "abc - a/%s", "zed - z/%s" }, _echoed.Where(l => l.Contains(" - ")));
		}

		[Fact]
		public void SiteCodeFillsEveryPlaceholderAndPrefixesOnlyNonHttp()
		{
			Load("wiki", "w/?q=%s&amp;r=%s", "sec", "https://s/%s");
			Assert.Equal("", _plugin.ParseInput("/Browse WIKI red fox"));
			_plugin.ParseInput("/browse sec cat");
			Assert.Equal(new[] { "Unable to launch URL: http://w/?q=red fox&r=red fox", "Unable to launch URL: https://s/cat" }, _echoed);
		}

		[Fact]
		public void UnknownSiteCodeIsReported()
		{
			Load("wiki", "w/%s");
			_plugin.ParseInput("/browse nope fox");
			Assert.Equal(new[] { "No browse definition for search type: nope" }, _echoed);
		}

		[Fact]
		public void UrlLaunchesTheRejoinedAddress()
		{
			Load();
			// The words after "url" are joined back with single spaces.
			Assert.Equal("", _plugin.ParseInput("/browse url example.com/a b"));
			Assert.Equal(new[] { "Unable to launch URL: http://example.com/a b" }, _echoed);
		}

		[Fact]
		public void OtherLinesPassUnchanged()
		{
			Load();
			Assert.Equal("say /browse", _plugin.ParseInput("say /browse"));
		}

		[Fact]
		public void WindowSavesRowsAndCloseWithoutSaveKeepsTheFile()
		{
			Load("wiki", "w/%s", "old", "o/%s");
			// Assertions wait until the window is closed, so a failure cannot leave it open.
			var shown = new List<object>();
			ShowAnd((form, grid) =>
			{
				// The rows start as wiki and old, so row 1 holds "old"; the null URL of "new" is
				// later saved as "".
				shown.Add(grid.Rows[1].Cells[0].Value);
				grid.Rows[0].Cells[1].Value = "v/%s";
				grid.Rows.RemoveAt(1);
				grid.Rows.Add("new", null);
				form.Controls.OfType<Button>().Single().PerformClick();
			});
			var file = Path.Combine(_pluginPath, "GenieBrowse.xml");
			var saved = File.ReadAllText(file);
			ShowAnd((form, grid) =>
			{
				// Two saved rows plus the grid's empty new-row line give 3.
				shown.Add(grid.Rows.Count);
				grid.Rows.Clear();
				form.Close();
			});
			Assert.Equal(new object[] { "old", 3 }, shown);
			Assert.Equal(saved, File.ReadAllText(file));
			// The saved rows are used at once, and again after a restart; an empty cell reads as "".
			_plugin.ParseInput("/browse new x");
			_plugin.Initialize(this);
			_plugin.ParseInput("/browse wiki x");
			_plugin.ParseInput("/browse old x");
			Assert.Equal(new[] { "Unable to launch URL: http://", "Unable to launch URL: http://v/x", "No browse definition for search type: old" }, _echoed);
		}

		[Fact]
		public void FileErrorsAreReported()
		{
			// A file that another opener holds, a file that is not well-formed, then a folder that is not there to write to.
			Load("wiki", "w/%s");
			// FileShare.None keeps the file locked, so this Initialize cannot read it.
			using (File.Open(Path.Combine(_pluginPath, "GenieBrowse.xml"), FileMode.Open, FileAccess.Read, FileShare.None))
			{
				_plugin.Initialize(this);
			}
			File.WriteAllText(Path.Combine(_pluginPath, "GenieBrowse.xml"), "<DocumentElement><BrowseTable><Name>x</URL>");
			_plugin.Initialize(this);
			_pluginPath = Path.Combine(_pluginPath, "missing");
			_plugin.Initialize(this);
			BrowsePlugin.SaveSettings();
			// Only the text up to ": " is compared, since the error detail after it varies.
			Assert.Equal(new[] { "Error reading Browse settings file: ", "Error reading Browse settings file: ", "Error writing to Browse settings file: " }, _echoed.Select(l => l.Substring(0, l.IndexOf(':') + 2)));
		}
	}
}
