/*
 * Controller operations behind CompileCommandHandler and CheckCommandHandler, plus stopping them,
 * run, stop, shutdown and restart. Boolean flags report each state, and CompileFinish is an event
 * to subscribe to.
 */
using System;

namespace PelreLin.DranoVel.Product.Device
{
    public interface IController
    {
        event Action CompileFinish;

        bool IsActiveControllerFucntion { get; }
        bool IsCompiling { get; }
        bool IsChecking { get; }
        bool IsStoppingCompileCheck { get; }
        bool IsOnline { get; }
        bool IsRun { get; }
        bool IsStop { get; }
        bool IsDebugMode { get; }
        bool IsOnlineEditMode { get; }

        void Compile();
        void Check();
        void StopCompileCheck();
        void Run();
        void Stop();
        void Shutdown();
        void Restart();
    }
}
