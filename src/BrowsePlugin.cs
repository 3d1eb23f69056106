/*
 * A Genie plugin that intercepts "/browse" commands typed at the command line and opens a URL with
 * the system's default handler. The URL is either given directly or built from a named site
 * definition whose URL template has "%s" replaced by the search terms. Definitions live in a
 * static table that is loaded from GenieBrowse.xml in the plugin path during Initialize and
 * written back by SaveSettings. Initialize must run first, since both settings methods depend on
 * the host and path it stores.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using GeniePlugin.Interfaces;

namespace GenieBrowse
{
	public class BrowsePlugin : IPlugin
	{
		#region Variables
		public static IHost _host;
		private Form _form;

		private List<string> FileList = new List<string>();
		
		private bool _enabled = true;
		private static string geniePath;
		#endregion
		
		/// <summary>
		/// Sets _host and geniePath before LoadSettings, which needs both; without them,
		/// Path.Combine would receive a null path and throw.
		/// </summary>
		public void Initialize(IHost host)
		{
            _host = host;

			// This is how we "see" variables in Genie
            geniePath = _host.get_Variable("PluginPath");

            LoadSettings();
		}

		/// <summary>
		/// The DataTable for browse definitions.
		/// </summary>
		public static BrowseDataSet.BrowseTableDataTable BrowseDataTable = new BrowseDataSet.BrowseTableDataTable();
		public static bool TestMode = false;
		public static List<string> WindowNames = new List<string>();

        #region IPlugin
        public void Show()
		{
			// Reuses the existing form unless none has been created yet or it has been disposed.
			if (_form == null || _form.IsDisposed)
            {
                _form = new GenieBrowseForm();
			}

            _form.ShowDialog();
		}

		public void VariableChanged(string variable)
		{
		}

		public string ParseText(string text, string window)
		{
            //we can change text and return it
            return text;
		}

		/// <summary>
		/// Any input starting with "/browse", in any letter case, is consumed by returning an empty
		/// string, so Genie never sends it on. All other text is returned unchanged.
		/// </summary>
		public string ParseInput(string text)
		{
            //allows us to read, change text, intercept text, etc and return it
            if (text.ToLower().StartsWith("/browse"))
            {
                // Splits on single spaces, so repeated spaces produce empty entries that are kept
                // when the terms are joined back together.
                string[] SplitText = text.Split(' ');
                string URL = null;
                // A bare "/browse" prints usage and every definition, sorted by name, without
                // launching anything.
                if (SplitText.Length == 1)
                {
                    _host.EchoText("Browse Plugin options:");
                    _host.EchoText("/Browse <sitecode> <search term>");
                    _host.EchoText("/Browse url <url>");
                    _host.EchoText("");
                    _host.EchoText("Current site codes / URLs:");
                    foreach (var entry in BrowseDataTable.OrderBy(t => t.Name))
                    {
                        _host.EchoText(entry.Name + " - " + entry.URL);
                    }
                    _host.EchoText("");
                    _host.EchoText("Go to Browse under the Plugins menu to add more.");
                }
                else
                {
                    if (SplitText[1].ToLower() == "url")
                    {
                        URL = string.Join(" ", SplitText.Skip(2).ToArray());
                    }
                    else
                    {
                        // Site codes are matched case-insensitively; if several rows share a name,
                        // the first one is used.
                        var browse = BrowseDataTable.Where(t => t.Name.ToLower() == SplitText[1].ToLower()).FirstOrDefault();
                        if (browse == null)
                        {
                            _host.EchoText("No browse definition for search type: " + SplitText[1]);
                        }
                        else
                        {
                            // Example: template "site/?q=%s" with "/browse wiki foo bar" gives
                            // "site/?q=foo bar". With no terms, %s becomes an empty string.
                            URL = browse.URL.Replace("%s", string.Join(" ", SplitText.Skip(2).ToArray()));
                        }
                    }
                    // URL is null here only when the site code lookup failed, and that has already
                    // been reported.
                    if (URL != null)
                    {
                        if (!URL.StartsWith("http"))
                            URL = "http://" + URL;
                        try
                        {
                            // Any failure while launching is echoed to the user instead of being
                            // thrown back into Genie.
                            System.Diagnostics.Process.Start(URL);
                        }
                        catch (Exception)
                        {
                            _host.EchoText("Unable to launch URL: " + URL);
                        }
                    }
                }
                return string.Empty;
            }
            else
                return text;
		}

		public void ParseXML(string xml)
		{
			//this allows us to parse, intercept and do whatever we want with xml tags
		}

		public void ParentClosing()
		{
        }

        public string Name
		{
			get
			{
                //here we return the name of the plugin
                return "Browse";
			}
		}

		public string Version
		{
			get
			{
                //return version
                return "1.0";
			}
        }

		public string Description
		{
			get
			{
                //and the description
                return "Allows you to open the browser and do searches from the Genie command line.";
			}
		}

		public string Author
		{
			get
			{
                // and author
                return "Plugin Author <plugin.author@example.com>";
			}
        }

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
            }
        }
        #endregion

        #region Settings
        public static void LoadSettings()
		{
			string browseFile = Path.Combine(geniePath, @"GenieBrowse.xml");
			// If the file is missing, the table keeps its current rows.
			if (File.Exists(browseFile))
			{
				try
				{
					// Clearing first stops a reload from adding the file's rows a second time.
					// Only IO and XML errors are caught; any other exception propagates.
					BrowseDataTable.Clear();
                    BrowseDataTable.ReadXml(browseFile);
				}
				catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException)
				{
					_host.EchoText("Error reading Browse settings file: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Overwrites the file with the whole table; only IOException is reported.
		/// </summary>
		public static void SaveSettings()
		{
            string browseFile = Path.Combine(geniePath, @"GenieBrowse.xml");
            try
			{
				// we write our variable to the file in xml format
				BrowseDataTable.WriteXml(browseFile);
			}
			catch (IOException ex)
			{
				_host.EchoText("Error writing to Browse settings file: " + ex.Message);
			}
        }
        #endregion
    }
}
