/*
 * Offers a Step Position tree node and dialog that open the editor at the source location of a
 * compiled program step. Each successful compile raises CompileSucess, which rebuilds a
 * step-to-location map from the result's debug lists. When a user enters a step, GotoStep checks
 * it against the device program size and the compile state, and may start a compile and continue
 * through GotoStepAfterCompiled. It then looks up the step and opens the POU or SFC editor. While
 * the device is online, the tree node is disabled and its double-click shows a message instead.
 * IspCompilationManager must be set before GotoStep runs.
 */
using System;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using System.ComponentModel;
using PelreLin.DIAStudio.Programming.Compilation.TreeNode;
using System.Linq;
using PelreLin.DIAStudio.Programming.Compilation.View;
using PelreLin.DIAStudio.Programming.Compilation.ViewModel;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class StepPositioningFunction
    {
        #region fileds
        private ITreeNodeItem stepPositioningTreeNode;
        /// <summary>
        /// Written only by GenerateStepPostionInfo and read only by GotoStepAndShow, so lookups
        /// reflect the last successful compile.
        /// </summary>
        private DebugInfo stepPositionInfo = new DebugInfo();
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFunction programmingProjectFunction;
        private DeviceOperationHolder deviceOperationHolder;
        private ICompilationManager ispCompilationManager;
        /// <summary>
        /// Taken from UIFrameworkManager once, when the instance is created.
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;
        #endregion

        #region constructors
        public StepPositioningFunction(DeviceInfoObject deviceInfoObject, DeviceOperationHolder deviceOperationHolder, 
            ProgrammingProjectFunction programmingProjectFunction)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.deviceOperationHolder = deviceOperationHolder;
            this.programmingProjectFunction = programmingProjectFunction;
            // The handler is attached at construction through WeekRegisterEvent, so online changes
            // are tracked from the start.
            deviceInfoObject.WeekRegisterEvent(DeviceInfoObjectPropertyChanged);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Write-only. Setting it detaches the handler from the previous manager before attaching
        /// to the new one, so one manager never receives the handler twice. Setting null just
        /// detaches.
        /// </summary>
        public ICompilationManager IspCompilationManager
        {         
            set 
            {
                if (ispCompilationManager != null)
                {
                    ispCompilationManager.CompileSucess -= GenerateStepPostionInfo;
                }
                ispCompilationManager = value;
                if (ispCompilationManager != null)
                {
                    ispCompilationManager.CompileSucess += GenerateStepPostionInfo;
                }
            }

        }
        #endregion

        #region private methods and properties
        /// <summary>
        /// Created on first access and reused. DeviceInfoObjectPropertyChanged can trigger the
        /// creation if the node has not been requested yet.
        /// </summary>
        public ITreeNodeItem TreeNode 
        { 
            get
            {
                if (stepPositioningTreeNode == null)
                {
                    stepPositioningTreeNode = GetTreeNode();
                }
                return stepPositioningTreeNode;
            }
        }

        private void ShowMessageForNotAllowedWhenOnline()
        {
            MessageBoxService.Show(language.GetString("PRG_StepPosition_CanNotUseWhenOnline"), language.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
        }

        private void DeviceInfoObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every other property change is ignored.
            if (e.PropertyName == "IsOnline")
            {
                // Online, the node is disabled and its double-click shows a message. Offline, both
                // are restored to the dialog opener set in GetTreeNode.
                if (deviceInfoObject.IsOnline)
                {
                    this.TreeNode.IsEnabled = false;
                    this.TreeNode.DoubleClick = ShowMessageForNotAllowedWhenOnline;
                }
                else
                {
                    this.TreeNode.IsEnabled = true;
                    this.TreeNode.DoubleClick = OnPopupStepPositioningView;
                }
            }
        }
        private ITreeNodeItem GetTreeNode()
        {
            TreeNodeItem stepPositioningTreeNode = TreeNodeItem.Create("PRG_Step_Position", "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_StepPosition.ico", null, null, null);
            stepPositioningTreeNode.Key = "PRG_Step_Position";
            stepPositioningTreeNode.IsEnabled = true;
            stepPositioningTreeNode.ContextMenuViewModel = new StepPositioningMenuViewModel();
            stepPositioningTreeNode.DoubleClick = OnPopupStepPositioningView;
            return stepPositioningTreeNode;
        }

        /// <summary>
        /// Runs as the completion callback of the compile started by GotoStep and repeats its
        /// checks on the fresh result. If compilation did not end in IsCompiled, it returns without
        /// a message.
        /// </summary>
        private void GotoStepAfterCompiled(int step)
        {
            if (step * deviceInfoObject.HowManyByteOneStep > deviceInfoObject.ProgramSize)
            {
                MessageBoxService.Show(language.GetString("PRG_Compile_ExceedCodeSize"), language.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
                return;
            }
            else if (ispCompilationManager.IsCompiling)
            {
                MessageBoxService.Show(language.GetString("PRG_Compile_Compiling"), language.GetString("EPT_INFO"), "", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, default(ButtonType));
                return;
            }
            else if (!ispCompilationManager.IsCompiled)
            {
                return;
            }
            else
            {
                // The step number itself is compared with the byte count of ExecutionCode.
                if (step > ispCompilationManager.ExecutionCode.Count())
                {
                    MessageBoxService.Show(language.GetString("PRG_StepPosition_WrongStepNumber"), language.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
                }
                else
                {
                    GotoStepAndShow(step);
                }
            }
        }

        /// <summary>
        /// The checks run in order: byte range of the device, compile in progress, missing debug
        /// info (offer to compile), then range within the compiled code. For example, with
        /// HowManyByteOneStep 4 and ProgramSize 64000, step 20000 gives 80000 and the exceed-size
        /// message is shown. The step, not the byte position, is passed on to GotoStepAndShow.
        /// </summary>
        public void GotoStep(int step)
        {
            int stepPosition = step * deviceInfoObject.HowManyByteOneStep;

            if (stepPosition > deviceInfoObject.ProgramSize)
            {
                MessageBoxService.Show(language.GetString("PRG_Compile_ExceedCodeSize"), language.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
            } 
            else if(ispCompilationManager.IsCompiling)
            {
                MessageBoxService.Show(language.GetString("PRG_Compile_Compiling"), language.GetString("EPT_INFO"), "", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, default(ButtonType));
            }
            else if (!ispCompilationManager.ContainDebugInfo)
            {
                // Only OK starts a compile. Navigation then happens in the callback, after the
                // compile finishes, rather than here.
                MessageBoxResult result = MessageBoxService.Show(language.GetString("PRG_Compile_AskStartCompile"), language.GetString("EPT_INFO"), "", MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, default(ButtonType));
                if (result == MessageBoxResult.OK)
                {
                    ispCompilationManager.Compile(()=>{
                        GotoStepAfterCompiled(step);
                    });
                }
            }
            else if (stepPosition > ispCompilationManager.ExecutionCode.Count())
            {
                // Here the byte position, step times bytes per step, is compared with the number
                // of executable code bytes.
                MessageBoxService.Show(language.GetString("PRG_StepPosition_WrongStepNumber"), language.GetString("EPT_INFO"), System.Windows.MessageBoxImage.Hand);
            }
            else
            {
                GotoStepAndShow(step);
            }
        }

        private void GotoStepAndShow(int step)
        {
            // Uses the map built by GenerateStepPostionInfo, keyed by accumulated step numbers.
            ProgramLocation ispProgramLocation = stepPositionInfo.GetLocationByStep(step, false);

            // An empty MemberName marks a POU location; a non-empty one is opened through the SFC
            // element view manager.
            if (string.IsNullOrEmpty(ispProgramLocation.MemberName))
            {
                programmingProjectFunction.PouViewManager.OpenEditorAtProgramLocation(ispProgramLocation);
            }
            else
            {
                programmingProjectFunction.SfcElementViewManager.OpenEditorAtProgramLocation(ispProgramLocation);
            }
            // Also writes the location to the output window as
            // SourceName_MemberName_MainLocation_SubLocation.
            UIFrameworkManager.OutputManager.AppendLine(string.Format("{0}_{1}_{2}_{3}",
                ispProgramLocation.SourceName, ispProgramLocation.MemberName, ispProgramLocation.MainLocation, ispProgramLocation.SubLocation));
        }

        /// <summary>
        /// Opens a modal, non-resizable dialog centred on the main window. It returns after the
        /// dialog closes.
        /// </summary>
        public void OnPopupStepPositioningView()
        {
            StepPositioningView content = new StepPositioningView();

            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_FAV_STEP_POSITIONING");
            popupWindowView.Content = content;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.Owner = Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;
            popupWindowView.ResizeMode = ResizeMode.NoResize;

            StepPositioningViewModel model = new StepPositioningViewModel(deviceInfoObject);
            // The two OK handlers run in subscription order, so the dialog closes before GotoStep
            // shows any message or editor.
            model.OkClick += (i) => { popupWindowView.Close(); };
            model.OkClick += (i) => { GotoStep(i); };
            model.CancelClick += (e, s) => { popupWindowView.Close(); };

            content.DataContext = model;

            popupWindowView.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Handler for CompileSucess. The map is cleared first, so steps from an earlier compile
        /// are dropped even when the new result has no debug info.
        /// </summary>
        public void GenerateStepPostionInfo(Object sender, CompileResultEventArgs e)
        {
            stepPositionInfo.Clear();
            if (e.CantainDebugInfo())
            {
                GenerateStepPostionInfo(e.IlCode, e.ProgramStep, e.AccumlatorStepList, e.DebugLocationInfoList);
            }
        }

        /// <summary>
        /// Pairs each entry of accumlatorStepList with the location and IL line at the same index.
        /// The loop count comes from programStep, so the other three lists must be at least as
        /// long.
        /// </summary>
        private void GenerateStepPostionInfo(System.Collections.Generic.List<string> ilCode, System.Collections.Generic.List<int> programStep,
            System.Collections.Generic.List<int> accumlatorStepList, System.Collections.Generic.List<ProgramLocation> debugLocationInfoList)
		{
            if (programStep.Count > 0)
            {
                // Writes into the list held by the event args, so other readers of ProgramStep see
                // 0 at index 0.
                programStep[0] = 0;
            }
            for (int index = 0; index < programStep.Count; index++)
            {
                int step = accumlatorStepList[index];
                // Entries without a debug location are skipped, so their steps have no mapping.
                if (debugLocationInfoList[index] != null)
                {
                    stepPositionInfo.StepToLocation.Add(step, debugLocationInfoList[index]);
                    stepPositionInfo.StepToCode.Add(step, ilCode[index]);
                }
            }
        }
    }
}
