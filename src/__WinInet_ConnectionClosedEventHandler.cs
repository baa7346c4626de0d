/*
 * Delegate type for ConnectionClosed handlers: no arguments, no result.
 */
namespace DUNService
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void __WinInet_ConnectionClosedEventHandler();
}
