/*
 * Wraps a TaskSubItem as a bindable row. IsActive reads and writes straight through to the
 * sub-item, and Item and Result show the sub-item's name and result image. The constructor
 * subscribes to the sub-item's change events so that the sub-item's IsActive and Result changes
 * are raised again from this wrapper.
 */
using System.ComponentModel;
using System.Drawing;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
    public class VM_Model : PropertyObservable
    {
        private TaskSubItem _subItem;

        public VM_Model(TaskSubItem subItem)
        {
            _subItem = subItem;
            _subItem.PropertyChanged += SubItem_PropertyChanged;
        }

        public bool IsActive
        {
            get => _subItem.IsActive;
            set { _subItem.IsActive = value; }
        }

        public string Item => _subItem.Name;
        public Image Result => _subItem.ResultImage;

        /// <summary>
        /// Passing the same name on works because the wrapper's own properties are also called
        /// IsActive and Result. A sub-item change under any other property name is dropped.
        /// </summary>
        private void SubItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActive")
            {
                base.OnPropertyChanged(e.PropertyName);
                return;
            }
            if (e.PropertyName == "Result")
            {
                base.OnPropertyChanged(e.PropertyName);
            }
        }
    }
}
