using System;
using System.Runtime.InteropServices;

namespace Talrelor.Empower.QuickStart
{
    /// <summary>
    /// A dual interface serves both late-bound and early-bound COM clients. Registered clients
    /// depend on this Guid staying the same.
    /// </summary>
    [Guid("7293E9E6-8A88-45BD-B399-7D28FE0B4C0E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IShowMeHelpSynchronizer
    {
        /// <summary>
        /// This method accepts any integer and passes it to Quickstart.  Quickstat will
        /// check for this value in its list of knonwn commands.
        /// </summary>
        /// <param name="intMsg">The integer command to send to Quickstart.net.</param>
        /// <returns>A confirmation message as a string used for logging and debugging purposes.</returns>
        string NotifyQuickStart(int intMsg);

    }
}
