/*
 * Runs a licensing plug-in from the command line. It loads the assembly named first, creates the
 * first ILicensePlugin type found there, prints its language, then runs each later verb in turn on
 * that one instance. Run prints each call's result or exception message on one line, so a failing
 * call does not stop later verbs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Talrelor.Licensing.Wizard;

namespace LicensingHost
{
	/// <summary>
	/// Does the licensing wizard's part: loads a plug-in assembly, asks for the language first,
	/// then runs the verbs given, in order, on the one plug-in object, printing each result.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: LicensingHost.exe PLUGIN.dll [language | login-mode | services | login USER PASSWORD SERVICE"
					+ " | request | activate FILE | list | deactivate FILE | show FILE | scheme | clear]...");
				return 2;
			}
			// First throws if no type implements ILicensePlugin. This call and CreateInstance run
			// outside Run, so a failure in either ends the program.
			Type pluginType = Assembly.LoadFrom(args[0]).GetTypes().First(t => typeof(ILicensePlugin).IsAssignableFrom(t));
			ILicensePlugin plugin = (ILicensePlugin)Activator.CreateInstance(pluginType);
			Run("language", () => plugin.GetLanguageType());
			for (int i = 1; i < args.Length; i++)
			{
				string verb = args[i];
				switch (verb)
				{
					case "language": break;
					case "login-mode": Run(verb, () => plugin.LoginRequired()); break;
					case "services": Run(verb, () => plugin.ListServices()); break;
					case "login":
						// login takes the next three arguments. If fewer remain, the indexing
						// throws here, outside Run, and ends the program.
						string user = args[++i], password = args[++i], service = args[++i];
						// The concatenation reads service after Authenticate returns, so it shows
						// the value the plug-in left in the ref argument.
						Run(verb, () => plugin.Authenticate(user, password, ref service) + " (service " + service + ")");
						break;
					case "request": Run(verb, () => plugin.GetInfoforNewLicense()); break;
					// The file is read inside the lambda, so a missing file is printed as an error
					// line rather than ending the program.
					case "activate": string activation = args[++i]; Run(verb, () => plugin.AddLicenses(File.ReadAllText(activation))); break;
					case "list": Run(verb, () => plugin.ListLicenses()); break;
					case "deactivate": string export = args[++i]; Run(verb, () => plugin.ExportLicenses(File.ReadAllText(export))); break;
					case "show": string shown = args[++i]; Run(verb, () => Show(plugin, shown)); break;
					case "scheme": Run(verb, () => plugin.WhichLicensingSchemeAllowed() + ", new licensing flag " + plugin.IsNewLicensingFlag()); break;
					case "clear": Run(verb, () => plugin.ClearAllLicenses(0)); break;
					default: Console.Error.WriteLine("unknown verb: " + verb); return 2;
				}
			}
			return 0;
		}

		private static void Run(string verb, Func<object> call)
		{
			string result;
			try
			{
				// Convert.ToString gives an empty string for null, so a call that returns null
				// prints only the verb.
				result = Convert.ToString(call());
			}
			catch (Exception e)
			{
				result = "error: " + e.Message;
			}
			Console.WriteLine(verb + ": " + result);
		}

		private static string Show(ILicensePlugin plugin, string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			LicenseViewData tree = new LicenseViewData();
			bool built = plugin.BuildDisplayData(tree, doc);
			StringWriter text = new StringWriter();
			// Depth -1 leaves the root itself unprinted. Its children print at depth 0 with no
			// indent, and grandchildren at depth 1 with two spaces.
			Print(tree, -1, text);
			return built + text.ToString();
		}

		private static void Print(LicenseViewData row, int depth, StringWriter text)
		{
			if (depth >= 0)
			{
				text.Write("\n" + new string(' ', 2 * depth) + (row.IsEnabled ? "" : "(disabled) ")
					+ (row.Values == null ? "" : string.Concat(row.Values.ToArray())));
			}
			foreach (LicenseViewData child in row.Children)
			{
				Print(child, depth + 1, text);
			}
		}
	}
}
