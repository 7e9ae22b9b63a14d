/*
 * Links .NET event subscriptions to a COM connection point. Each add_ call creates a sink helper,
 * advises it on the connection point and stores it with its cookie; each remove_ call finds the
 * matching helper, unadvises it and drops it. The connection point is looked up lazily on the
 * first add, from the container passed to the constructor, and is released when the last helper is
 * removed or on Dispose. SendStatus and Finished helpers share one list and one connection point,
 * and every public method locks on this instance.
 */
namespace QuasaDex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;
    using System.Collections;
    using System.Threading;

    internal sealed class _IIQTCheckEvents_EventProvider : _IIQTCheckEvents_Event, IDisposable
    {
        // Object reference for event connection point.
        private IConnectionPointContainer m_ConnectionPointContainer;
        // Event sink helper collection.
        private ArrayList m_aEventSinkHelpers;
        // Connection point ptr.
        private IConnectionPoint m_ConnectionPoint;
        // Initializes the event provider.
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // The connection point is looked up by a fixed interface GUID built from sixteen
            // bytes, so changing them binds to a different outgoing interface.
            Guid connectionPointGuid = new Guid(new byte[] { 0x54, 0xe8, 0xe8, 0x10, 0x83
                , 0xd4, 0x66, 0x4e, 0x98, 0xc3, 0x57, 0xb3, 0xed, 0x4e, 0xf6, 0x96 });

            m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointGuid, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            // A fresh list is created each time the connection point is looked up, so helpers from
            // an earlier connection never carry over.
            m_aEventSinkHelpers = new ArrayList();
        }

        // Adds an event handler for the SendStatus event.
        public void add_SendStatus(_IIQTCheckEvents_SendStatusEventHandler action)
        {
			Monitor.Enter(this);
            try
			{
				// The connection point is null before the first add and again after the last
				// remove or Dispose, so subscribing again reconnects through the same container.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IIQTCheckEvents_SinkHelper eventSinkHelper = new _IIQTCheckEvents_SinkHelper();
				int cookie = 0;
				// Advise runs before the helper is stored, so if it throws the list is unchanged
				// and the finally block still releases the lock.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Each subscription gets its own helper and cookie, so adding the same delegate
				// twice advises twice and needs two removes.
				eventSinkHelper.m_SendStatusDelegate = action;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
        }

        // Removes an event handler for the SendStatus event.
        public void remove_SendStatus(_IIQTCheckEvents_SendStatusEventHandler action)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null before any add and after release, and then removing does
                // nothing.
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IIQTCheckEvents_SinkHelper eventSinkHelper = (_IIQTCheckEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegates are matched with Equals and only the first match is removed; a
                        // delegate that was never added leaves everything unchanged.
                        if (eventSinkHelper.m_SendStatusDelegate != null && 
							eventSinkHelper.m_SendStatusDelegate.Equals(action) == true)
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so 1 here means the list is now
                            // empty, counting helpers of both events; with one SendStatus and one
                            // Finished helper, count is 2 and the connection stays open.
                            if (count == 1)
							{
							    Marshal.ReleaseComObject(m_ConnectionPoint);
							    m_ConnectionPoint = null;
							    m_aEventSinkHelpers = null;
							}
							// Leaving at once also stops the loop from indexing past the shortened
							// list.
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

        // Adds an event handler for the Finished event.
        public void add_Finished(_IIQTCheckEvents_FinishedEventHandler action)
        {
			Monitor.Enter(this);
            try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IIQTCheckEvents_SinkHelper eventSinkHelper = new _IIQTCheckEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_FinishedDelegate = action;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
        }

        // Removes an event handler for the Finished event.
        public void remove_Finished(_IIQTCheckEvents_FinishedEventHandler action)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IIQTCheckEvents_SinkHelper eventSinkHelper = (_IIQTCheckEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (eventSinkHelper.m_FinishedDelegate != null && 
							eventSinkHelper.m_FinishedDelegate.Equals(action) == true)
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // The same release rule as for SendStatus applies: the connection
                            // point is freed only when this was the last helper of either event.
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
	    
	    // Constructor.
		public _IIQTCheckEvents_EventProvider(Object curObj)
		{
			// The cast requires the COM object to implement IConnectionPointContainer; no
			// connection is made until the first add.
			m_ConnectionPointContainer = (IConnectionPointContainer)curObj;
		}

        // Releases all event connections.
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // A null connection point means nothing is advised, so a second Dispose does
                // nothing.
                if (m_ConnectionPoint != null)
                {
                    foreach (_IIQTCheckEvents_SinkHelper eventSinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
			GC.SuppressFinalize(this);
		}
    }
}
