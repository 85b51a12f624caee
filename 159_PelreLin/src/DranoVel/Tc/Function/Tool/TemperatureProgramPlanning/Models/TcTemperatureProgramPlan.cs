/*
 * Adds a temperature program plan entry to a tool tree and opens its planning document panel on
 * demand. The constructor builds a plan manager from the device resource. AppendTreeNode creates
 * the tree node and wires its double-click to the same view opener that GetView calls. The view
 * and its view model are built once and reused until the view model raises Closed. Disposal closes
 * any open panel, disposes the manager and detaches the node, so it expects AppendTreeNode to have
 * run first.
 */
using System;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    public class TcTemperatureProgramPlan : TcNodeBase, IDisposable
    {
        public const string NODE_NAME = "TcTemperatureProgramPlan";
        /// <summary>
        /// Evaluates to "[TcTemperatureProgramPlan]".
        /// </summary>
        public const string ERROR_TITLE_NAME = "[" + NODE_NAME + "]";

        private ITreeNodeItem TcTemperatureProgramPlanTreeNode;

        private TcTemperatureProgramPlanningView tctpProgramPlanView;
        private TcProgramPlanManager tcProgramPlanManager;

        private ITcTemperatureProgramPlanResource temperatureProgramPlanResource;

        public TcTemperatureProgramPlan(ITcTemperatureProgramPlanResource deviceResource)
            : base(deviceResource)
        {
            this.temperatureProgramPlanResource = deviceResource;
            this.tcProgramPlanManager = new TcProgramPlanManager(deviceResource);
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // The id joins the device ID and a new GUID, so each call yields a distinct id even
            // for the same device. Calling again adds another node and replaces the stored
            // reference.
            TcTemperatureProgramPlanTreeNode = TreeNodeItem.Create(temperatureProgramPlanResource.DeviceID.ToString() + "_" + Guid.NewGuid().ToString(), null, string.Empty, null, null, null);
            TcTemperatureProgramPlanTreeNode.Key = "CMS_TEMPERATURE_PROGRAM_PLAN";
            TcTemperatureProgramPlanTreeNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_POU.ico"));

            TcTemperatureProgramPlanTreeNode.DoubleClick = this.OnShowTemperatureProgramPlanView;

            sourceNode.Nodes.Add(TcTemperatureProgramPlanTreeNode);
        }

        public override FrameworkElement GetView()
        {
            this.OnShowTemperatureProgramPlanView();
            // The view is shown through the layout manager, not handed back to the caller.
            return null;
        }

        public override void CleanBeforeRemoveToolNode()
        {
            this.Dispose();
        }

        private void OnShowTemperatureProgramPlanView()
        {
            if (tctpProgramPlanView == null)
            {
                tctpProgramPlanView = new TcTemperatureProgramPlanningView();
                TcTemperatureProgramPlanningViewModel tctpProgramPlanViewModel = new TcTemperatureProgramPlanningViewModel(this.temperatureProgramPlanResource, tcProgramPlanManager, TcTemperatureProgramPlanTreeNode);
                tctpProgramPlanView.DataContext = tctpProgramPlanViewModel;
                // Clearing the cached view on Closed makes the next open build a fresh view and
                // view model.
                tctpProgramPlanViewModel.Closed += (sender, e) => { tctpProgramPlanView = null; };
            }

            var viewModel = tctpProgramPlanView.DataContext as TcTemperatureProgramPlanningViewModel;

            // A view model already in the layouts is only activated, so the panel is never added
            // twice.
            if (!UIFrameworkManager.LayoutManager.Layouts.Contains(viewModel))
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(tctpProgramPlanView, true);
            }
            else
            {
                viewModel.IsActive = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            tcProgramPlanManager.Dispose();
            tcProgramPlanManager = null;

            if (tctpProgramPlanView != null)
            {
                // If the data context is not a DocumentPanelViewModel, the cast yields null and
                // the panel is neither closed nor disposed.
                var viewModel = tctpProgramPlanView.DataContext as DocumentPanelViewModel;
                if (viewModel != null)
                {
                    viewModel.Close();
                    viewModel.Dispose();
                    viewModel = null;
                }

                tctpProgramPlanView = null;
            }

            TcTemperatureProgramPlanTreeNode.DoubleClick = null;
            TcTemperatureProgramPlanTreeNode = null;
            temperatureProgramPlanResource = null;

            // Base disposal runs last, after the local references have been released.
            base.Dispose(disposing);
        }
    }
}
