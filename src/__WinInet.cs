/*
 * Declares the IDispatch-only source interface on which the COM object raises ConnectionMade
 * (DispId 1) and ConnectionClosed (DispId 2); __WinInet_SinkHelper implements it to receive them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DUNService
{
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[Guid("28EFFD85-7240-4FD4-95B1-F25D0D3717B9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	public interface __WinInet
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(1)]
		void ConnectionMade();
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2)]
		void ConnectionClosed();
	}
}
