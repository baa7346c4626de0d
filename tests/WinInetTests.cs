/*
 * Drives the WinInet object through dial and hang-up calls and counts how often the ConnectionMade
 * and ConnectionClosed handlers run, to check how adding handlers, removing them, adding one twice
 * and disposing the event provider change those counts.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

namespace DUNService.Tests
{
	/// <summary>
	/// These run each job of the service against the stand-in server in stubs/.
	/// </summary>
	public class WinInetTests
	{
		private readonly WinInet dun = new WinInet();
		private readonly __WinInet_Event provider;
		/// <summary>
		/// xUnit builds a new class instance for each test, so both counters and the provider start
		/// fresh every time.
		/// </summary>
		private int made;
		private int closed;

		public WinInetTests()
		{
			// This is the runtime's part, which Mono lacks: the provider named by the event interface.
			ComEventInterfaceAttribute events = (ComEventInterfaceAttribute)typeof(__WinInet_Event).GetCustomAttribute(typeof(ComEventInterfaceAttribute));
			provider = (__WinInet_Event)Activator.CreateInstance(events.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { dun }, null);
		}

		private void Made()
		{
			made++;
		}

		private void Closed()
		{
			closed++;
		}

		private int StartDUN()
		{
			int hWnd = 0;
			string entry = "";
			return dun.StartDUN(ref hWnd, ref entry);
		}

		[Fact]
		public void DialAndHangUp()
		{
			provider.ConnectionMade += Made;
			provider.ConnectionClosed += Closed;
			// A successful dial returns 0 and raises ConnectionMade once.
			Assert.Equal(0, StartDUN());
			Assert.Equal(1, made);
			Assert.Equal(0, closed);
			Assert.True(dun.RasHangUp());
			Assert.Equal(1, closed);
			// A second hang-up, with nothing left to close, returns false and raises no more
			// events.
			Assert.False(dun.RasHangUp());
			Assert.Equal(1, made);
			Assert.Equal(1, closed);
		}

		[Fact]
		public void RemovedHandlersAreNotCalled()
		{
			int other = 0;
			__WinInet_ConnectionMadeEventHandler counter = () => other++;
			provider.ConnectionMade += Made;
			provider.ConnectionMade += counter;
			provider.ConnectionMade -= Made;
			// Closed was never added here, so this removal is expected to change nothing.
			provider.ConnectionClosed -= Closed;
			StartDUN();
			Assert.Equal(0, made);
			Assert.Equal(1, other);
			provider.ConnectionMade -= counter;
			provider.ConnectionClosed += Closed;
			dun.RasHangUp();
			Assert.Equal(1, closed);
		}

		[Fact]
		public void HandlerAddedTwiceIsCalledTwice()
		{
			provider.ConnectionMade += Made;
			provider.ConnectionMade += Made;
			StartDUN();
			Assert.Equal(2, made);
			// The two adds are kept as two entries and one removal drops only one, so the next
			// dial adds 1: 2 + 1 = 3.
			provider.ConnectionMade -= Made;
			dun.RasHangUp();
			StartDUN();
			Assert.Equal(3, made);
		}

		[Fact]
		public void NoHandlerIsCalledAfterDispose()
		{
			provider.ConnectionMade += Made;
			provider.ConnectionClosed += Closed;
			((IDisposable)provider).Dispose();
			// After Dispose the calls still run, but neither handler is reached.
			StartDUN();
			dun.RasHangUp();
			Assert.Equal(0, made);
			Assert.Equal(0, closed);
		}
	}
}
