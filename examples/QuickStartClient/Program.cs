using System;
using Talrelor.Empower.QuickStart;

namespace QuickStartClient
{
	/// <summary>
	/// Plays the COM client's part: sends the command number given on the command line to QuickStart.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: QuickStartClient.exe COMMAND-NUMBER");
				return 2;
			}
			IShowMeHelpSynchronizer synchronizer = new ShowMeHelpSynchronizer();
			Console.WriteLine(synchronizer.NotifyQuickStart(int.Parse(args[0])));
			return 0;
		}
	}
}
