/*
 * Receives __WinInet callbacks from the COM object and forwards each one to its stored delegate,
 * doing nothing when that delegate is null. The event provider creates one instance per added
 * handler and sets only one of the two delegates.
 */
namespace DUNService
{
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class __WinInet_SinkHelper : __WinInet
	{
		public __WinInet_ConnectionMadeEventHandler m_ConnectionMadeDelegate;
		public __WinInet_ConnectionClosedEventHandler m_ConnectionClosedDelegate;
		/// <summary>
		/// Cookie filled in by Advise; the provider passes it to Unadvise when the matching handler
		/// is removed.
		/// </summary>
		public int m_dwCookie;

		public void ConnectionMade()
		{
			if (m_ConnectionMadeDelegate != null)
			{
				m_ConnectionMadeDelegate();
				return;
			}
		}

		public void ConnectionClosed()
		{
			if (m_ConnectionClosedDelegate != null)
			{
				m_ConnectionClosedDelegate();
				return;
			}
		}

		internal __WinInet_SinkHelper()
		{
			m_dwCookie = 0;
			m_ConnectionMadeDelegate = null;
			m_ConnectionClosedDelegate = null;
		}
	}
}
