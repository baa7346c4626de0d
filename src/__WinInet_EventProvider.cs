/*
 * Links managed event handlers to the COM object's __WinInet connection point. Each added handler
 * gets its own __WinInet_SinkHelper, which is advised separately and kept in a list together with
 * its cookie. Removing a handler finds the first sink holding an equal delegate and unadvises it.
 * The connection point is looked up on the first add and released when the last sink is removed,
 * so a later add looks it up again. Every add and remove locks on the provider instance.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace DUNService
{
	sealed internal partial class __WinInet_EventProvider : __WinInet_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor; Init asks it for the connection point each time the point
		/// must be found again.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null before the first add and after the last removal; the add methods test it to decide
		/// whether Init must run.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			// This is the IID of the __WinInet event interface that the sinks implement.
			Guid iid = typeof(__WinInet).GUID;
			m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
			// A fresh list is created with each lookup, so the list and the connection point share
			// the same lifetime.
			m_aEventSinkHelpers = new ArrayList();
		}

		public void add_ConnectionMade(__WinInet_ConnectionMadeEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				__WinInet_SinkHelper sinkHelper = new __WinInet_SinkHelper();
				// Advise runs before the delegate is stored, so a callback that arrives in between
				// finds a null delegate and does nothing; if Advise throws, the sink never enters
				// the list.
				m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
				sinkHelper.m_ConnectionMadeDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void remove_ConnectionMade(__WinInet_ConnectionMadeEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				// The list is null before any add and after the last removal, so removing a
				// handler then does nothing.
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						__WinInet_SinkHelper sinkHelper = (__WinInet_SinkHelper)m_aEventSinkHelpers[index];
						// Only the first matching sink is removed, so a handler added twice needs
						// two removals.
						if (sinkHelper.m_ConnectionMadeDelegate != null && sinkHelper.m_ConnectionMadeDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							// count was read before RemoveAt, so 1 means the list is now empty.
							// For example, with two handlers added and one removed, count is 2 and
							// the point stays. Nulling both fields makes the next add run Init
							// again.
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Follows the same steps as add_ConnectionMade but stores the ConnectionClosed delegate;
		/// each sink carries only one of the two delegates.
		/// </summary>
		public void add_ConnectionClosed(__WinInet_ConnectionClosedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				__WinInet_SinkHelper sinkHelper = new __WinInet_SinkHelper();
				m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
				sinkHelper.m_ConnectionClosedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void remove_ConnectionClosed(__WinInet_ConnectionClosedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						__WinInet_SinkHelper sinkHelper = (__WinInet_SinkHelper)m_aEventSinkHelpers[index];
						// Sinks made for ConnectionMade have a null closed delegate, so this check
						// skips them.
						if (sinkHelper.m_ConnectionClosedDelegate != null && sinkHelper.m_ConnectionClosedDelegate.Equals(handler))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public __WinInet_EventProvider(object pContainer)
		{
			// The cast throws if pContainer does not support IConnectionPointContainer; no lookup
			// happens until the first add.
			m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
		}

		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
