/*
 * Implements the wizard's page flow as a chain of StateBase subclasses. Each constructor sets Mode
 * and enables or locks the back-to-menu button and the wizard page's buttons, and each NextAction
 * or PreviousAction builds the following state and hands it to Form.SetState. Install runs
 * Welcome, ChooseFileType, BrowseFile, ReadingInfo, InstallList, InstallingFile and TaskComplete,
 * while uninstall goes from ChooseFileType straight to ReadingInfo, then UninstallList and
 * UninstallingFile. The reading, installing and uninstalling states run their work on a Task, with
 * progress set to 0 before and 100 after, and advance through a continuation that fires only when
 * the task ran to completion. Form.FileOperator, picked by file type in ChooseFileTypeState, is
 * the shared worker the later states call.
 */
using DevExpress.XtraWizard;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;

namespace FileManager
{
    /// <summary>
    /// 狀態 - 歡迎頁
    /// </summary>
    class WelcomeState : StateBase
    {
        public WelcomeState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.Welcome;
            // Runs after the base constructor, which turned this button on, so the first page ends
            // with it disabled.
            Form.simpleButton_BackToMenu.Enabled = false;
        }

        public override void NextAction()
        {
            switch ((FileManagerEnum.ActionCode)Form.GetActionCode())
            {
                case FileManagerEnum.ActionCode.Install:
                case FileManagerEnum.ActionCode.Uninstall:
                    {
                        // When the type page is skipped, a ChooseFileTypeState is built only to
                        // run its NextAction at once; it is never set as the current state, so the
                        // flow lands directly on the browse or reading step.
                        if (Form.IgnoreFileTypeChoosing)
                        {
                            new ChooseFileTypeState(Form).NextAction();
                        }
                        else
                        {
                            Form.SetState(new ChooseFileTypeState(Form));
                        }
                    }
                    break;
                default:
                    // Only Install and Uninstall lead anywhere; any other action code throws.
                    throw new System.NotImplementedException();
            }
        }

        public override void PreviousAction()
        {
            // Welcome is the first state, so going back from it throws.
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// 狀態 - 選擇檔案類型
    /// </summary>
    class ChooseFileTypeState : StateBase
    {
        public ChooseFileTypeState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.ChooseFileType;
            if (Form.GetActionCode() == FileManagerEnum.ActionCode.Uninstall)
            {
                form.GetWizardPageByState(Mode);
            }
        }

        public override void NextAction()
        {
            // Both path boxes are emptied on either action, so a later browse page never shows a
            // path from an earlier run.
            void ClearPathText()
            {
                Form.textEdit_directory.Text = string.Empty;
                Form.textEdit_file.Text = string.Empty;
            }

            FileManagerEnum.ActionCode action = (FileManagerEnum.ActionCode)Form.GetActionCode();
            FileManagerEnum.FileType fileType = (FileManagerEnum.FileType)Form.GetFileTypeCode();
            // Must run before any later state touches Form.FileOperator, since the reading,
            // install and uninstall steps all call the operator chosen here.
            Form.SetFileOperator(fileType);
            switch (action)
            {
                case FileManagerEnum.ActionCode.Install:
                    {
                        ClearPathText();
                        Form.SetState(new BrowseFileState(Form));
                    }
                    break;
                case FileManagerEnum.ActionCode.Uninstall:
                    {
                        ClearPathText();
                        // With no files of the chosen type there is nothing to remove: an error
                        // box is shown and the flow stays on this state.
                        if (!Form.IsAnyFileExistedByFileType(fileType))
                        {
                            MyRestrictMessageBox.ShowDialog(Properties.Resources.NoFilesWereDeleted, Properties.Resources.Error);
                            return;
                        }

                        // Mode is set to ReadingUninstallInfo after the constructor; both modes
                        // show the same reading page, which the constructor locks.
                        var readingInfoState = new ReadingInfoState(Form)
                        {
                            Mode = StateMode.ReadingUninstallInfo
                        };
                        Form.SetState(readingInfoState);
                        // Reading starts only after SetState, so the locked reading page is
                        // current while the background task runs.
                        readingInfoState.ReadFileInfo();
                    }
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        public override void PreviousAction()
        {
            Form.SetState(new WelcomeState(Form));
        }
    }

    /// <summary>
    /// 狀態 - 選擇檔案
    /// </summary>
    class BrowseFileState : StateBase
    {
        public BrowseFileState(FileManagerForm form) : base(form)
        {
            this.Mode = StateMode.BrowseFile;
        }

        public override void NextAction()
        {
            // An invalid path shows an error and leaves the flow on the browse page.
            if (!Form.IsPathValid())
            {
                MyRestrictMessageBox.ShowDialog(Properties.Resources.FileNotExist, Properties.Resources.Error);
            }
            else
            {
                FileManagerEnum.ImportCode importCode = (FileManagerEnum.ImportCode)Form.GetImportCode();
                // Building this state already disables back-to-menu and locks the reading page's
                // buttons.
                var readingInfoState = new ReadingInfoState(Form);
                switch (importCode)
                {
                    case FileManagerEnum.ImportCode.IMPORT_FILES:
                    case FileManagerEnum.ImportCode.IMPORT_FROM_DIR:
                        {
                            Form.SetState(readingInfoState);
                            readingInfoState.ReadFileInfo();
                        }
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
        }

        public override void PreviousAction()
        {
            // Mirrors WelcomeState.NextAction: with type choosing skipped,
            // ChooseFileTypeState.PreviousAction is used directly, which returns to WelcomeState
            // instead of showing the type page.
            if (Form.IgnoreFileTypeChoosing)
            {
                new ChooseFileTypeState(Form).PreviousAction();
            }
            else
            {
                Form.SetState(new ChooseFileTypeState(Form));
            }
        }
    }

    /// <summary>
    /// 狀態 - 讀取功能檔案資訊
    /// </summary>
    class ReadingInfoState : StateBase
    {
        public ReadingInfoState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.ReadingInstallInfo;
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = false; });

            var wizardPage = form.GetWizardPageByState(Mode);
            wizardPage.AllowNext = false;
            wizardPage.AllowFinish = false;
            wizardPage.AllowBack = false;
            // All four wizard buttons are locked so the user cannot leave the page while the tree
            // is being read; the next state takes over when NextAction runs.
            wizardPage.AllowCancel = false;
        }

        public void ReadFileInfo()
        {
            // Action codes other than Install and Uninstall start no task, so the page stays
            // locked.
            switch (Form.GetActionCode())
            {
                case FileManagerEnum.ActionCode.Install:
                    {
                        // The token matters only if cancellation comes before the task starts; the
                        // continuation is OnlyOnRanToCompletion, so an exception from the tree
                        // building leaves the wizard on this page.
                        Task = System.Threading.Tasks.Task.Run(() =>
                        {
                            Run(() =>
                            {
                                // The operator reports progress through this callback while it
                                // builds the tree, between the 0 and 100 that Run sets.
                                Form.FileOperator.UpdateProgress = UpdateProgress;
                                // Fills treeList1 from the operator, using ModuleInUsedList; the
                                // out flag is kept in the check-all editor's Tag.
                                Form.FileOperator.CreateInstallTreeList(Form.treeList1, Form.ModuleInUsedList, out var isChecked);
                                Form.RepositoryItemCheckEditCheckAll.Tag = isChecked;
                                // Runs on the worker thread, so the label is updated through
                                // SafeInvoke; install shows the operator's warning text here,
                                // while uninstall clears it.
                                Form.labelControl1.SafeInvoke(() => Form.FileOperator.GetWarningMessage(Form.labelControl1));
                            });
                        }, CancellationTokenSource.Token).ContinueWith(x => NextAction(), System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
                    }
                    break;
                case FileManagerEnum.ActionCode.Uninstall:
                    {
                        Task = System.Threading.Tasks.Task.Run(() =>
                        {
                            Run(() =>
                            {
                                Form.FileOperator.UpdateProgress = UpdateProgress;
                                Form.FileOperator.CreateRemoveTreeList(Form.treeList1, Form.ModuleInUsedList, out var isChecked);
                                Form.RepositoryItemCheckEditCheckAll.Tag = isChecked;
                                Form.labelControl1.SafeInvoke(() => Form.labelControl1.Text = string.Empty);
                            });
                        }, CancellationTokenSource.Token).ContinueWith(x => NextAction(), System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
                    }
                    break;
            }
        }

        public override void NextAction()
        {
            // The job does not observe the token, so a Cancel during reading still lets the task
            // complete and run this continuation; this check is what stops the flow from moving on
            // to the list page.
            if (!CancellationTokenSource.IsCancellationRequested)
            {
                switch (Form.GetActionCode())
                {
                    case FileManagerEnum.ActionCode.Install:
                        Form.SetState(new InstallListState(Form));
                        break;
                    case FileManagerEnum.ActionCode.Uninstall:
                        Form.SetState(new UninstallListState(Form));
                        break;
                }
            }
        }

        public override void PreviousAction()
        {
            // The reading page has its Back button locked; going back from here throws.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Frames a job with progress 0 and 100; if the job throws, the bar stays where the
        /// operator last set it.
        /// </summary>
        private void Run(System.Action job)
        {
            UpdateProgress(0);
            job();
            UpdateProgress(100);
        }

        private void UpdateProgress(int value)
        {
            // Called from the worker task, so the progress bar is only written through
            // Form.SafeInvoke.
            Form.SafeInvoke(() => { Form.progressBar.EditValue = value; });
        }
    }

    /// <summary>
    /// 狀態 - 安裝檔案清單
    /// </summary>
    class InstallListState : StateBase
    {
        public InstallListState(FileManagerForm form) : base(form)
        {
            // Turns back-to-menu on again after ReadingInfoState turned it off.
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = true; });
            Mode = StateMode.InstallList;
        }

        public override void NextAction()
        {
            // Refreshing first makes the check below read the tree's current records.
            Form.treeList1.RefreshDataSource();
            SolsaVel.Common.Utility.MyResult checkResult = CheckFileState();
            if (!checkResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, Properties.Resources.Error);
            }
            else
            {
                var installingFileState = new InstallingFileState(Form);
                Form.SetState(installingFileState);
                // SetState comes first, so the locked installing page is current before the task
                // begins.
                installingFileState.Install();
            }
        }

        public override void PreviousAction()
        {
            // Going back from the list returns to the browse page, not to the type page.
            Form.SetState(new BrowseFileState(Form));
        }

        /// <summary>
        /// Looks only at the second level of the tree, the children of each root node, and only at
        /// visible ones; the first checked record returns OK. Example: a root with two visible
        /// unchecked children and one hidden checked child gives Failure with FileNotSelect.
        /// </summary>
        private SolsaVel.Common.Utility.MyResult CheckFileState()
        {
            foreach (object node in Form.treeList1.Nodes)
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode childNode in ((DevExpress.XtraTreeList.Nodes.TreeListNode)node).Nodes)
                {
                    if (childNode.Visible)
                    {
                        if (Form.treeList1.GetDataRecordByNode(childNode) is ViewModuleBase viewModule
                            && viewModule.IsChecked)
                        {
                            return SolsaVel.Common.Utility.MyResult.OK();
                        }
                    }
                }
            }

            return SolsaVel.Common.Utility.MyResult.Failure(Properties.Resources.FileNotSelect);
        }
    }

    /// <summary>
    /// 狀態 - 安裝檔案
    /// </summary>
    class InstallingFileState : StateBase
    {
        public InstallingFileState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.InstallingFile;
            var wizardPage = form.GetWizardPageByState(Mode);
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = false; });
            wizardPage.AllowNext = false;
            wizardPage.AllowFinish = false;
            wizardPage.AllowBack = false;
            // Like the reading page, the installing page has every button locked while the task
            // runs.
            wizardPage.AllowCancel = false;
        }

        public void Install()
        {
            Task = System.Threading.Tasks.Task.Run(() =>
            {
                Run(() =>
                {
                    Form.FileOperator.UpdateProgress = UpdateProgress;
                    // A failed result changes the completion page's finish text and shows the
                    // error in memoEdit1, while success hides the memo; either way the task runs
                    // to completion and the continuation moves to TaskComplete.
                    SolsaVel.Common.Utility.MyResult result = Form.FileOperator.Install(Form.IsNeedToUpdateProductList, Form.ReloadModuleList);
                    if (!result.Result)
                    {
                        Form.wizardPage_Completion.SafeInvoke(() =>
                        {
                            Form.wizardPage_Completion.FinishText = Properties.Resources.CompletionFailedFinishText;
                        });
                        Form.memoEdit1.SafeInvoke(() =>
                        {
                            Form.memoEdit1.Visible = true;
                            Form.memoEdit1.Text = result.ErrorMessage;
                        });
                    }
                    else
                    {
                        Form.memoEdit1.SafeInvoke(() => { Form.memoEdit1.Visible = false; });

                    }
                });
            }, CancellationTokenSource.Token).ContinueWith(x => NextAction(), System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public override void NextAction()
        {
            Form.SetState(new TaskCompleteState(Form));
        }

        public override void PreviousAction()
        {
            throw new System.NotImplementedException();
        }

        private void Run(System.Action job)
        {
            UpdateProgress(0);
            job();
            UpdateProgress(100);
        }

        private void UpdateProgress(int value)
        {
            Form.SafeInvoke(() => { Form.progressBar.EditValue = value; });
        }
    }

    /// <summary>
    /// 狀態 - 任務完成
    /// </summary>
    class TaskCompleteState : StateBase
    {
        public TaskCompleteState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.TaskComplete;

            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = true; });
            // The completion page allows only Finish; this state's NextAction and PreviousAction
            // both throw, so leaving goes through Finish or the back-to-menu button enabled above.
            BaseWizardPage wizardPage = form.GetWizardPageByState(Mode);
            wizardPage.AllowBack = false;
            wizardPage.AllowNext = false;
            wizardPage.AllowCancel = false;
            wizardPage.AllowFinish = true;
        }

        public override void NextAction()
        {
            throw new System.NotImplementedException();
        }

        public override void PreviousAction()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// 狀態 - 卸載檔案清單
    /// </summary>
    class UninstallListState : StateBase
    {
        public UninstallListState(FileManagerForm form) : base(form)
        {
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = true; });
            Mode = StateMode.UninstallList;
        }

        public override void NextAction()
        {
            Form.treeList1.RefreshDataSource();
            SolsaVel.Common.Utility.MyResult checkResult = CheckFileState();
            if (!checkResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, Properties.Resources.Error);
            }
            else
            {
                // The UninstallingFileState constructor starts the uninstall itself, so the task
                // is already running when SetState receives the new state, unlike the install
                // path.
                Form.SetState(new UninstallingFileState(Form));
            }
        }

        public override void PreviousAction()
        {
            // Same skip as BrowseFileState.PreviousAction; there is no browse page on the
            // uninstall path, so going back lands on the type page or on Welcome.
            if (Form.IgnoreFileTypeChoosing)
            {
                new ChooseFileTypeState(Form).PreviousAction();
            }
            else
            {
                Form.SetState(new ChooseFileTypeState(Form));
            }
        }

        /// <summary>
        /// Same check as InstallListState.CheckFileState: only visible second-level nodes count,
        /// and one checked record is enough.
        /// </summary>
        private SolsaVel.Common.Utility.MyResult CheckFileState()
        {
            foreach (object node in Form.treeList1.Nodes)
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode childNode in ((DevExpress.XtraTreeList.Nodes.TreeListNode)node).Nodes)
                {
                    if (childNode.Visible)
                    {
                        if (Form.treeList1.GetDataRecordByNode(childNode) is ViewModuleBase viewModule
                            && viewModule.IsChecked)
                        {
                            return SolsaVel.Common.Utility.MyResult.OK();
                        }
                    }
                }
            }

            return SolsaVel.Common.Utility.MyResult.Failure(Properties.Resources.FileNotSelect);
        }
    }

    /// <summary>
    /// 狀態 - 卸載檔案
    /// </summary>
    class UninstallingFileState : StateBase
    {
        public UninstallingFileState(FileManagerForm form) : base(form)
        {
            Mode = StateMode.UninstallingFile;
            form.simpleButton_BackToMenu.SafeInvoke(() => { form.simpleButton_BackToMenu.Enabled = false; });
            BaseWizardPage wizardPage = form.GetWizardPageByState(Mode);
            wizardPage.AllowNext = false;
            wizardPage.AllowFinish = false;
            wizardPage.AllowBack = false;
            wizardPage.AllowCancel = false;

            // Starts the background uninstall from the constructor; the wizard page was locked
            // just before, so no button can interrupt it.
            Uninstall();
        }

        public override void NextAction()
        {
            // Called by the continuation once the uninstall task has run to completion.
            Form.SetState(new TaskCompleteState(Form));
        }

        public override void PreviousAction()
        {
            throw new System.NotImplementedException();
        }

        private void Uninstall()
        {
            Task = System.Threading.Tasks.Task.Run(() =>
            {
                Run(() =>
                {
                    Form.FileOperator.UpdateProgress = UpdateProgress;
                    // Uninstall returns no result: a failure throws, and the completion page is not
                    // reached. The memo is hidden so that an error from an earlier run is not shown.
                    Form.FileOperator.Uninstall(Form.IsNeedToUpdateProductList);
                    Form.memoEdit1.SafeInvoke(() => { Form.memoEdit1.Visible = false; });
                });
            }, CancellationTokenSource.Token).ContinueWith(x => NextAction(), System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>
        /// Same 0-to-100 framing as the other Run helpers; the operator's callback fills in the
        /// values between.
        /// </summary>
        private void Run(System.Action job)
        {
            UpdateProgress(0);
            job();
            UpdateProgress(100);
        }

        private void UpdateProgress(int value)
        {
            // Progress writes go through Form.SafeInvoke because they come from the worker task.
            Form.SafeInvoke(() => { Form.progressBar.EditValue = value; });
        }
    }
}
