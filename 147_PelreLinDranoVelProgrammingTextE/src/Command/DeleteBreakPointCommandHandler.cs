/*
 * Handles the delete-breakpoint command: Run calls OnAddBreakPoint only after the debug adaptor
 * reports that breakpoint setting has finished, and Update enables the command only while the
 * editor is online, in debug mode and able to start debug mode.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Communication.MonitorAdaptor;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class DeleteBreakPointCommandHandler : ICommandHandler
    {
        private TextEditorVM vm;
        
        public DeleteBreakPointCommandHandler(TextEditorVM vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            if(vm.DeviceInfoObject.DebugAdaptor.IsSetRstBreakPointFinished)
                vm.OnAddBreakPoint();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.IsOnline && vm.IsDebugMode && vm.CanStartDebugMode;
        }

    }
}
