/*
 * Switches the controller between run and stop and reports whether it worked as one boolean.
 * Lambdas attached to communicationProcessMgr events complete two tasks, one for the set-status
 * result and one for controller information, and the method awaits both after issuing the command.
 * A linked token, fired by the caller or the timeout, resolves both tasks as false, and the
 * finally block detaches every handler.
 */
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.PositionPlanTable;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class DownloadManager : IDisposable
    {
        #region Methods

        async Task<bool> SetControllerAsync(DeviceStatus status, CancellationToken cancellationToken = default, int millisecondsTimeout = 5000)
        {
            // Only RUN and STOP map to a command; any other status throws here, before the try
            // block, so nothing is subscribed.
            var isRun = status switch
            {
                DeviceStatus.RUN => true,
                DeviceStatus.STOP => false,
                _ => throw new NotImplementedException($"`{nameof(DeviceStatus)}.{status}` is not implemented.")
            };

            var setStatusTcs = new TaskCompletionSource<bool>();
            var getInformationTcs = new TaskCompletionSource<bool>();
            // TrySetResult makes an event that arrives after cancellation a no-op, because the
            // task is already resolved as false.
            Action<CPUStatus, ResultStatus> onFinishSetStatusEvent = (_, resultStatus) => setStatusTcs.TrySetResult(resultStatus == ResultStatus.Success);
            Action<DeviceInfomation, string, ResultStatus> onFinishGetControllerInformation =
                (_, __, resultStatus) => getInformationTcs.TrySetResult(resultStatus == ResultStatus.Success);
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // With the default 5000 ms, if either event is still missing after five seconds, the
            // method returns false instead of waiting forever.
            var onCancelled = cts.Token.Register(() =>
            {
                setStatusTcs.TrySetResult(false);
                getInformationTcs.TrySetResult(false);
            });
            try
            {
                cts.CancelAfter(millisecondsTimeout);

                // Handlers are attached before the command is issued, so a completion raised
                // during the command is not missed.
                communicationProcessMgr.OnFinishGetControllerInformation += onFinishGetControllerInformation;
                if (isRun)
                {
                    communicationProcessMgr.OnFinishSetPLCRunEvent += onFinishSetStatusEvent;

                    communicationProcessMgr.ExeControllerRun();
                }
                else
                {
                    communicationProcessMgr.OnFinishSetPLCStopEvent += onFinishSetStatusEvent;

                    communicationProcessMgr.ExeControllerStop();
                }

                // True only if both events report Success; a failed status change with a
                // successful information read still returns false.
                return (await Task.WhenAll(setStatusTcs.Task, getInformationTcs.Task)).All(x => x);
            }
            finally
            {
                if (isRun)
                {
                    communicationProcessMgr.OnFinishSetPLCRunEvent -= onFinishSetStatusEvent;
                }
                else
                {
                    communicationProcessMgr.OnFinishSetPLCStopEvent -= onFinishSetStatusEvent;
                }

                communicationProcessMgr.OnFinishGetControllerInformation -= onFinishGetControllerInformation;
                // Releases the callback, then the linked source, which also unlinks it from the
                // caller's token.
                onCancelled.Dispose();
                cts.Dispose();
            }
        }

        #endregion Methods
    }
}
