using System;
using System.Windows.Forms;
using IniFiles;

namespace IniExample
{
	// Puts an IniControl on a Form, writes a string, an integer and a bool to the INI file named on
	// the command line, reads them back, prints them and closes.
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("Name the INI file to write: IniExample <file.ini>");
				return 1;
			}
			string path = args[0];
			if (!IniControl.IsExist(path, true))
			{
				Console.Error.WriteLine("Cannot create " + path);
				return 1;
			}
			Form form = new Form();
			form.Text = "IniExample";
			form.Controls.Add(new IniControl());
			form.Shown += (s, e) =>
			{
				IniControl.WriteString("Example", "name", "IniControl", path);
				IniControl.WriteInteger("Example", "count", 42, path);
				IniControl.WriteBool("Example", "enabled", true, path);
				Console.WriteLine("name = " + IniControl.ReadString("Example", "name", "", path));
				Console.WriteLine("count = " + IniControl.ReadInteger("Example", "count", 0, path));
				Console.WriteLine("enabled = " + IniControl.ReadBool("Example", "enabled", false, path));
				form.Close();
			};
			Application.Run(form);
			return 0;
		}
	}
}
