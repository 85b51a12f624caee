using DevExpress.XtraEditors;
using Obledex.Diagram.Base.DeviceView.ProductList;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    /// <summary>
    /// The replace dialog of the device views: the device being replaced, the candidates its view
    /// controller lists, and the "replace all" choice. OK is taken only with a candidate chosen.
    /// </summary>
    public sealed class Form_ReplaceDevice : XtraForm
    {
        private readonly Form_ReplaceDevice_ViewController _viewController;
        private readonly ListBox listBoxProduct = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = nameof(ProductListCustomNode.Text) };
        public readonly CheckEdit checkEditReplaceAll = new CheckEdit { Dock = DockStyle.Bottom };

        public Form_ReplaceDevice(Form_ReplaceDevice_ViewController viewController)
        {
            _viewController = viewController;
            Text = _viewController.GetFormTitle();
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 420);

            var labelReplaced = new Label { Dock = DockStyle.Top, AutoSize = true, Text = _viewController.NameOfBeingReplacedDevice + " " + _viewController.DescriptionOfBeingReplacedDevice };
            var buttonOk = new Button { Text = "OK", Dock = DockStyle.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            checkEditReplaceAll.Text = _viewController.CheckEditReplaceAllText;
            checkEditReplaceAll.Visible = _viewController.IsCheckEditReplaceAllVisible;

            // Nodes with DeviceId -1 are headings, not devices.
            List<ProductListCustomNode> candidates = _viewController.GetTreeListDataSource().Where(x => x.DeviceId != -1).ToList();
            listBoxProduct.DataSource = candidates;
            IsNeedReplace = candidates.Any();

            Controls.Add(listBoxProduct);
            Controls.Add(labelReplaced);
            Controls.Add(checkEditReplaceAll);
            Controls.Add(panelButtons);
            CancelButton = buttonCancel;

            buttonOk.Click += (s, e) => Accept();
            listBoxProduct.DoubleClick += (s, e) => Accept();
        }

        /// <summary>False when there is nothing to replace the device with, so the dialog is not shown.</summary>
        public bool IsNeedReplace { get; }

        /// <summary>The chosen candidate once the dialog closes with OK.</summary>
        public ProductListCustomNode ReplaceNode { get; private set; }

        private void Accept()
        {
            ReplaceNode = listBoxProduct.SelectedItem as ProductListCustomNode;
            if (ReplaceNode == null)
                return;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
