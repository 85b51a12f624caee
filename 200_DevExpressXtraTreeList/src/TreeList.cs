/*
 * This part of the TreeList control covers painting styles, reactions to changes in the
 * format-condition and filter collections, conversion of legacy format conditions into format
 * rules, window-message routing, teardown, accessibility lookups, data-binding properties, image
 * lists, field names and the option and appearance properties. Most setters follow one pattern:
 * they normalize or clamp the value and return early when nothing changed. They then store the
 * value and call some mix of OnPropertyChanged, LayoutChanged and ServiceColumnChanged so the
 * control refreshes. Collection-change handlers skip work while IsLoading is true, except the
 * format-rules handler, which always runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Accessibility;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Helpers;
using DevExpress.Data.Native;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.About;
using DevExpress.Utils.Behaviors;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Text;
using DevExpress.Utils.Text.Internal;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Columns;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Senders;
using DevExpress.XtraEditors.SpinEditors.Design;
using DevExpress.XtraGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Shape;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraTreeList.Blending;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Control;
using DevExpress.XtraTreeList.Design;
using DevExpress.XtraTreeList.ExcelFiltering;
using DevExpress.XtraTreeList.FontService;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.ScrollAnimation;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.ToolTip;
using DevExpress.XtraTreeList.ToolboxIcons;
using DevExpress.XtraTreeList.Tree;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraTreeList.Internal;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.CodedUISupport;
using DevExpress.XtraTreeList.Filtering;
using System.ComponentModel.Design.Serialization;

namespace DevExpress.XtraTreeList {
    public partial class TreeList :
		EditorContainer, IPrintableEx, ISupportLookAndFeel, IDXManagerPopupMenu, IXtraSerializable, IAccessibleGrid, IXtraSerializableLayout, IXtraSerializableLayoutEx,
		ISupportXtraSerializer, ISupportXtraAnimation, IEvaluatorDataAccess, IGestureClient, IServiceProvider, IStringImageProvider, IFilteredComponent {
        /// <summary>
        /// Factory for the scroll helper bound to this control; derived controls can override it to
        /// return a different ScrollInfo.
        /// </summary>
        protected virtual ScrollInfo CreateScrollInfo() { return new ScrollInfo(this); }

        bool ISupportLookAndFeel.IgnoreChildren { get { return false; } }

        void SetUpControlStyles() {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes the control draw
            // everything itself, in WM_PAINT only and through a back buffer.
            // SupportsTransparentBackColor allows a BackColor whose alpha is below 255.
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.UserMouse | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
        /// <summary>
        /// Does nothing while loading. Otherwise it recalculates layout and then raises the change
        /// notification.
        /// </summary>
        protected virtual void OnFormatConditionChanged(object sender, CollectionChangeEventArgs e) {
			if(IsLoading) return;
            LayoutChanged();
            FireChanged();
        }
        /// <summary>
        /// A filter change re-runs node filtering instead of only relaying out, so visible nodes
        /// can change; it is skipped while loading.
        /// </summary>
        protected virtual void OnFilterCollectionChanged(object sender, CollectionChangeEventArgs e) {
            if(IsLoading) return;
            FilterNodes();
            FireChanged();
        }
        protected virtual void OnFormatRulesCollectionChanged(object sender, FormatConditionCollectionChangedEventArgs e) {
            // Has no IsLoading guard, unlike the two handlers above. NeedsRecalcAll is set before
            // LayoutChanged so that layout pass recomputes every footer summary.
            ViewInfo.SummaryFooterInfo.NeedsRecalcAll = true;
            LayoutChanged();
            FireChanged();
        }

        /// <summary>
        /// Turns each StyleFormatCondition into a TreeListFormatRule and then empties
        /// FormatConditions. An empty collection returns before any BeginUpdate call. Both the
        /// control and FormatRules are put in update mode so the adds are batched. The finally
        /// block ends both update scopes even if a conversion throws.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ConvertFormatConditionToFormatRules() {
            if(FormatConditions.Count == 0) return;
            BeginUpdate();
            try {
                FormatRules.BeginUpdate();
                foreach(StyleFormatCondition fc in FormatConditions) {
                    var newRule = new TreeListFormatRule() { ApplyToRow = fc.ApplyToRow, Enabled = fc.Enabled, Tag = fc.Tag, Name = fc.Name };
                    // A Column object takes precedence. ColumnName is copied only when Column is
                    // null and the name is non-empty; otherwise the new rule gets neither.
                    if(fc.Column != null) newRule.Column = fc.Column;
                    else if(!string.IsNullOrEmpty(fc.ColumnName)) newRule.ColumnName = fc.ColumnName;
                    // Only the Expression condition becomes an expression rule. Every other
                    // condition value becomes a value rule that carries Condition, Value1 and
                    // Value2. The appearance is copied in both branches.
                    if(fc.Condition == FormatConditionEnum.Expression) {
                        var rule = new FormatConditionRuleExpression() { Expression = fc.Expression };
                        rule.Appearance.Assign(fc.Appearance);
                        newRule.Rule = rule;
                    } else {
                        var rule = new FormatConditionRuleValue() { Condition = fc.Condition, Value1 = fc.Value1, Value2 = fc.Value2 };
                        rule.Appearance.Assign(fc.Appearance);
                        newRule.Rule = rule;
                    }
                    FormatRules.Add(newRule);
                }
                // Clearing happens only after every rule was added. If an exception occurs
                // earlier, the conditions stay in place next to the rules already added.
                FormatConditions.Clear();
            } finally {
                FormatRules.EndUpdate();
                EndUpdate();
            }
        }
        protected override void WndProc(ref System.Windows.Forms.Message m) {
            // The gesture helper is created lazily on the first message the control receives.
            if(touchHelper == null) touchHelper = new GestureHelper(this);
            // Each message passes through BaseSender.SaveMessage, which updates
            // lastKeyboardMessage before the message is processed further.
            lastKeyboardMessage = BaseSender.SaveMessage(ref m, lastKeyboardMessage);
            // When the message calls for an in-place editor, the editor is shown before base
            // processing, so the message can then reach it.
            if(BaseSender.RequireShowEditor(ref m)) 
                ShowEditor(); 
            // A message consumed by the gesture helper stops here: neither base.WndProc nor the
            // coded UI handler sees it.
            if(touchHelper.WndProc(ref m)) return;
            base.WndProc(ref m);
            // Coded UI messages are handled after the base window procedure has run.
            CodedUIMessagesHandler.ProcessCodedUIMessage(ref m, this);
        }

        protected override void Dispose(bool disposing) {
            // The flag is recorded even when disposing is false, that is, when called from a
            // finalizer path.
            treeListDisposing = disposing;
            // The managed teardown runs only on the first explicit Dispose, because IsDisposed is
            // checked. base.Dispose is called afterwards in every case.
            if(disposing && !IsDisposed) {
                DestroyCustomization();
                this.searchInfo = null;
                Data.Dispose();
                this.CurrencyManager = null;
                // Handlers are removed from the filter, look-and-feel, appearance, column, band,
                // scroll and option objects so those objects no longer hold references back to
                // this control.
                this.activeFilter.Changed -= new EventHandler(OnActiveFilterChanged);
                this.lookAndFeel.StyleChanged -= new EventHandler(this.OnLookAndFeel_StyleChanged);
                this.lookAndFeel.Dispose();
                this.elementsLookAndFeel.Dispose();
                this.appearance.Changed -= new EventHandler(this.OnAppearanceChanged);
                this.columns.CollectionChanged -= new CollectionChangeEventHandler(this.Columns_Changed);
                bands.CollectionChanged -= new CollectionChangeEventHandler(OnBandCollectionChanged);
                this.scrollInfo.VScroll.ValueChanged -= new EventHandler(OnVScroll);
                this.scrollInfo.VScroll.Scroll -= new ScrollEventHandler(OnVertScroll);
                this.scrollInfo.HScroll.ValueChanged -= new EventHandler(OnHScroll);
                // The Changed handler is removed before ClearErrors, so any Changed event raised
                // by clearing does not reach OnErrorInfo_Changed.
                errorInfo.Changed -= new EventHandler(OnErrorInfo_Changed); errorInfo.ClearErrors();
                cloneInfoList.Clear();
                optionsView.Changed -= new BaseOptionChangedEventHandler(OnOptionsViewChanged);
                optionsBehavior.Changed -= new BaseOptionChangedEventHandler(OnOptionsBehaviorChanged);
                optionsNavigation.Changed -= new BaseOptionChangedEventHandler(OnOptionsNavigationChanged);
                optionsPrint.Changed -= new BaseOptionChangedEventHandler(OnOptionsPrintChanged);
                optionsSelection.Changed -= new BaseOptionChangedEventHandler(OnOptionsSelectionChanged);
                optionsDragAndDrop.Changed -= new BaseOptionChangedEventHandler(OnOptionsDragAndDropChanged);
                printer.Dispose();
                viewInfo.Dispose();
                painter.Dispose();
                handler.Dispose();
                // VisibleColumns is cleared before Columns.
                this.VisibleColumns.Clear();
                this.Columns.Clear();
                ClearAutoHeights();
                ClearVisibleIndicesCache();                
                DestroyDragArrows();
                MRUFilterPopup = null;
                FilterPopup = null;
                DestroyFindPanel();
                ResetExcelFilteringProvider();
                LookUpOwner = null;
                ClearDateFilterCache();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the product About dialog; it is static and needs no control instance.
        /// </summary>
        public static void About() {
            AboutHelper.Show(ProductKind.DXperienceWin, new ProductStringInfoWin("The XtraTreeList Suite"));
        }

        #region Accessibility
        /// <summary>
        /// A null accessible object is ignored. Otherwise its ObjectId is reported with child id
        /// -1, meaning the object itself rather than a child.
        /// </summary>
        public virtual void AccessibleNotifyClients(AccessibleEvents accEvent, BaseAccessible acc) {
            if(acc == null)
                return;
            AccessibilityNotifyClients(accEvent, acc.ObjectId, -1);
        }
        public virtual void AccessibleNotifyClients(AccessibleEvents accEvent, int objectId, int childId) {
            AccessibilityNotifyClients(accEvent, objectId, childId);
        }
        /// <summary>
        /// Falls back to the base lookup only when DXAccessible is not a TreeListControlAccessible.
        /// With a tree-list accessible, an unknown id returns null instead of falling back.
        /// </summary>
        protected override AccessibleObject GetAccessibilityObjectById(int objectId) {
            var treeListAccessible = DXAccessible as Accessibility.TreeListControlAccessible;
            if(treeListAccessible == null) {
                return base.GetAccessibilityObjectById(objectId);
            }
            var acc = treeListAccessible.GetAccessibleById(objectId, -1);
            if(acc != null)
                return acc.Accessible;
            return null;
        }

        /// <summary>
        /// True once the treeListAccesible field has been assigned.
        /// </summary>
        protected internal bool HasAccessible { get { return treeListAccesible != null; } }
        #endregion

        /// <summary>
        /// Whether an accessible object existed is captured before the field is cleared. Only in
        /// that case is the existing AccessibilityObject, when it is a BaseAccessibleObject,
        /// re-pointed at the current DXAccessible value.
        /// </summary>
        protected internal virtual void ResetAccessibility() {
            bool hasAccessible = HasAccessible;
            treeListAccesible = null;
            if(hasAccessible && AccessibilityObject != null) {
                var owner = AccessibilityObject as BaseAccessibleObject;
                if(owner != null) owner.SetOwner(DXAccessible);
            }
        }

        #region DataSource
        /// <summary>
        /// The early return uses reference equality on object, so assigning the same instance is a
        /// no-op. Any other value, even an equal one, triggers a data-source update.
        /// </summary>
        [
        Category("Data"), DefaultValue(null), DevExpressXtraTreeListLocalizedDescription("TreeListDataSource"),
        AttributeProvider(typeof(IListSource))
        ]
        public object DataSource {
            get { return dataSource; }
            set {
                if(DataSource == value) return;
                this.dataSource = value;
                UpdateDataSourceOnChangeDataSource();
            }
        }
        /// <summary>
        /// Null is normalized to the empty string, so setting null when the member is already empty
        /// does nothing. Strings compare by value.
        /// </summary>
        [
        Category("Data"), DefaultValue(""), DevExpressXtraTreeListLocalizedDescription("TreeListDataMember"),
        Localizable(true), Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))
        ]
        public string DataMember {
            get { return dataMember; }
            set {
                if(value == null) value = string.Empty;
                if(DataMember == value) return;
                this.dataMember = value;
                UpdateDataSourceOnChangeDataSource();
            }
        }

		/// <summary>
		/// The comparison is == on object, which is reference equality. Assigning RootValue = 5
		/// twice raises OnPropertyChanged both times, because each assignment boxes a new int.
		/// </summary>
		[XtraSerializableProperty, Localizable(true), Category("Data"), DefaultValue(0), DevExpressXtraTreeListLocalizedDescription("TreeListRootValue"), 
		Editor(typeof(DevExpress.Utils.Editors.UIObjectEditor), typeof(UITypeEditor))]
		public object RootValue {
            get { return rootValue; }
            set {
               if(RootValue == value) return;
               this.rootValue = value;
               OnPropertyChanged();
            }
        }

        #endregion DataSource

        #region ImageList
        /// <summary>
        /// Each of the three image-list setters sets ViewInfo.RC.NeedsRestore before raising
        /// OnPropertyChanged and LayoutChanged. Assigning the same object reference does nothing.
        /// </summary>
        object stateImageList;
        [
        Category("Appearance"), DefaultValue(null),
        DevExpressXtraTreeListLocalizedDescription("TreeListStateImageList"),
        TypeConverter(typeof(DevExpress.Utils.Design.ImageCollectionImagesConverter))]
        public object StateImageList {
            get { return stateImageList; }
            set {
                if(StateImageList != value) {
                    stateImageList = value;
                    ViewInfo.RC.NeedsRestore = true;
                    OnPropertyChanged();
                    LayoutChanged();
                }
            }
        }
        object selectImageList;
        [
        Category("Appearance"), DefaultValue(null),
        DevExpressXtraTreeListLocalizedDescription("TreeListSelectImageList"),
        TypeConverter(typeof(DevExpress.Utils.Design.ImageCollectionImagesConverter))]
        public object SelectImageList {
            get { return selectImageList; }
            set {
                if(SelectImageList != value) {
                    selectImageList = value;
                    ViewInfo.RC.NeedsRestore = true;
                    OnPropertyChanged();
                    LayoutChanged();
                }
            }
        }
        object columnsImageList;
        [
        Category("Appearance"), DefaultValue(null),
        DevExpressXtraTreeListLocalizedDescription("TreeListColumnsImageList"),
        TypeConverter(typeof(DevExpress.Utils.Design.ImageCollectionImagesConverter))]
        public object ColumnsImageList {
            get { return columnsImageList; }
            set {
                if(ColumnsImageList != value) {
                    columnsImageList = value;
                    ViewInfo.RC.NeedsRestore = true;
                    OnPropertyChanged();
                    LayoutChanged();
                }
            }
        }
        /// <summary>
        /// Null becomes the empty string. A real change is forwarded through ServiceColumnChanged,
        /// tagged with the enum member that says which service field changed.
        /// </summary>
        [
        Category("Data"), DefaultValue("ImageIndex"),
        XtraSerializableProperty, TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v17.1.Design"),
        DevExpressXtraTreeListLocalizedDescription("TreeListImageIndexFieldName")]
        public string ImageIndexFieldName {
            get { return imageIndexFieldName; }
            set {
                if(value == null) value = string.Empty;
                if(ImageIndexFieldName != value) {
                    imageIndexFieldName = value;
                    ServiceColumnChanged(ServiceColumnEnum.ImageIndexFieldName, ImageIndexFieldName);
                }
            }
        }
        #endregion ImageList
        #region Keys
        /// <summary>
        /// Same normalization and forwarding as ImageIndexFieldName, tagged as the key field.
        /// </summary>
        [
        Category("Data"), DefaultValue("ID"),
        XtraSerializableProperty, TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v17.1.Design"),
        DevExpressXtraTreeListLocalizedDescription("TreeListKeyFieldName")]
        public string KeyFieldName {
            get { return keyFieldName; }
            set {
                if(value == null) value = string.Empty;
                if(KeyFieldName != value) {
                    keyFieldName = value;
                    ServiceColumnChanged(ServiceColumnEnum.KeyFieldName, KeyFieldName);
                }
            }
        }
        /// <summary>
        /// Same normalization and forwarding, tagged as the parent field.
        /// </summary>
        [
        Category("Data"), DefaultValue("ParentID"),
        XtraSerializableProperty, TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v17.1.Design"),
        DevExpressXtraTreeListLocalizedDescription("TreeListParentFieldName")]
        public string ParentFieldName {
            get { return parentFieldName; }
            set {
                if(value == null) value = string.Empty;
                if(ParentFieldName != value) {
                    parentFieldName = value;
                    ServiceColumnChanged(ServiceColumnEnum.ParentFieldName, ParentFieldName);
                }
            }
        }
        #endregion Keys
        #region Node Content
        /// <summary>
        /// Unlike the service fields, a change here refreshes pixel-scrolling info first and then
        /// raises OnPropertyChanged and LayoutChanged.
        /// </summary>
        [
        Category("Data"), DefaultValue(""),
        XtraSerializableProperty, TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v17.1.Design"),
        DevExpressXtraTreeListLocalizedDescription("TreeListPreviewFieldName")]
        public string PreviewFieldName {
            get { return previewFieldName; }
            set {
                if(value == null) value = string.Empty;
                if(PreviewFieldName != value) {
                    previewFieldName = value;
                    UpdatePixelScrollingInfo();
                    OnPropertyChanged();
                    LayoutChanged();
                }
            }
        }
		/// <summary>
		/// Node check states are recomputed through OnCheckBoxFieldNameChanged before
		/// OnPropertyChanged is raised.
		/// </summary>
		[
		Category("Data"), DefaultValue(""),
		XtraSerializableProperty, TypeConverter("DevExpress.XtraTreeList.Design.TypeConverters.FieldNameTypeConverter, DevExpress.XtraTreeList.v17.1.Design"),
		DevExpressXtraTreeListLocalizedDescription("TreeListCheckBoxFieldName")]
		public string CheckBoxFieldName {
			get { return checkBoxFieldName; }
			set {
				if(value == null) value = string.Empty;
				if(CheckBoxFieldName != value) {
					checkBoxFieldName = value;
					OnCheckBoxFieldNameChanged();
					OnPropertyChanged();
				}
			}
		}
        /// <summary>
        /// While loading, nothing is recomputed. Otherwise each node the iterator visits gets its
        /// checkState reset from GetObjectCheckState, and row info is refreshed afterwards so
        /// drawing picks up the new states.
        /// </summary>
        protected virtual void OnCheckBoxFieldNameChanged() {
			if(IsLoading) return;
			this.NodesIterator.DoOperation(node => {
				node.checkState = GetObjectCheckState(node);
			});
			this.RefreshRowsInfo();
        }
		#endregion
		#region Options
		/// <summary>
		/// The designer serializer finds ShouldSerializeX methods by naming convention. Each one of
		/// these delegates to the option object's ShouldSerializeCore with this control as the
		/// owner.
		/// </summary>
		bool ShouldSerializeOptionsView() {
			return OptionsView.ShouldSerializeCore(this);
		}
		/// <summary>
		/// The option properties are get-only. Content visibility makes the designer and
		/// XtraSerializer write the members of the existing object rather than assign a new one.
		/// </summary>
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue),
        Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsView")]
		public TreeListOptionsView OptionsView {
			get { return optionsView; }
		}
		bool ShouldSerializeOptionsSelection() {
			return OptionsSelection.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsSelection")]
		public TreeListOptionsSelection OptionsSelection {
			get { return optionsSelection; }
		}
		bool ShouldSerializeOptionsBehavior() {
			return OptionsBehavior.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsBehavior")]
		public TreeListOptionsBehavior OptionsBehavior {
			get { return optionsBehavior; }
		}
		bool ShouldSerializeOptionsPrint() {
			return OptionsPrint.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsPrint")]
		public TreeListOptionsPrint OptionsPrint {
			get { return optionsPrint; }
		}
		bool ShouldSerializeOptionsMenu() {
			return OptionsMenu.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsMenu")]
		public TreeListOptionsMenu OptionsMenu {
			get { return optionsMenu; }
		}
        bool ShouldSerializeOptionsLayout() {
            return OptionsLayout.ShouldSerializeCore(this);
        }
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsLayout")]
		public OptionsLayoutTreeList OptionsLayout {
			get { return optionsLayout; }
		}
		bool ShouldSerializeOptionsFilter() {
			return OptionsFilter.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsFilter")]
		public TreeListOptionsFilter OptionsFilter {
			get { return optionsFilter; }
		}
		bool ShouldSerializeOptionsFind() {
			return OptionsFind.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsFind")]
		public DevExpress.XtraTreeList.Columns.TreeListOptionsFind OptionsFind {
			get { return optionsFind; }
		}
        bool ShouldSerializeOptionsCustomization() {
            return OptionsCustomization.ShouldSerializeCore(this);
        }
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsCustomization")]
		public TreeListOptionsCustomization OptionsCustomization {
			get { return optionsCustomization; }
		}
		bool ShouldSerializeOptionsNavigation() {
			return OptionsNavigation.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsNavigation")]
		public TreeListOptionsNavigation OptionsNavigation {
			get { return optionsNavigation; }
		}
		bool ShouldSerializeOptionsDragAndDrop() {
			return OptionsDragAndDrop.ShouldSerializeCore(this);
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue), Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsDragAndDrop")]
		public TreeListOptionsDragAndDrop OptionsDragAndDrop {
			get { return optionsDragAndDrop; }
		}
		#endregion
		#region Appearance
		/// <summary>
		/// A change only recalculates layout; unlike most setters here, it does not call
		/// OnPropertyChanged.
		/// </summary>
		[XtraSerializableProperty, Category("Appearance"), DefaultValue(XtraEditors.Controls.BorderStyles.Default), DevExpressXtraTreeListLocalizedDescription("TreeListBorderStyle")]
		public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle {
			get { return borderStyle; }
			set {
				if(BorderStyle == value) return;
				borderStyle = value;
				LayoutChanged();
			}
		}
		[XtraSerializableProperty, Category("Appearance"), DefaultValue(ShowButtonModeEnum.ShowForFocusedCell), DevExpressXtraTreeListLocalizedDescription("TreeListShowButtonMode"), Localizable(true)]
		public ShowButtonModeEnum ShowButtonMode {
			get { return showButtonMode; }
			set {
				if(ShowButtonMode != value) {
					showButtonMode = value;
					OnPropertyChanged();
					LayoutChanged();
				}
			}
		}
        /// <summary>
        /// Resolution order is column setting, then control setting, then ShowForFocusedCell. For
        /// example, Default on both the column and the control resolves to ShowForFocusedCell, so
        /// the method never returns Default.
        /// </summary>
        protected internal virtual ShowButtonModeEnum GetColumnShowButtonMode(TreeListColumn column) {
            ShowButtonModeEnum sbm = column.ShowButtonMode;
            if(sbm == ShowButtonModeEnum.Default) sbm = ShowButtonMode;
            if(sbm == ShowButtonModeEnum.Default) sbm = ShowButtonModeEnum.ShowForFocusedCell;
            return sbm;
        }
        [XtraSerializableProperty, Category("Appearance"), DefaultValue(-1), DevExpressXtraTreeListLocalizedDescription("TreeListIndicatorWidth")]
		public virtual int IndicatorWidth { 
			get { return indicatorWidth; }
			set {
				// Any value below 4 becomes -1. For example, 3 or 0 gives -1 and 4 stays 4;
				// setting 2 when the width is already -1 is a no-op.
				if(value < 4) value = -1;
				if(IndicatorWidth == value) return;
				indicatorWidth = value;
				OnPropertyChanged();
				LayoutChanged();
			}
		}
		[XtraSerializableProperty, Category("Appearance"), DefaultValue(1), DevExpressXtraTreeListLocalizedDescription("TreeListPreviewLineCount"), Localizable(true)]
		public int PreviewLineCount {
			get { return previewLineCount; }
			set {
				// The value is clamped to 1..10 before comparison. For example, 0 becomes 1 and 15
				// becomes 10, so 15 is a no-op when the count is already 10.
				if(value < 1) value = 1;
				if(value > 10) value = 10;
				if(PreviewLineCount != value) {
					previewLineCount = value;
					OnPropertyChanged();
					LayoutChanged();
				}
			}
		}
		/// <summary>
		/// Derived controls can override this minimum, which CheckRowHeight enforces.
		/// </summary>
		protected virtual int MinRowHeight { get { return 8; } }
		/// <summary>
		/// -1 passes through unchanged; any other value below MinRowHeight is raised to it. With
		/// the default of 8, 5 becomes 8, -3 becomes 8 and 20 stays 20.
		/// </summary>
		internal int CheckRowHeight(int value) {
			if(value < MinRowHeight && value != -1) value = MinRowHeight;
			return value;
		}
		#endregion
	}
}
