/*
 * Task contract with a start event, an observable cancel flag and a nullable result, plus run,
 * cancel, reset and start-notification calls.
 */
using System;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    public interface ITask
    {
        event Action OnStart;
        ReferenceBool IsTaskCanceled { get; }
        bool? Result { get; }

        void NotifyOnStart();
        void Cancel();
        void Run();
        void Reset();
    }
}
