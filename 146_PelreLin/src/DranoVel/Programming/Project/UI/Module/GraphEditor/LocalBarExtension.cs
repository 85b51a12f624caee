/*
 * Provides toolbar support for the SFC canvas: a model that sets the visibility and enablement of
 * each bar, and a template selector that picks the WPF template for each command item.
 * SFCBarVisible listens to the canvas view model. A change to IsOnlineMode sets IsVisible,
 * inverted when requested, and a change to SelectItemVM re-raises IsEnabled so bindings run the
 * supplied predicate again. The selector runs its checks in a fixed order, and each later match
 * overrides an earlier one. Command models with no match get BarItemTemplate, and any other object
 * goes to the base selector.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Bar;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCBarVisible : UIViewModelBase, IBarVisibleModel
    {
        public bool IsVisible
        {
            get
            {
                return GetProperty(() => IsVisible);
            }
            set
            {
                SetProperty(() => IsVisible, value);
            }
        }

        /// <summary>
        /// Computed on each read from the predicate, and false when no predicate was given. The
        /// setter ignores its value, so enablement can only change through the predicate, and
        /// bindings refresh it through the SelectItemVM notification.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnableFunc?.Invoke() ?? false;
            }

            set
            {
            }
        }

        /// <summary>
        /// isVisible only sets the starting state; later IsOnlineMode changes decide visibility.
        /// For example, with isInvert true, going online hides the bar and going offline shows it
        /// again.
        /// </summary>
        public SFCBarVisible(ISFCCanvasViewModelBase canvasViewModel, string name, bool isVisible, Func<bool> isenableFunc = null, bool isInvert = false)
        {
            DisplayName = name;
            IsVisible = isVisible;
            this.canvasViewModel = canvasViewModel;
            IsInvert = isInvert;
            this.isEnableFunc = isenableFunc;
            this.canvasViewModel.PropertyChanged += CanvasViewModel_PropertyChanged;
        }

        private void CanvasViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnlineMode")
            {
                if (IsInvert)
                {
                    IsVisible = canvasViewModel.IsOnlineMode ? false : true;
                }
                else
                {
                    IsVisible = canvasViewModel.IsOnlineMode;
                }
                
            }
            else if (e.PropertyName == "SelectItemVM")
            {
                // Once the canvas is closed, the notification is skipped, so bindings do not run
                // the predicate against a closed canvas.
                if (canvasViewModel.IsClosed) return;
                RaisePropertyChanged("IsEnabled");
            }
        }

        protected override void OnDispose()
        {
            // Unsubscribing before the field is cleared stops the canvas from holding this model
            // and keeps the handler from reaching a null canvasViewModel.
            canvasViewModel.PropertyChanged -= CanvasViewModel_PropertyChanged;
            isEnableFunc = null;
            canvasViewModel = null;
            base.OnDispose();
        }

        private ISFCCanvasViewModelBase canvasViewModel;
        private bool IsInvert = false;

        private Func<bool> isEnableFunc;
    }

    public class SFCToolBarItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BarItemTemplate { get; set; }

        public DataTemplate BarItemSeparatorTemplate { get; set; }

        public DataTemplate BarSubItemTemplate { get; set; }

        public DataTemplate GroupCheckBarTemplate { get; set; }

        public DataTemplate BarSplitItemTemplate { get; set; }

        public DataTemplate DragBarItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ICommandModel)
            {
                DataTemplate dt = null;
                var baritem = item as ICommandModel;
                // A group owner picks the group template first. The later blocks may replace it
                // with the drag or split template, then the sub-item or split template, and
                // finally the separator template.
                if (baritem.Owner != null && baritem.Owner is IBarGroupItem)
                {
                    dt = GroupCheckBarTemplate;
                }

                if (baritem.Extension != null)
                {
                    if (baritem.Extension.AllowDrag)
                    {
                        dt = DragBarItemTemplate;
                    }
                    else if (baritem.Extension.IsSpltiItem)
                    {
                        dt = BarSplitItemTemplate;
                    }
                }

                // Example: a grouped item whose extension has AllowDrag true and IsSpltiItem
                // false, and whose Commands is non-null, goes from GroupCheck to Drag and ends
                // with BarSubItemTemplate, because this block runs later.
                if (baritem.IsSubItem || baritem?.Commands != null)
                {
                    if (baritem.Extension != null)
                    {
                        if (baritem.Extension.IsSpltiItem)
                        {
                            dt = BarSplitItemTemplate;
                        }
                        else
                        {
                            dt = BarSubItemTemplate;
                        }
                    }
                    else
                    {
                        dt = BarSubItemTemplate;
                    }
                }

                // A separator overrides every earlier choice.
                if (baritem.IsSeparator)
                {
                    dt = BarItemSeparatorTemplate;
                }

                if (dt != null)
                {
                    return dt;
                }

                return BarItemTemplate;
            }

            // Objects that are not command models fall through to the base DataTemplateSelector.
            return base.SelectTemplate(item, container);
        }
    }
}
