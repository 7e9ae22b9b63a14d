namespace QuasaDex
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Outgoing (event) interface of the qualification core: the core calls it on every sink that
    /// is advised on its connection point.
    /// </summary>
    [ComVisible(true), Guid("10E8E854-D483-4E66-98C3-57B3ED4EF696")]
    public interface _IIQTCheckEvents
    {
        void SendStatus(string __MIDL_0011);

        void Finished();
    }

    public delegate void _IIQTCheckEvents_SendStatusEventHandler(string __MIDL_0011);

    public delegate void _IIQTCheckEvents_FinishedEventHandler();

    /// <summary>
    /// The events of _IIQTCheckEvents as add and remove methods, implemented by the event provider.
    /// </summary>
    public interface _IIQTCheckEvents_Event
    {
        void add_SendStatus(_IIQTCheckEvents_SendStatusEventHandler action);

        void remove_SendStatus(_IIQTCheckEvents_SendStatusEventHandler action);

        void add_Finished(_IIQTCheckEvents_FinishedEventHandler action);

        void remove_Finished(_IIQTCheckEvents_FinishedEventHandler action);
    }

    /// <summary>
    /// Sink advised on the core's connection point for one subscription: it hands each call on to
    /// its delegate.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class _IIQTCheckEvents_SinkHelper : _IIQTCheckEvents
    {
        public int m_dwCookie;
        public _IIQTCheckEvents_SendStatusEventHandler m_SendStatusDelegate;
        public _IIQTCheckEvents_FinishedEventHandler m_FinishedDelegate;

        public void SendStatus(string __MIDL_0011)
        {
            if (m_SendStatusDelegate != null)
            {
                m_SendStatusDelegate(__MIDL_0011);
            }
        }

        public void Finished()
        {
            if (m_FinishedDelegate != null)
            {
                m_FinishedDelegate();
            }
        }
    }
}
