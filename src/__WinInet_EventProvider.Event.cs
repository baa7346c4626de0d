/*
 * Routes subscriptions made through the __WinInet_Event interface to the provider's add_ and
 * remove_ methods. On Finalize, under a lock on the provider, it unadvises each stored sink by its
 * cookie and then releases the connection point.
 */
using System.Runtime.InteropServices;
using System.Threading;

namespace DUNService
{
	sealed internal partial class __WinInet_EventProvider
	{
		event __WinInet_ConnectionMadeEventHandler __WinInet_Event.ConnectionMade
		{
			add
			{
				add_ConnectionMade(value);
			}
			remove
			{
				remove_ConnectionMade(value);
			}
		}

		event __WinInet_ConnectionClosedEventHandler __WinInet_Event.ConnectionClosed
		{
			add
			{
				add_ConnectionClosed(value);
			}
			remove
			{
				remove_ConnectionClosed(value);
			}
		}

		/// <summary>
		/// This detaches every sink that is still advised and releases the connection point.
		/// </summary>
		public void Finalize()
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint != null)
				{
					foreach (__WinInet_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					// The release follows the loop because each Unadvise call goes through this
					// connection point.
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
	}
}
