/*
 * Declares the hidden dual COM interface that WinInetClass implements; its DispIds match the class
 * members one to one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DUNService
{
	[Guid("F577C3C0-9652-466C-8CEC-468B6A17E82B")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	public interface _WinInet
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809348)]
		bool RasHangUp();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809349)]
		void ListDUNs([In][Out] ref Array sDunList);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809350)]
		int StartDUN([In][Out] ref int hWnd, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string strDUN);
	}
}
