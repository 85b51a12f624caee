using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// The EtherNet/IP tab of a device (DeviceMultiTableViewModel): the device parameters of its EDS.
    /// </summary>
    public class EIPMultiTableViewModel : UIViewModelBase, ITabItemViewModel
    {
        private DeviceParameterView view;

        public EIPMultiTableViewModel(NetworkNodeInfo selectDeviceModel)
        {
            Key = "NWC_EIP";
            DeviceParameterVM = new DeviceParameterViewModel(selectDeviceModel);
        }

        public DeviceParameterViewModel DeviceParameterVM { get; private set; }

        public object Content => view ?? (view = new DeviceParameterView { DataContext = DeviceParameterVM });

        public object ContentId => null;

        protected override void OnDispose()
        {
            DeviceParameterVM?.Dispose();
            DeviceParameterVM = null;
        }
    }

    /// <summary>
    /// The device parameters of an EtherNet/IP device, read from the [Params] section of its EDS (entries "ParamN":
    /// descriptor, data type, name, units, help, minimum, maximum, default, scaling and decimal places), with the values
    /// the project changed (the node's EIP parameter group).
    /// </summary>
    public class DeviceParameterViewModel : UIViewModelBase
    {
        private const string PARAMS_SECTION = "Params";

        public DeviceParameterViewModel(NetworkNodeInfo deviceModel)
        {
            DeviceModel = deviceModel;
            string edsName = deviceModel?.EDSNetworkNodeInfo?.EdsName;
            string edsPath = string.IsNullOrEmpty(edsName) ? null : EDSManager.GetEdsPathByName(edsName, FieldbusType.EtherNetIP);
            if (!string.IsNullOrEmpty(edsPath))
            {
                foreach (string key in EDSManager.GetAllKeys(edsPath, PARAMS_SECTION).Where(k => k.StartsWith("Param", StringComparison.OrdinalIgnoreCase)))
                {
                    DeviceParameter parameter = DeviceParameter.FromEds(key.Substring(5), EDSManager.GetStringList(edsPath, PARAMS_SECTION, key));
                    if (parameter != null)
                    {
                        Parameters.Add(parameter);
                    }
                }
            }
            if (deviceModel?.EIPParaGroup != null)
            {
                ParameterLoad(deviceModel.EIPParaGroup);
            }
        }

        public NetworkNodeInfo DeviceModel { get; }

        public ObservableCollection<DeviceParameter> Parameters { get; } = new ObservableCollection<DeviceParameter>();

        /// <summary>The item chosen in the group tree (DeviceParameterView).</summary>
        public string TreeItem { get; set; }

        /// <summary>Puts the values the project keeps onto the parameters of the same id.</summary>
        public void ParameterLoad(Project_EIPParameterGroup parameterGroup)
        {
            foreach (Project_EIPParameter saved in parameterGroup?.EIPParameterList ?? new List<Project_EIPParameter>())
            {
                DeviceParameter parameter = Parameters.FirstOrDefault(p => p.Id == saved.Id);
                if (parameter != null && saved.ModifyValue != null)
                {
                    parameter.Value = saved.ModifyValue;
                }
            }
        }

        /// <summary>
        /// Adds to the device element a ParameterGroup holding each changed parameter (Id, Name, ModifyValue), as the
        /// topology file reads it back; returns the element.
        /// </summary>
        public XElement AppendDeviceParameterXML(XElement source)
        {
            if (source == null)
            {
                return null;
            }
            var group = new XElement("ParameterGroup");
            foreach (DeviceParameter parameter in Parameters.Where(p => p.IsNotEqualToDefaultValue))
            {
                group.Add(new XElement("Parameter", new XAttribute("Id", parameter.Id), new XAttribute("Name", parameter.Name ?? string.Empty), new XAttribute("ModifyValue", parameter.Value ?? string.Empty)));
            }
            source.Add(group);
            return source;
        }

        /// <summary>The number with the given count of decimal places, for example "12" with 2 gives "12.00".</summary>
        public string AddDecimal(string value, int decimalPlace)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)
                ? number.ToString("F" + Math.Max(0, decimalPlace), CultureInfo.InvariantCulture)
                : value;
        }
    }

    /// <summary>One device parameter of an EDS: its limits, default and the value set in the project.</summary>
    public class DeviceParameter : PelreLin.DranoVel.UIFramework.Mvvm.NotifyPropertyChanged
    {
        private string value;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public string Help { get; set; }
        /// <summary>The CIP data type code (for example 0xC7 for UINT, 0xD0 and 0xDA for strings).</summary>
        public int DataType { get; set; }
        public string Minimum { get; set; } = string.Empty;
        public string Maximum { get; set; } = string.Empty;
        public string DefaultValue { get; set; }
        public int DecimalPlace { get; set; }
        /// <summary>Whether the EDS scales the value (multiplier, divisor, base or offset other than 1, 1, 1, 0).</summary>
        public bool NeedScaling { get; set; }
        public ValueTemplateType TemplateType { get; set; }

        public string Value
        {
            get => value;
            set
            {
                if (Set(ref this.value, value))
                {
                    RaisePropertyChanged(nameof(IsNotEqualToDefaultValue));
                }
            }
        }

        public bool IsNotEqualToDefaultValue => Value != DefaultValue;

        /// <summary>
        /// The parameter of an EDS entry "ParamN = reserved, link path size, link path, descriptor, data type, data size,
        /// name, units, help, min, max, default, mult, div, base, offset, ..., decimal places"; null when the entry is short.
        /// </summary>
        public static DeviceParameter FromEds(string id, List<string> fields)
        {
            if (fields == null || fields.Count < 12)
            {
                return null;
            }
            string Field(int index) => index < fields.Count ? fields[index].Trim().Trim('"') : string.Empty;
            int dataType = ParseNumber(Field(4));
            bool isString = dataType == 0xD0 || dataType == 0xDA;
            var parameter = new DeviceParameter
            {
                Id = id,
                DataType = dataType,
                Name = Field(6),
                Units = Field(7),
                Help = Field(8),
                Minimum = Field(9),
                Maximum = Field(10),
                DefaultValue = Field(11),
                NeedScaling = (Field(12) != string.Empty && Field(12) != "1") || (Field(13) != string.Empty && Field(13) != "1")
                    || (Field(14) != string.Empty && Field(14) != "1") || (Field(15) != string.Empty && Field(15) != "0"),
                DecimalPlace = ParseNumber(Field(20)),
                TemplateType = isString ? ValueTemplateType.TextStringEdit : dataType == 0xCA || dataType == 0xCB ? ValueTemplateType.TextEdit : ValueTemplateType.TextIntEdit
            };
            parameter.value = parameter.DefaultValue;
            return parameter;
        }

        private static int ParseNumber(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int hex) ? hex : 0;
            }
            return int.TryParse(text, out int number) ? number : 0;
        }
    }

    /// <summary>The view model of EIPParameterView: the EtherNet/IP parameter categories of a device.</summary>
    public class EIPParameterViewModel : UIViewModelBase
    {
        public ObservableCollection<EIPParameterCategory> Categories { get; } = new ObservableCollection<EIPParameterCategory>();
    }

    /// <summary>The general tab's view: the tab view of <see cref="GeneralMultiTableViewModel.GeneralMultiTabsView"/>.</summary>
    public class GeneralMultiTableView : UserControl
    {
        public GeneralMultiTableView()
        {
            var content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding(nameof(GeneralMultiTableViewModel.GeneralMultiTabsView)));
            Content = content;
        }
    }

    /// <summary>The CANopen tab's view: the tab view of <see cref="CANMultiTableViewModel.CANMultiTabsView"/>.</summary>
    public class CANMultiTableView : UserControl
    {
        public CANMultiTableView()
        {
            var content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CANMultiTableViewModel.CANMultiTabsView)));
            Content = content;
        }
    }

    /// <summary>The EtherNet/IP information page of a device (EIPInfoViewModel): the product data of its EDS, one row each.</summary>
    public class EIPInfoView : UserControl
    {
        public EIPInfoView()
        {
            var rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow(rows, new Binding(nameof(EIPInfoViewModel.LabelContentProdName)), nameof(EIPInfoViewModel.ProdName));
            AddRow(rows, new Binding(nameof(EIPInfoViewModel.LabelContentVersion)), nameof(EIPInfoViewModel.Version));
            foreach (string path in new[] { nameof(EIPInfoViewModel.VendCode), nameof(EIPInfoViewModel.ProdType), nameof(EIPInfoViewModel.ProdCode), nameof(EIPInfoViewModel.Revision) })
            {
                AddRow(rows, null, path);
            }
            var group = new GroupBox { Content = rows };
            group.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(EIPInfoViewModel.GroupBoxHeader)));
            Content = group;
        }

        /// <summary>A row of the label (bound to its text, else named after the value) and the value's text.</summary>
        private static void AddRow(Grid rows, Binding labelText, string valuePath)
        {
            rows.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });
            var label = new Label { Content = valuePath };
            if (labelText != null)
            {
                label.SetBinding(ContentControl.ContentProperty, labelText);
            }
            var value = new TextBlock();
            value.SetBinding(TextBlock.TextProperty, new Binding(valuePath) { Mode = BindingMode.OneWay });
            Grid.SetRow(label, rows.RowDefinitions.Count - 1);
            Grid.SetRow(value, rows.RowDefinitions.Count - 1);
            Grid.SetColumn(value, 1);
            rows.Children.Add(label);
            rows.Children.Add(value);
        }
    }
}
