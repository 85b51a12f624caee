/*
 * Tree-list view model for the upload action tab; it adds a check-box style setting and leaves all
 * other behaviour to its base class, built from either a task sub-item or a name.
 */
using Obledex.Diagram.Shared;
using DevExpress.XtraEditors;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using System.ComponentModel.DataAnnotations;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.FunctionCard_AsFFTP01
{
    class ActionTab_Upload_VM : VM_Model_TreeList
    {
        /// <summary>
        /// AutoGenerateField set to false keeps this property out of automatically generated fields
        /// or columns.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public CheckStyle CheckBoxStyle { get; set; }

        public ActionTab_Upload_VM(TaskSubItem subItem, int parentId = 0)
            : base(subItem, parentId)
        {
        }

        public ActionTab_Upload_VM(string name, int parentId = 0)
            : base(name, parentId)
        {
        }
    }
}
