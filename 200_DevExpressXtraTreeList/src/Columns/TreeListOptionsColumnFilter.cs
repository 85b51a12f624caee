/*
 * Holds a tree list column's filtering options: whether filtering and the auto-filter row are
 * allowed, when filter edits take effect, which popup style is used and how the Excel-style popup
 * is set up. Two of these options have a fallback. AutoFilterCondition keeps an optional user
 * choice on top of a condition picked through SetAutoFilterCondition. ShowEmptyDateFilter, if
 * never set, is computed from FilterPopupMode and the global compatibility setting. Setters report
 * changes through BooleanChanged or OnChanged only when the value differs. Assign copies the raw
 * nullable fields, so an unset option stays unset in the copy.
 */
using System.ComponentModel;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
namespace DevExpress.XtraTreeList.Columns {
	#region TreeListOptionsColumnFilter
	public class TreeListOptionsColumnFilter : BaseTreeListOptions {
		/// <summary>
		/// Option names sent with change notifications; listeners use them to identify which option
		/// changed.
		/// </summary>
		protected internal const string AutoFilterConditionName = "AutoFilterCondition";
		protected internal const string AllowAutoFilterName = "AllowAutoFilter";
		protected internal const string ImmediateUpdateAutoFilterName = "ImmediateUpdateAutoFilter";
		protected internal const string ImmediateUpdatePopupExcelFilterName = "ImmediateUpdatePopupExcelFilter";
		protected internal const string FilterBySortFieldName = "FilterBySortField";
		protected internal const string AllowFilterName = "AllowFilter";
		protected internal const string FilterPopupModeName = "FilterPopupMode";
		protected internal const string ShowEmptyDateFilterName = "ShowEmptyDateFilter";
		protected internal const string ImmediateUpdatePopupDateFilterName = "ImmediateUpdatePopupDateFilter";
		protected internal const string ShowBlanksFilterItemsName = "ShowBlanksFilterItems";
		protected internal const string PopupExcelFilterDefaultTabName = "PopupExcelFilterDefaultTab";
		protected internal const string PopupExcelFilterEnumFiltersName = "PopupExcelFilterEnumFilters";
		protected internal const string PopupExcelFilterTextFiltersName = "PopupExcelFilterTextFilters";
		private bool allowAutoFilter;
		private bool immediateUpdateAutoFilter;
		private bool allowFilter;
		/// <summary>
		/// Null means never set explicitly, in which case the getter falls back to
		/// ShowEmptyDateFilterCompatibilityValue.
		/// </summary>
		private bool? showEmptyDateFilter;
		/// <summary>
		/// The condition chosen by the user; null means no choice, and the automatic condition in
		/// the next field applies.
		/// </summary>
		private AutoFilterCondition? userAutoFilterCondition;
		/// <summary>
		/// The condition set through SetAutoFilterCondition, used only while the user condition is
		/// null.
		/// </summary>
		private AutoFilterCondition autoFilterCondition;
		private FilterPopupMode filterPopupMode;
		private DefaultBoolean immediateUpdatePopupDateFilter;
		private DefaultBoolean immediateUpdatePopupExcelFilter;
		private DefaultBoolean showBlanksFilterItems;
		private DefaultBoolean filterBySortField;
		ExcelFilterDefaultTab popupExcelFilterDefaultTab;
		ExcelFilterNumericValuesTabFilterType popupExcelFilterNumericValuesTabFilterType;
		ExcelFilterDateTimeValuesTabFilterType popupExcelFilterDateTimeValuesTabFilterType;
		ExcelFilterEnumFilters popupExcelFilterEnumFilters;
		ExcelFilterTextFilters popupExcelFilterTextFilters;
		/// <summary>
		/// The two nullable fields stay null here, so both options start in their fallback state.
		/// </summary>
		public TreeListOptionsColumnFilter() {
			this.autoFilterCondition = AutoFilterCondition.Default;
			this.allowAutoFilter = this.immediateUpdateAutoFilter = this.allowFilter = true;
			this.filterPopupMode = FilterPopupMode.Default;
			this.filterBySortField = DefaultBoolean.Default;
			this.immediateUpdatePopupDateFilter = DefaultBoolean.Default;
			this.immediateUpdatePopupExcelFilter = DefaultBoolean.Default;
			this.showBlanksFilterItems = DefaultBoolean.Default;
		}
		[XtraSerializableProperty, XtraSerializablePropertyId(3), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterAutoFilterCondition")]
		public virtual AutoFilterCondition AutoFilterCondition {
			// The user's choice wins. For example, with the user value null and the automatic
			// value Contains, this returns Contains; after the user sets Equals it returns Equals.
			get { return userAutoFilterCondition.GetValueOrDefault(autoFilterCondition); }
			set {
				// The old value is the user value alone, and null reads as the enum's zero value
				// through GetValueOrDefault. The comparison ignores the automatic condition, so it
				// checks only whether the user's choice changes.
				AutoFilterCondition oldValue = userAutoFilterCondition.GetValueOrDefault();
				if(oldValue == value) return;
				// Assigning Default does not store Default; it clears the user choice, so the
				// getter falls back to the automatic condition again.
				userAutoFilterCondition = (value == AutoFilterCondition.Default) ?
					(AutoFilterCondition?)null : value;
				OnAutoFilterConditionChanged(oldValue);
			}
		}
		/// <summary>
		/// Only an explicit user choice other than Default is written out; the automatic condition
		/// is never serialized through this property.
		/// </summary>
		private bool ShouldSerializeAutoFilterCondition() {
			return userAutoFilterCondition.GetValueOrDefault() != AutoFilterCondition.Default;
		}
		/// <summary>
		/// Clears both the user choice and the automatic condition, then notifies only if the user
		/// value actually changed.
		/// </summary>
		internal void ResetAutoFilterCondition() {
			AutoFilterCondition oldValue = userAutoFilterCondition.GetValueOrDefault();
			userAutoFilterCondition = null;
			autoFilterCondition = AutoFilterCondition.Default;
			OnAutoFilterConditionChanged(oldValue);
		}
		/// <summary>
		/// Compares the old user value with the new user value, but the event reports the effective
		/// condition the getter now returns as the new value.
		/// </summary>
		private void OnAutoFilterConditionChanged(AutoFilterCondition prevValue) {
			if(prevValue != userAutoFilterCondition.GetValueOrDefault())
				OnChanged(new BaseOptionChangedEventArgs(AutoFilterConditionName, prevValue, AutoFilterCondition));
		}
		/// <summary>
		/// Without a user choice, a condition counts as the user's only for a non-text column, and
		/// only while the global ColumnAutoFilterMode is MatchPattern and the condition is
		/// Contains, BeginsWith or Like. With a user choice, the answer is plain equality.
		/// </summary>
		internal bool IsUserAutoFilterCondition(AutoFilterCondition condition, bool isTextColumn) {
			if(!userAutoFilterCondition.HasValue)
				return !isTextColumn && XtraEditors.WindowsFormsSettings.ColumnAutoFilterMode == XtraEditors.ColumnAutoFilterMode.MatchPattern &&
					(condition == AutoFilterCondition.Contains || condition == AutoFilterCondition.BeginsWith || condition == AutoFilterCondition.Like);
			return userAutoFilterCondition.Value == condition;
		}
		/// <summary>
		/// Sets the automatic condition and drops any user choice, but only if a tree list is given
		/// and it allows either every condition change or this particular one. No change
		/// notification is raised here.
		/// </summary>
		internal void SetAutoFilterCondition(TreeList treeList, TreeListColumn column, AutoFilterCondition condition) {
			if(treeList != null && (treeList.AllowAutoFilterConditionChange || treeList.AllowAutoFilterCondition(column, condition))) {
				this.autoFilterCondition = condition;
				this.userAutoFilterCondition = null;
			}
		}
		[DefaultValue(true), XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterAllowFilter")]
		public virtual bool AllowFilter {
			get { return allowFilter; }
			set {
				if(AllowFilter == value) return;
				allowFilter = value;
				BooleanChanged(AllowFilterName, AllowFilter);
			}
		}
		[DefaultValue(true), XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterAllowAutoFilter")]
		public virtual bool AllowAutoFilter {
			get { return allowAutoFilter; }
			set {
				if(AllowAutoFilter == value) return;
				allowAutoFilter = value;
				BooleanChanged(AllowAutoFilterName, AllowAutoFilter);
			}
		}
		[XtraSerializableProperty, DefaultValue(true), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterImmediateUpdateAutoFilter")]
		public virtual bool ImmediateUpdateAutoFilter {
			get { return immediateUpdateAutoFilter; }
			set {
				if(ImmediateUpdateAutoFilter == value) return;
				immediateUpdateAutoFilter = value;
				BooleanChanged(ImmediateUpdateAutoFilterName, ImmediateUpdateAutoFilter);
			}
		}
		[XtraSerializableProperty, DefaultValue(DefaultBoolean.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterFilterBySortField")]
		public virtual DefaultBoolean FilterBySortField {
			get { return filterBySortField; }
			set {
				if(FilterBySortField == value)
					return;
				DefaultBoolean prevValue = FilterBySortField;
				filterBySortField = value;
				OnChanged(new BaseOptionChangedEventArgs(FilterBySortFieldName, prevValue, FilterBySortField));
			}
		}
		[XtraSerializableProperty, DefaultValue(FilterPopupMode.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterFilterPopupMode")]
		public virtual FilterPopupMode FilterPopupMode {
			get { return filterPopupMode; }
			set {
				if(FilterPopupMode == value) return;
				FilterPopupMode prevValue = FilterPopupMode;
				filterPopupMode = value;
				OnChanged(new BaseOptionChangedEventArgs(FilterPopupModeName, prevValue, FilterPopupMode));
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterShowEmptyDateFilter")]
		public virtual bool ShowEmptyDateFilter {
			// The setter compares against this effective value, so assigning a value equal to the
			// current fallback returns early and leaves the field null.
			get { return showEmptyDateFilter.HasValue ? showEmptyDateFilter.Value : ShowEmptyDateFilterCompatibilityValue; }
			set {
				if(ShowEmptyDateFilter == value) return;
				showEmptyDateFilter = value;
				BooleanChanged(ShowEmptyDateFilterName, ShowEmptyDateFilter);
			}
		}
		/// <summary>
		/// The fallback is true only when the popup mode is Default or Excel and the global
		/// compatibility mode is newer than Version15_1. It is false for any other popup mode or an
		/// older compatibility mode.
		/// </summary>
		protected bool ShowEmptyDateFilterCompatibilityValue {
			get {
				bool isPopupMode = FilterPopupMode == FilterPopupMode.Default || FilterPopupMode == FilterPopupMode.Excel;
				return isPopupMode && DevExpress.XtraEditors.WindowsFormsSettings.DefaultSettingsCompatibilityMode > DefaultSettingsCompatibilityModes.Version15_1;
			}
		}
		/// <summary>
		/// An explicit value is serialized only if it differs from the fallback; an explicit value
		/// that happens to equal the fallback is skipped.
		/// </summary>
		protected internal bool ShouldSerializeShowEmptyDateFilter() {
			return showEmptyDateFilter.HasValue && showEmptyDateFilter != ShowEmptyDateFilterCompatibilityValue;
		}
		/// <summary>
		/// Returns the option to its fallback state and always notifies, passing the fallback value
		/// the getter now yields.
		/// </summary>
		protected internal void ResetShowEmptyDateFilter() {
			showEmptyDateFilter = null;
			BooleanChanged(ShowEmptyDateFilterName, ShowEmptyDateFilter);
		}
		[DefaultValue(DefaultBoolean.Default), XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterImmediateUpdatePopupDateFilter")]
		public virtual DefaultBoolean ImmediateUpdatePopupDateFilter {
			get { return immediateUpdatePopupDateFilter; }
			set {
				if(ImmediateUpdatePopupDateFilter == value) return;
				DefaultBoolean prevValue = ImmediateUpdatePopupDateFilter;
				immediateUpdatePopupDateFilter = value;
				OnChanged(new BaseOptionChangedEventArgs(ImmediateUpdatePopupDateFilterName, prevValue, ImmediateUpdatePopupDateFilter));
			}
		}
		[DefaultValue(DefaultBoolean.Default), XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterImmediateUpdatePopupExcelFilter")]
		public virtual DefaultBoolean ImmediateUpdatePopupExcelFilter {
			get { return immediateUpdatePopupExcelFilter; }
			set {
				// Compares the backing field directly rather than the property; since the getter
				// just returns that field, the result is the same.
				if(immediateUpdatePopupExcelFilter == value) return;
				DefaultBoolean prevValue = ImmediateUpdatePopupExcelFilter;
				immediateUpdatePopupExcelFilter = value;
				OnChanged(new BaseOptionChangedEventArgs(ImmediateUpdatePopupExcelFilterName, prevValue, ImmediateUpdatePopupExcelFilter));
			}
		}
		[DefaultValue(DefaultBoolean.Default), XtraSerializableProperty]
		public virtual DefaultBoolean ShowBlanksFilterItems {
			get { return showBlanksFilterItems; }
			set {
				if(ShowBlanksFilterItems == value) return;
				DefaultBoolean prevValue = ShowBlanksFilterItems;
				showBlanksFilterItems = value;
				OnChanged(new BaseOptionChangedEventArgs(ShowBlanksFilterItemsName, prevValue, ShowBlanksFilterItems));
			}
		}
		[XtraSerializableProperty, DefaultValue(ExcelFilterDefaultTab.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterPopupExcelFilterDefaultTab")]
		public virtual ExcelFilterDefaultTab PopupExcelFilterDefaultTab {
			get { return popupExcelFilterDefaultTab; }
			set {
				if(popupExcelFilterDefaultTab == value) return;
				ExcelFilterDefaultTab prevValue = PopupExcelFilterDefaultTab;
				popupExcelFilterDefaultTab = value;
				OnChanged(new BaseOptionChangedEventArgs(PopupExcelFilterDefaultTabName, prevValue, PopupExcelFilterDefaultTab));
			}
		}
		[XtraSerializableProperty, DefaultValue(ExcelFilterNumericValuesTabFilterType.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterPopupExcelFilterNumericValuesTabFilterType")]
		public virtual ExcelFilterNumericValuesTabFilterType PopupExcelFilterNumericValuesTabFilterType {
			get { return popupExcelFilterNumericValuesTabFilterType; }
			set {
				if(popupExcelFilterNumericValuesTabFilterType == value) return;
				ExcelFilterNumericValuesTabFilterType prevValue = PopupExcelFilterNumericValuesTabFilterType;
				popupExcelFilterNumericValuesTabFilterType = value;
				// The option name here is a string literal equal to the property name, because
				// there is no name constant for this option.
				OnChanged(new BaseOptionChangedEventArgs("PopupExcelFilterNumericValuesTabFilterType", prevValue, PopupExcelFilterNumericValuesTabFilterType));
			}
		}
		[XtraSerializableProperty, DefaultValue(ExcelFilterDateTimeValuesTabFilterType.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterPopupExcelFilterDateTimeValuesTabFilterType")]
		public virtual ExcelFilterDateTimeValuesTabFilterType PopupExcelFilterDateTimeValuesTabFilterType {
			get { return popupExcelFilterDateTimeValuesTabFilterType; }
			set {
				if(popupExcelFilterDateTimeValuesTabFilterType == value) return;
				ExcelFilterDateTimeValuesTabFilterType prevValue = PopupExcelFilterDateTimeValuesTabFilterType;
				popupExcelFilterDateTimeValuesTabFilterType = value;
				OnChanged(new BaseOptionChangedEventArgs("PopupExcelFilterDateTimeValuesTabFilterType", prevValue, PopupExcelFilterDateTimeValuesTabFilterType));
			}
		}
		[XtraSerializableProperty, DefaultValue(ExcelFilterEnumFilters.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterPopupExcelFilterEnumFilters")]
		public virtual ExcelFilterEnumFilters PopupExcelFilterEnumFilters {
			get { return popupExcelFilterEnumFilters; }
			set {
				if(popupExcelFilterEnumFilters == value) return;
				ExcelFilterEnumFilters prevValue = PopupExcelFilterEnumFilters;
				popupExcelFilterEnumFilters = value;
				OnChanged(new BaseOptionChangedEventArgs(PopupExcelFilterEnumFiltersName, prevValue, PopupExcelFilterEnumFilters));
			}
		}
		[XtraSerializableProperty, DefaultValue(ExcelFilterTextFilters.Default), DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFilterPopupExcelFilterTextFilters")]
		public virtual ExcelFilterTextFilters PopupExcelFilterTextFilters {
			get { return popupExcelFilterTextFilters; }
			set {
				if(popupExcelFilterTextFilters == value) return;
				ExcelFilterTextFilters prevValue = PopupExcelFilterTextFilters;
				popupExcelFilterTextFilters = value;
				OnChanged(new BaseOptionChangedEventArgs(PopupExcelFilterTextFiltersName, prevValue, PopupExcelFilterTextFilters));
			}
		}
		/// <summary>
		/// Copies settings from another filter options object between BeginUpdate and EndUpdate;
		/// the finally block runs EndUpdate on every exit.
		/// </summary>
		public override void Assign(BaseOptions options) {
			BeginUpdate();
			try {
				base.Assign(options);
				TreeListOptionsColumnFilter val = options as TreeListOptionsColumnFilter;
				// For a source of another type, only the base part is copied before leaving
				// through the finally block.
				if(val == null) return;
				// The raw fields are copied rather than the AutoFilterCondition property. Reading
				// the property would merge in the automatic condition, and the copy would then
				// hold it as an explicit user choice.
				this.userAutoFilterCondition = val.userAutoFilterCondition;
				this.autoFilterCondition = val.autoFilterCondition;
				this.allowAutoFilter = val.AllowAutoFilter;
				this.immediateUpdateAutoFilter = val.ImmediateUpdateAutoFilter;
				this.immediateUpdatePopupDateFilter = val.immediateUpdatePopupDateFilter;
				this.immediateUpdatePopupExcelFilter = val.ImmediateUpdatePopupExcelFilter;
				this.filterBySortField = val.FilterBySortField;
				this.allowFilter = val.AllowFilter;
				this.filterPopupMode = val.FilterPopupMode;
				// The nullable field is copied for the same reason. Copying the
				// ShowEmptyDateFilter property would freeze the source's fallback into an explicit
				// value, and the copy would stop following FilterPopupMode.
				this.showEmptyDateFilter = val.showEmptyDateFilter;
				this.showBlanksFilterItems = val.ShowBlanksFilterItems;
				this.popupExcelFilterDefaultTab = val.PopupExcelFilterDefaultTab;
				this.popupExcelFilterNumericValuesTabFilterType = val.PopupExcelFilterNumericValuesTabFilterType;
				this.popupExcelFilterDateTimeValuesTabFilterType = val.PopupExcelFilterDateTimeValuesTabFilterType;
				this.popupExcelFilterEnumFilters = val.PopupExcelFilterEnumFilters;
				this.popupExcelFilterTextFilters = val.PopupExcelFilterTextFilters;
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// After base.Reset, the automatic condition goes back to Default. This line touches
		/// neither the user condition nor raises a notification, unlike ResetAutoFilterCondition.
		/// </summary>
		public override void Reset() {
			base.Reset();
			this.autoFilterCondition = AutoFilterCondition.Default;
		}	}
	#endregion TreeListOptionsColumnFilter
}
