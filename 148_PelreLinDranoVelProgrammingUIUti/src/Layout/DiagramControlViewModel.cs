/*
 * View model for a diagram canvas that keeps one RenderView per RenderType and an observable Items
 * collection of view models that the canvas shows. AppendUIElement creates or replaces a type's
 * RenderView. UpdateDiagramsLayout stacks every view vertically from the print margin, adding
 * their view models to Items only when Items starts out empty. The virtual InitialDiagramControl
 * and UpdateDiagramsSize do nothing or report a zero size here. Items must be non-null before
 * DoAddItem or DoDelItem runs; the constructor creates it.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public class DiagramControlViewModel : PelreLin.DranoVel.UIFramework.UIViewModelBase, IRenderEventObject
	{
        /// <summary>
        /// Keyed by RenderType, so each type has at most one view; stays null until AppendUIElement
        /// or the setter assigns it.
        /// </summary>
        protected Dictionary<PelreLin.DranoVel.Programming.UI.Utility.Layout.RenderType, PelreLin.DranoVel.Programming.UI.Utility.Layout.RenderView> renderingViews;
        protected ObservableCollection<ViewModelBase> items;
        protected Double zoomFactor;
        protected System.Windows.Size size;

        public IRenderEventObject EventObj { get; set; }

        public virtual Dictionary<PelreLin.DranoVel.Programming.UI.Utility.Layout.RenderType, PelreLin.DranoVel.Programming.UI.Utility.Layout.RenderView> RenderingViews
        {
            get
            {
                return renderingViews;
            }
            set
            {
                renderingViews = value;
            }
        }

        public virtual ObservableCollection<ViewModelBase> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
        
        /// <summary>
        /// Top-left point where the first view is placed; later views go below it.
        /// </summary>
        protected System.Windows.Thickness defaultPrintMargin = new System.Windows.Thickness(20, 20, 20, 20);

        public DiagramControlViewModel(IRenderEventObject eventObj)
        {
            this.EventObj = eventObj;
            items = new ObservableCollection<ViewModelBase>();
        }

        public virtual void InitialDiagramControl(Dictionary<RenderType, object> renderingDatas)
        { }
        
        public virtual System.Windows.Size UpdateDiagramsSize(Dictionary<RenderType, object> renderingDatas)
        {
            // Resets the stored size to 0 by 0 and returns it; renderingDatas is not read here.
            size.Width = 0;
            size.Height = 0;
            return this.Size;
        }

        public virtual void OnRenderDiagramControl()
        {
            UpdateDiagramsLayout();
        }

        /// <summary>
        /// 在程序码编辑区的功能图区域, 更新所有绘图的布局
        /// </summary>
        public virtual void UpdateDiagramsLayout()
        {
            // View models are appended only when Items is empty at the start; later layouts just
            // reposition the existing views.
            bool isAppendItems = IsEmptyItems();
            UpdateDiagramsLayout(isAppendItems);
        }

        public void EndRendering()
        {
        }

        protected virtual void UpdateDiagramsLayout(bool isAppendItems)
        {
            if (RenderingViews == null)
            {
                return;
            }

            try
            {
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                System.Drawing.Printing.PageSettings pageSetting = pd.DefaultPageSettings;
                System.Windows.Point defaultRenderPoint = new System.Windows.Point(defaultPrintMargin.Left, defaultPrintMargin.Top);

                // 1.根据每个 RenderingView, 刷新每个 View 在画布上的位置
                foreach (var item in RenderingViews)
                {
                    RenderViewModel viewModel = item.Value.DataContext as RenderViewModel;
                    // Passing true raises the Position change notification so bindings refresh.
                    viewModel.SetPosition(new System.Windows.Point(defaultRenderPoint.X, defaultRenderPoint.Y), true);

                    defaultRenderPoint.X = viewModel.Position.X;
                    // The next view's requested point uses this view's Position.X and the row just
                    // below it: Position (20, 20) with height 100 puts the next one at (20, 121).
                    defaultRenderPoint.Y = viewModel.Position.Y + viewModel.Size.Height + 1;

                    if (isAppendItems)
                    {
                        // 2.在画布上, 宣告该图形
                        DoDelItem(viewModel);
                        DoAddItem(viewModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the loop stops the layout at that view and is shown in a
                // warning box with the localized BOP_Warning title instead of propagating.
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(ex.Message, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// 在 RenderingViews 中加入 UIElement
        /// </summary>
        /// <param name="uiElement">于画布上绘制 renderObject</param>
        protected virtual bool AppendUIElement(RenderType type, string uiItemName, UIElement uiElement, System.Windows.Size size)
        {
            // Never set to false, so the method returns true from both branches.
            bool addSucceeded = true;

            // 1.建立 RenderingViews, 并建立画布显示对象
            if (RenderingViews == null)
            {
                RenderingViews = new Dictionary<RenderType, RenderView>();
            }

            RenderView renderView = RenderView.Create(type, uiItemName, uiElement, size);

            // 2.控件的渲染对象与数据类联动
            if (RenderingViews.ContainsKey(type) == true)
            {
                var oldViewModel = RenderingViews[type].DataContext as RenderViewModel;
                RenderingViews.Remove(type);
                // 由于要更新数据类内容, 因此需要产生新的对象, 用以联动数据对象
                RenderingViews.Add(type, renderView);
                var newViewModel = renderView.DataContext as RenderViewModel;
                // Only a view model already shown on the canvas is swapped for the new one,
                // followed by a relayout without appending; otherwise the new view model is not
                // added to Items here.
                if (Items != null && Items.Contains(oldViewModel))
                {
                    DoDelItem(oldViewModel);
                    DoAddItem(newViewModel);
                    UpdateDiagramsLayout(false);
                }
                // The view is moved to its view model's Position in both branches.
                renderView.UpdatePosition(newViewModel.Position);
                return addSucceeded;
            }
            else
            {
                RenderingViews.Add(type, renderView);
                var renderViewModel = renderView.DataContext as RenderViewModel;
                renderView.UpdatePosition(renderViewModel.Position);
            }
            return addSucceeded;
        }

        protected virtual RenderView GetRenderView(RenderType type)
        {
            // Returns null when no view is registered for the type or RenderingViews is null.
            RenderView renderView = null;
            if (RenderingViews != null && RenderingViews.ContainsKey(type))
            {
                renderView = RenderingViews[type];
            }
            return renderView;
        }

        protected virtual void SetRenderViewSize(RenderType type, System.Windows.Size size)
        {
            RenderView renderView = GetRenderView(type);
            // Types without a view are ignored.
            if (renderView != null)
            {
                (renderView.DataContext as RenderViewModel).SetSize(size.Width, size.Height);
            }
        }

        protected virtual bool IsEmptyItems()
        {
            bool isEmpty = Items == null || Items.Count == 0;
            return isEmpty;
        }

        protected virtual void DoAddItem(ViewModelBase item)
        {
            // Null items and items already present are skipped, so this method never adds a
            // duplicate to Items.
            if (Items.Contains(item) == false && item != null)
            {
                Items.Add(item);
            }
        }

        protected virtual void DoDelItem(ViewModelBase item)
        {
            if (Items.Contains(item) == true)
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// Zoom limits default to 4 and 0.5; ZoomFactor itself starts at 0 and is not clamped to
        /// them here.
        /// </summary>
        public virtual double ScaleMax
        {
            get;
            set;
        } = 4.0D;

        public virtual double ScaleMin
        {
            get;
            set;
        } = 0.5D;

        public virtual double ZoomFactor
        {
            get
            {
                return zoomFactor;
            }

            set
            {
                zoomFactor = value;
            }
        }

        public virtual System.Windows.Size Size
        {
            get
            {
                return size;
            }
        }
    }
}
