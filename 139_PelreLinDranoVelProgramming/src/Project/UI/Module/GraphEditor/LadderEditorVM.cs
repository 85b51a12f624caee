using System;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// View model of the ladder editor view: it holds the ladder canvas view and the online mode, and gives
    /// each group of editor commands (blocks, contacts, networks, jumps, triggers, ...) its function model,
    /// all working on that canvas.
    /// </summary>
    public partial class LadderEditorVM : UIViewModelBase
    {
        public LadderEditorVM()
        {
            Func<object> canvas = () => LadderCanvasView;
            Func<ProgrammingDef.ONLINE_MODE> online = () => OnlineMode;
            LdBlockFunction = new LadderEditorVMBlockFunction(canvas, online);
            LdContactFunction = new LadderEditorVMContactFunction(canvas, online);
            LdCoilFunction = new LadderEditorVMCoilFunction();
            LdNetworkFunction = new LadderEditorVMNetworkFunction(canvas, online);
            LdSymbolAddressFunction = new LadderEditorVMSymbolAddressFunction(canvas, online);
            LdDebugFunction = new LadderEditorVMDebugFunction(canvas, online);
            LdGraphicFunction = new LadderEditorVMGraphicFunction(canvas);
            LdCommandFunction = new LadderEditorVMCommandFunction(canvas, online);
            LdJumpFunction = new LadderEditorVMJumpFunction(canvas, online);
            LdOnlineEditFunction = new LadderEditorVMOnlineEditFunction(canvas, online);
            LdVerticalLineFunction = new LadderEditorVMVerticalLineFunction(canvas, online);
            LdTriggerFunction = new LadderEditorVMTriggerFunction(canvas, online, () => IsFunctionBlock);
        }

        /// <summary>The ladder canvas view (LadderCanvasView) the commands work on.</summary>
        public object LadderCanvasView { get; set; }

        public object LadderEditorView { get; set; }

        public ProgrammingDef.ONLINE_MODE OnlineMode { get; set; }

        /// <summary>True when the edited POU is a function block.</summary>
        public bool IsFunctionBlock { get; set; }

        public LadderEditorVMBlockFunction LdBlockFunction { get; }
        public LadderEditorVMContactFunction LdContactFunction { get; }
        public LadderEditorVMCoilFunction LdCoilFunction { get; }
        public LadderEditorVMNetworkFunction LdNetworkFunction { get; }
        public LadderEditorVMSymbolAddressFunction LdSymbolAddressFunction { get; }
        public LadderEditorVMDebugFunction LdDebugFunction { get; }
        public LadderEditorVMGraphicFunction LdGraphicFunction { get; }
        public LadderEditorVMCommandFunction LdCommandFunction { get; }
        public LadderEditorVMJumpFunction LdJumpFunction { get; }
        public LadderEditorVMOnlineEditFunction LdOnlineEditFunction { get; }
        public LadderEditorVMVerticalLineFunction LdVerticalLineFunction { get; }
        public LadderEditorVMTriggerFunction LdTriggerFunction { get; }
    }
}
