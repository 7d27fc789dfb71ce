using Talrelor.Empower;
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Talrelor.Empower.QuickStart
{
    /// <summary>
    /// Clients reach this COM class only through IShowMeHelpSynchronizer, because no class
    /// interface is generated. The Guid and ProgId identify it when registered.
    /// </summary>
    [Guid("C4B4AB80-A65C-47E9-8EF0-E741CB26130E")]
    [ProgId("Talrelor.Empower.QuickStart.ShowMeHelpSynchronizer")]
 [ClassInterface(ClassInterfaceType.None  )]
    public class ShowMeHelpSynchronizer : IShowMeHelpSynchronizer
    {
        #region Consts

        public const int WM_COMMAND = 0x111; //constant for command window message, tells windows we're sending commands
        public const int WM_CLOSE = 0xF060; //constant for close window message, tells windows we want to close the app.

        #endregion

        #region Win32 Imports

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam); //import the PostMessage windows function to send commands

        #endregion

        #region Public Methods

        /// <summary>
        /// This field is shared per instance. NotifyQuickStart resets it and SendMsg may overwrite
        /// it, so overlapping calls on one instance can return each other's text.
        /// </summary>
        private string returnMessage = "";

        /// <summary>
        /// This method accepts any integer and passes it to Quickstart.  Quickstat will
        /// check for this value in its list of knonwn commands.
        /// </summary>
        /// <param name="intMsg">The integer command to send to Quickstart.net.</param>
        /// <returns>A confirmation message as a string used for logging and debugging purposes.</returns>
        public string NotifyQuickStart(int intMsg)
        {
            // Set before sending, so it stays unless SendMsg throws or PostMessage returns false.
            returnMessage = "QuickStart notified successfully.";
            SendMsg(intMsg); // send the Message
            return returnMessage; //return the return value or error message
        }
        #endregion 

        #region Private Helper Methods

        /// <summary>
        /// This method pass an integer to Quickstart.  Quickstart will check its list of known commands 
        /// using this value.
        /// </summary>
        /// <param name="intMsg">The integer command to send to Quickstart.net</param>
        private void SendMsg(int intMsg)
        {
            try
            {
                // If no QUICKSTART process runs, the array is empty and myProc[0] throws, which is
                // caught below. If several run, only the first found is used.
                Process[] myProc = Process.GetProcessesByName("QUICKSTART"); // find the quickstart process(s)
                IntPtr QSWin = myProc[0].MainWindowHandle; //grab the handle to the main window of the first quickstart process.
                // PostMessage queues the message without waiting, so success means only that it
                // was posted, not handled. intMsg travels in wParam.
                if (!PostMessage(QSWin, WM_COMMAND, intMsg, 0)) //Post windows command message, along with an integer command
                {
                    returnMessage = "QuickStart could not be notified - the command could not be posted.";
                }
            }
            catch (Exception err)
            {
                returnMessage = "QuickStart could not be notified - " + err.Message;
            }
        }

        #endregion  
    }
}
