// Stands in for the host's interface assembly GeniePlugin.Interfaces: only the members the plug-in uses.
namespace GeniePlugin.Interfaces
{
	public interface IHost
	{
		string get_Variable(string name);
		void EchoText(string text);
	}

	public interface IPlugin
	{
		void Initialize(IHost host);
		void Show();
		void VariableChanged(string variable);
		string ParseText(string text, string window);
		string ParseInput(string text);
		void ParseXML(string xml);
		void ParentClosing();
		string Name { get; }
		string Version { get; }
		string Description { get; }
		string Author { get; }
		bool Enabled { get; set; }
	}
}
