using System;
using System.Reflection;
using System.Runtime.InteropServices;
using DUNService;

namespace Example
{
	/// <summary>
	/// This dials a DUN entry, hangs it up twice and prints the events that the service raises.
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			WinInet dun = new WinInet();
			// Mono has no COM event glue, so this does the runtime's part and makes the provider that
			// the event interface names.
			ComEventInterfaceAttribute events = (ComEventInterfaceAttribute)typeof(__WinInet_Event).GetCustomAttribute(typeof(ComEventInterfaceAttribute));
			__WinInet_Event provider = (__WinInet_Event)Activator.CreateInstance(events.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { dun }, null);
			provider.ConnectionMade += () => Console.WriteLine("Connection made");
			provider.ConnectionClosed += () => Console.WriteLine("Connection closed");
			int hWnd = 0;
			string entry = args.Length > 0 ? args[0] : "";
			Console.WriteLine("StartDUN: " + dun.StartDUN(ref hWnd, ref entry));
			Console.WriteLine("RasHangUp: " + dun.RasHangUp());
			Console.WriteLine("RasHangUp: " + dun.RasHangUp());
			((IDisposable)provider).Dispose();
		}
	}
}
