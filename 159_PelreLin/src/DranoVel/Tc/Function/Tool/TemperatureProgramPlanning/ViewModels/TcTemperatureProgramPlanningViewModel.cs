/*
 * Hosts the temperature program plan document panel: it builds a chart view and a grid view over
 * the same TcProgramPlanManager and exposes the manager's start pattern, time format and their
 * option lists as bindable properties. Import and export commands are created on first use and
 * forward to the manager's OnImport and OnExport, the same calls the context menu makes. A
 * StartPattern change reported by the manager is raised again as this view model's own
 * StartPattern change. Disposal unhooks that event, disposes each view's DataContext if it is
 * disposable, and clears both views before the base panel cleans up.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View;
using PelreLin.DranoVel.Tc.GUI;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels
{
    public class TcTemperatureProgramPlanningViewModel : TcDocumentPanel, ITcDocumentPanelExtension
    {
        #region | Field |

        /// <summary>
        /// Cleared in OnDispose, so the bound properties, commands and RefreshView must not be used
        /// after disposal.
        /// </summary>
        private TcProgramPlanManager Manager;
        private ICommand importCommand;
        private ICommand exportCommand;

        #endregion

        #region | Command Property |

        /// <summary>
        /// 匯入指令
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                if (importCommand == null)
                    importCommand = DelegateCommandFactory.Create(OnImport, CanEnable);
                return importCommand;
            }
        }

        /// <summary>
        /// 匯出指令
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                if (exportCommand == null)
                    exportCommand = DelegateCommandFactory.Create(OnExport, CanEnable);
                return exportCommand;
            }
        }

        #endregion

        #region | Bind Property |

        public object TcProgramPlanChartView
        {
            get; set;
        }

        /// <summary>
        /// 溫控表
        /// </summary>
        public object TcProgramPlanGridView
        {
            get; set;
        }

        /// <summary>
        /// 起始模式
        /// </summary>
        public EnumToMultiLanguage<Pattern> StartPattern
        {
            get { return Manager.StartPattern; }
            // The setter raises no notification itself; Manager_PropertyChanged raises
            // StartPattern when the manager reports the change.
            set { Manager.StartPattern = value; }
        }

        /// <summary>
        /// 起始模式清單
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<Pattern>> StartPatternSources
        {
            get { return Manager.StartPatternSources; }
        }
        
        /// <summary>
        /// TimeFormat清單
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<TimeFormat>> TimeFormatSources
        {
            get { return Manager.TimeFormatSources; }
        }

        /// <summary>
        /// 是否可以判讀TimeFormat
        /// </summary>
        public bool IsEnableTimeFormat
        {
            get { return Manager.IsEnableTimeFormat; }
        }

        /// <summary>
        /// 時間格式
        /// </summary>
        public EnumToMultiLanguage<TimeFormat> TimeFormat
        {
            get { return Manager.TimeFormat; }
            // Manager_PropertyChanged relays only StartPattern, so a TimeFormat change made inside
            // the manager is not raised again here.
            set { Manager.TimeFormat = value; }
        }

        #endregion

        #region | Constructor |

        public TcTemperatureProgramPlanningViewModel(ITcTemperatureProgramPlanResource tcResource, TcProgramPlanManager manager, ITreeNodeItem treeNode = null)
            : base(tcResource, treeNode)
        {
            this.Key = "CMS_TEMPERATURE_PROGRAM_PLAN";
            Manager = manager;
            // Removed again in OnDispose; otherwise the manager's event would keep a reference to
            // this view model.
            Manager.PropertyChanged += Manager_PropertyChanged;

            // Both views get the same manager instance as this view model, so all three read and
            // write one plan.
            var tcChartView = new TcProgramPlanChartView(manager);
            var tcGridView = new TcProgramPlanGridView(manager);

            TcProgramPlanChartView = tcChartView;
            TcProgramPlanGridView = tcGridView;
        }

        #endregion

        #region | Public Method |

        public void RefreshView()
        {
            Manager.RefreshUI();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void OnDispose()
        {
            if (Manager != null)
            {
                Manager.PropertyChanged -= Manager_PropertyChanged;
                Manager = null;
            }

            // Each view's DataContext is disposed if possible and then detached before the view
            // reference is dropped, so the control no longer holds its view model.
            if (TcProgramPlanChartView != null && TcProgramPlanChartView is UserControl)
            {
                var chartViewModel = (TcProgramPlanChartView as UserControl).DataContext;
                if (chartViewModel is System.IDisposable)
                {
                    (chartViewModel as System.IDisposable).Dispose();
                }
                (TcProgramPlanChartView as UserControl).DataContext = null;
                TcProgramPlanChartView = null;
            }

            if (TcProgramPlanGridView != null && TcProgramPlanGridView is UserControl)
            {
                var gridViewModel = (TcProgramPlanGridView as UserControl).DataContext;
                if (gridViewModel is System.IDisposable)
                {
                    (gridViewModel as System.IDisposable).Dispose();
                }
                (TcProgramPlanGridView as UserControl).DataContext = null;
                TcProgramPlanGridView = null;
            }

            // Runs last, after this class has released the manager and both views.
            base.OnDispose();
        }

        public IEnumerable<string> UploadDownloadSelectItmeInfo()
        {
            return Manager.GetParameterItemNames();
        }
        #endregion

        #region | Private Method |

        private void Manager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Both names come from expressions rather than literal strings, so a manager event for
            // StartPattern is matched even if the property is renamed in both places.
            if (e.PropertyName == PropertySupport.ExtractPropertyName(() => Manager.StartPattern))
            {
                RaisePropertyChanged(PropertySupport.ExtractPropertyName(() => StartPattern));
            }
        }

        private bool CanEnable()
        {
            return true;
        }

        private void OnImport()
        {
            Manager.OnImport();
        }

        private void OnExport()
        {
            Manager.OnExport();
        }
        #endregion
    }
}
