using System.Runtime.InteropServices;

namespace DUNService
{
	/// <summary>
	/// These are the managed events of the __WinInet source interface, and a subscription is handed
	/// to the event provider.
	/// </summary>
	[ComEventInterface(typeof(__WinInet), typeof(__WinInet_EventProvider))]
	[ComVisible(false)]
	public interface __WinInet_Event
	{
		event __WinInet_ConnectionMadeEventHandler ConnectionMade;
		event __WinInet_ConnectionClosedEventHandler ConnectionClosed;
	}
}
