/*
 * Builds the track drop-down for the cam curve editor and keeps it in step with the controller's
 * focused tappet group. UpdateList rebuilds ComboParList from the controller's TappetGroupManager,
 * putting a leading "none" entry with Index "0" first and then one "Track n" entry per group.
 * Picking an entry through EditValue sets the controller's TpGroupFocusNode. A TpGroupFocusNode
 * change reported through the controller's PropertyChanged rebuilds the list and reselects the
 * matching entry through ResetCurrentValue, and DisposeEvent removes the subscription the
 * constructor makes.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 編輯曲線用 Graphic ComboPar Track 的選項
    /// </summary>
    public class VM_GraphicComboPar_TrackSelect : VM_GraphicComboParEx
    {
        #region Private Fields

        /// <summary>
        /// N 型凸輪視窗的 ViewModel_ECamController
        /// </summary>
        private ViewModel_ECamController _VmCamController;

        #endregion Private Fields

        #region Public Constructors

        public VM_GraphicComboPar_TrackSelect(ViewModel_ECamController vmCamController) : base()
        {
            _VmCamController = vmCamController;
            var model = _VmCamController.ECamData.TappetGroupManager;

            UpdateList();
            // 設定目前點選的選項
            ResetCurrentValue();
            _VmCamController.PropertyChanged += UpdateEditValue;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Rebuilds the list on every read, so groups added or removed since the last read show up
        /// in the drop-down.
        /// </summary>
        public override IEnumerable<string> DisplayValues
        {
            get
            {
                UpdateList();
                return base.DisplayValues;
            }
        }

        public override object EditValue
        {
            get
            {
                return this.CurrentValue.Name;
            }
            set
            {
                // Entries are matched by display name. If no entry has that name, CurrentValue
                // becomes null and the focused group is left unchanged, but EditValue is still
                // raised.
                this.CurrentValue = ComboParList.FirstOrDefault(x => x.Name == value.ToString());
                if (CurrentValue != null)
                {
                    // An Index that fails to parse leaves gid at 0, which is treated like the
                    // "none" entry. A nonzero gid with no matching GroupID sets the focus to null
                    // through FirstOrDefault.
                    int.TryParse(CurrentValue.Index, out int gid);
                    if (gid == 0)
                    {
                        _VmCamController.TpGroupFocusNode = null;
                    }
                    else
                    {
                        _VmCamController.TpGroupFocusNode = _VmCamController.ECamData.TappetGroupManager
                            .NodeTappetDataGroupList.FirstOrDefault(g => g.GroupID.Equals(gid));
                    }
                }
                OnPropertyChanged("EditValue");
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void DisposeEvent()
        {
            _VmCamController.PropertyChanged -= UpdateEditValue;
        }

        protected override void MultiLanguageImplement()
        {
            // Rebuilding picks up the localized caption of the "none" entry. ResetCurrentValue has
            // to follow, because Clear drops the item that CurrentValue referred to.
            UpdateList();
            // 設定目前點選的選項
            ResetCurrentValue();
            OnPropertyChanged("EditValue");
        }

        #endregion Protected Methods

        #region Private Methods

        private void UpdateEditValue(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only TpGroupFocusNode changes trigger a refresh; other controller properties are
            // ignored.
            if (e.PropertyName.Equals(nameof(ViewModel_ECamController.TpGroupFocusNode)))
            {
                UpdateList();
                ResetCurrentValue();
                OnPropertyChanged("EditValue");
            }
        }

        private void ResetCurrentValue()
        {
            if (_VmCamController.TpGroupFocusNode != null)
            {
                if (_VmCamController.TpGroupFocusNode is NodeTappetDataGroup node)
                {
                    var gid = node.GroupID.ToString();
                    // Compares the string form of GroupID with each entry's Index. A focused group
                    // that is not in the list leaves CurrentValue null.
                    this.CurrentValue = ComboParList.FirstOrDefault(item => item.Index.Equals(gid));
                    return;
                }
            }
            // UpdateList always adds the "none" entry first, so First() finds an item even when
            // there are no groups.
            this.CurrentValue = ComboParList.First();
        }

        private void UpdateList()
        {
            var sm = _VmCamController.ECamData.TappetGroupManager;

            ComboParList.Clear();
            // Id is a running position and differs from Index. For example, groups with IDs 1 and
            // 3 give the entries (Id 0, "0", none), (1, "1", Track 1) and (2, "3", Track 3).
            ushort nIndex = 0;
            var z = new VM_GraphicComboParItem()
            {
                Id = nIndex++,
                Index = "0",
                Name = ResourceECam.NotSelectTpGroup
            };
            ComboParList.Add(z);

            foreach (var item in sm.NodeTappetDataGroupList)
            {
                var x = new VM_GraphicComboParItem()
                {
                    Id = nIndex++,
                    Index = item.GroupID.ToString(),
                    Name = "Track " + item.GroupID.ToString(),
                };
                ComboParList.Add(x);
            };
        }

        #endregion Private Methods
    }

}
