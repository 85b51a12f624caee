using System;
using System.Net;
using System.Windows;
using DeviceSim;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Communication;
using OscilloscopeBase.Model;
using OscilloscopeBase.Utilities;
using Prj_DataTracer.Model;

namespace DataTracer.Tests
{
    /// <summary>
    /// A controller stand-in on 127.0.0.1, the tracer as its window makes it, and one exchange with
    /// the controller, done as the tracer and logger do it: ask the communication manager, send,
    /// read the reply, close.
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

        /// <summary>The tracer of an AS300 project, in its application, with a window that shows nothing.</summary>
        protected static Prj_DataTracer.Model.DataTracer NewTracer()
        {
            if (Application.Current == null)
                new Application();
            var tracer = new Prj_DataTracer.Model.DataTracer(new ChartPlotter()) { DevAddrConverter = new AS300DevAddrConverter() };
            tracer.SetUIHandler(new BlankWindow());
            return tracer;
        }

        private class BlankWindow : ITracerUIHandle
        {
            public bool FitToScopeView(object sender) { return true; }
            public void SetViewport(double yMin, double yMax) { }
            public void ShowMessage(string msg) { }
            public void UpdateSampleParamPage(RegisterData[] devices, TracerSamplingConfig config, bool disableProportionAndShift = false) { }
            public void GetDeviceAddr(ref RegisterData[] data) { }
            public TracerSamplingConfig GetSamplingConfig() { return null; }
            public void GetBtnIsPressedValues(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode) { }
            public void SetTriggerLine(bool isVisible) { }
            public void UpdateMeasurementValues() { }
            public void OnOfflineUIBehavior() { }
            public void AutoModeUIBehavior() { }
            public void OneShotTriggerUIBehavior() { }
            public void ContTriggerUIBehavior() { }
        }

        public void Dispose()
        {
            Controller.Dispose();
        }
    }
}
