/*
 * Base page control that carries a set of parameter values and the group they belong to. Its
 * PageName supplies the tab caption in UserControl_Tab, and UpdateFocus runs when its tab is
 * selected.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace SolsaVel.Tools.LCWizard.View.MainUI {
    internal class UserControl_TabPage : UserControl {

        public UserControl_TabPage(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group) {

            this.DdfParameterValueList = ddfParameterValueList;
            this.Group = group;
            // The group must be non-null, because its Name is read directly.
            this.PageName = group.Name;
        }

        /// <summary>
        /// All three properties stay null until a derived class sets them through the protected
        /// setters.
        /// </summary>
        public UserControl_TabPage() {
        }

        #region --- Property ---

        /// <summary>
        /// Page Name.
        /// </summary>
        public string PageName {
            get;
            protected set;
        }

        /// <summary>
        /// Parameter values shown on the page.
        /// </summary>
        public IEnumerable<IDdfParameterValue> DdfParameterValueList {
            get;
            protected set;
        }

        /// <summary>
        /// Group amidst the ddf.
        /// </summary>
        public IGroupBase Group {
            get;
            protected set;
        }

        #endregion

        #region --- Virtual Method ---

        /// <summary>
        /// Does nothing here. Derived pages override it to react when their tab becomes selected.
        /// </summary>
        public virtual void UpdateFocus() {
        }

        #endregion

        #region --- Event Function ---

        /// <summary>
        /// Does nothing here. Derived pages override it to respond to property changes.
        /// </summary>
        public virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
        }
        #endregion
    }
}
