/*
 * Declares the creatable COM class for the dial-up service: its three methods are dispatched to
 * the COM object under DispIds, and its two events come from the __WinInet source interface.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System;

namespace DUNService
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("84FB84FC-A7A2-43D6-BDA9-394F2B65CB30")]
	[ComSourceInterfaces("DUNService.__WinInet\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class WinInetClass : _WinInet, WinInet, __WinInet_Event
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809348)]
		public virtual extern bool RasHangUp();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809349)]
		public virtual extern void ListDUNs([In][Out] ref Array sDunList);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809350)]
		public virtual extern int StartDUN([In][Out] ref int hWnd, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string strDUN);
		public virtual extern event __WinInet_ConnectionMadeEventHandler ConnectionMade;
		public virtual extern event __WinInet_ConnectionClosedEventHandler ConnectionClosed;
	}
}
