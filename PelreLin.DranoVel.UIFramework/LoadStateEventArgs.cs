using System;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>A step of a long load, with the language key of the text shown meanwhile.</summary>
    public class LoadStateEventArgs : EventArgs
    {
        public LoadStateEventArgs(LoadState state, string key)
        {
            State = state;
            Key = key;
        }

        public LoadState State { get; }

        public string Key { get; }

        /// <summary>Whether the loading overlay covers the whole window rather than the document area.</summary>
        public bool IsLockFull { get; set; }
    }

    public enum LoadState
    {
        LoadBegin,
        LoadComplete,
        OnceLoad,
        // A long operation of a dialog (the loading decorator shows while it runs).
        Processing,
        LOADING_PREPARE,
        Loading,
        START,
        SourceUpdated,
        // used by the PLC parameter setting (123)
        Wait,
        // used by 119 (network configuration)
        NetworkTopology,
        // the drawing of the network topology (093)
        Render
    }

    /// <summary>Something that reports the steps of its long loads.</summary>
    public interface ILoadStateInfo
    {
        event EventHandler<LoadStateEventArgs> LoadStateEvent;
    }
}
