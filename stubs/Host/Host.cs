// Stands in for the host program: it loads the plug-in and lists it, then passes each typed line
// through it as the host's command line does, or with "show" opens its window as the Plugins menu does.
using System;
using System.IO;
using GeniePlugin.Interfaces;
using GenieBrowse;

public class Host : IHost
{
	private string _pluginPath;

	public string get_Variable(string name)
	{
		return name == "PluginPath" ? _pluginPath : "";
	}

	public void EchoText(string text)
	{
		Console.WriteLine(text);
	}

	[STAThread]
	public static void Main(string[] args)
	{
		var host = new Host();
		host._pluginPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
		IPlugin plugin = new BrowsePlugin();
		plugin.Initialize(host);
		Console.WriteLine("Loaded " + plugin.Name + " " + plugin.Version + ": " + plugin.Description + " (" + plugin.Author + ")");
		if (args.Length > 1 && args[1] == "show")
		{
			plugin.Show();
			return;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string text = plugin.ParseInput(line);
			// An empty return means the plug-in took the line, so nothing is sent on.
			if (text != "")
				Console.WriteLine(text);
		}
	}
}
