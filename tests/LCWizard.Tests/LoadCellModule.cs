using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace LCWizard.Tests
{
    /// <summary>
    /// An AS02LC-A module as the hardware configurator hands it to the wizard: per channel a
    /// measurement block (filter, output) and a calibration block (point count, point weights).
    /// </summary>
    internal static class LoadCellModule
    {
        static LoadCellModule()
        {
            // The program's language manager, with no texts loaded: each text shows as its key.
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public static LCParameterItem Parameter(int no, ParameterType type, double value, double min, double max)
        {
            var item = new LCParameterItem("CR-" + no, "CR" + no, value, value, value.ToString(), min, max, no, type,
                type == ParameterType.Int ? 4 : 2, FieldType.INTEGER, 0, new Dictionary<string, object>(), null,
                new ObservableCollection<IAssociationGroup>(), false, false, false, string.Empty);
            item.SetMinValueText(min.ToString());
            item.SetMaxValueText(max.ToString());
            return item;
        }

        public static Dictionary<int, List<ILCParameterItem>> Parameters()
        {
            var dicts = new Dictionary<int, List<ILCParameterItem>>();
            for (int ch = 0; ch < 2; ch++)
            {
                int b = 1 + ch * 6;
                // Measurement: filter average count, output unit.
                dicts.Add(ch * 2, new List<ILCParameterItem> { Parameter(b, ParameterType.UShort, 5, 1, 100), Parameter(b + 1, ParameterType.Short, 0, 0, 3) });
                // Calibration: number of points, then the weight of each point.
                dicts.Add(ch * 2 + 1, new List<ILCParameterItem>
                {
                    Parameter(b + 2, ParameterType.UShort, 2, 1, 3),
                    Parameter(b + 3, ParameterType.Int, 0, 0, 200000),
                    Parameter(b + 4, ParameterType.Int, 0, 0, 200000),
                    Parameter(b + 5, ParameterType.Int, 0, 0, 200000),
                });
            }
            return dicts;
        }

        /// <summary>The wizard's resource as the configurator makes it for the module in rack 0, slot 3.</summary>
        public static LCWizardResource Resource(LCCommunication communication)
        {
            var module = new LCModuleInfo(0x1A, Guid.NewGuid(), "AS02LC-A", 0, 3, id => null, id => null);
            return new LCWizardResource(module, Parameters(), communication);
        }
    }
}
