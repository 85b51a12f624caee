using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Lists the entries of an enumerated parameter; the entry chosen with OK is stored as the
    /// setting's value (its Number).
    /// </summary>
    internal sealed class Form_Parameter : XtraForm
    {
        private readonly ListBox _listBox = new ListBox { Dock = DockStyle.Fill };
        private readonly List<IEnum> _enumList;
        private readonly ConfigData _configData;

        public Form_Parameter(List<IEnum> enumList, ConfigData configData)
        {
            _enumList = enumList;
            _configData = configData;
            Text = configData.Name;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            _listBox.Items.AddRange(enumList.Select(x => (object)$"{x.Number}: {x.Content}").ToArray());
            _listBox.SelectedIndex = enumList.FindIndex(x => x.Number == configData.Value);
            _listBox.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
            Controls.Add(_listBox);
            Controls.Add(ok);
            AcceptButton = ok;
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK && _listBox.SelectedIndex >= 0)
                {
                    _configData.CheckAndSetValue(_enumList[_listBox.SelectedIndex].Number);
                }
            };
        }
    }
}
