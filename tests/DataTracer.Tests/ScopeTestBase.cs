using System;
using System.Net;
using DeviceSim;
using OscilloscopeBase.Communication;

namespace DataTracer.Tests
{
    /// <summary>
    /// A controller stand-in on 127.0.0.1 and one exchange with it, done as the tracer and logger
    /// do it: ask the communication manager, send, read the reply, close.
    /// </summary>
    public abstract class ScopeTestBase : IDisposable
    {
        protected readonly ScopeController Controller;

        protected ScopeTestBase(bool v2)
        {
            Controller = new ScopeController(IPAddress.Loopback, 0, v2);
            ScopeComMgr.ComMgrServerPort = Controller.Port;
        }

        protected static byte[] Exchange(byte[] request)
        {
            ScopeComMgr port = ScopeComMgr.GetUsbVirtualComMgr("AS300", "", "127.0.0.1", null);
            port.SendReq(request);
            byte[] response = port.GetResp();
            port.Close();
            return response;
        }

        public void Dispose()
        {
            Controller.Dispose();
        }
    }
}
