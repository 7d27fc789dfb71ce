/*
 * Calls NotifyQuickStart once with no process named QUICKSTART running and once while a copy of
 * /bin/sleep under that name runs from a fresh temporary folder, checking the message for each
 * case.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Talrelor.Empower.QuickStart;
using Xunit;

namespace Talrelor.Tests
{
	public class QuickStartTests
	{
		[Fact]
		public void NotifyQuickStart_ReportsWhetherAQuickStartProcessRuns()
		{
			IShowMeHelpSynchronizer synchronizer = new ShowMeHelpSynchronizer();
			Assert.StartsWith("QuickStart could not be notified - ", synchronizer.NotifyQuickStart(7));

			// A copy of sleep named QUICKSTART stands in for the QuickStart program.
			string standIn = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "QUICKSTART");
			Directory.CreateDirectory(Path.GetDirectoryName(standIn));
			File.Copy("/bin/sleep", standIn);
			using (Process quickStart = Process.Start(standIn, "30"))
			{
				try
				{
					// Polls at most 50 times, 100 ms apart, until the process is visible by name,
					// then asserts either way.
					for (int i = 0; i < 50 && Process.GetProcessesByName("QUICKSTART").Length == 0; i++)
					{
						Thread.Sleep(100);
					}
					Assert.Equal("QuickStart notified successfully.", synchronizer.NotifyQuickStart(7));
				}
				finally
				{
					quickStart.Kill();
					Directory.Delete(Path.GetDirectoryName(standIn), true);
				}
			}
		}
	}
}
