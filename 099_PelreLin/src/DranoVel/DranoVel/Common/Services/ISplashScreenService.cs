/*
 * Controls a splash screen. It is shown and closed asynchronously, with optional cancellation, and
 * exposes settable progress and text. StepUp advances progress to a target in steps, with an
 * interval that defaults to 250.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.DranoVel.Common.Services
{
    public interface ISplashScreenService
    {
        event System.Action Closing;

        int Progress { get; set; }

        string Text { get; set; }

        Task CloseAsync(CancellationToken cancellationToken = default(CancellationToken));

        Task ShowAsync(CancellationToken cancellationToken = default(CancellationToken));

        void StepUp(int progress, int interval = 250);
    }
}
