using System;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// The busy cover of the shell: Start reports the beginning of a long load and Stop its end,
    /// to whoever shows the cover (the shell listens to LoadStateEvent).
    /// </summary>
    public class LoadingDecoratorManager : ILoadStateInfo
    {
        public event EventHandler<LoadStateEventArgs> LoadStateEvent;

        public bool IsLoading { get; private set; }

        public void Start(object sender = null, LoadStateEventArgs e = null)
        {
            IsLoading = true;
            LoadStateEvent?.Invoke(sender, e ?? new LoadStateEventArgs(LoadState.LoadBegin, null));
        }

        public void Stop(object sender = null)
        {
            IsLoading = false;
            LoadStateEvent?.Invoke(sender, new LoadStateEventArgs(LoadState.LoadComplete, null));
        }
    }
}
