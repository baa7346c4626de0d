using System.Runtime.InteropServices;

namespace DUNService
{
	/// <summary>
	/// This is the interface that callers create, and new WinInet() makes the WinInetClass coclass.
	/// </summary>
	[Guid("F577C3C0-9652-466C-8CEC-468B6A17E82B")]
	[CoClass(typeof(WinInetClass))]
	[ComImport]
	public interface WinInet : _WinInet, __WinInet_Event
	{
	}
}
