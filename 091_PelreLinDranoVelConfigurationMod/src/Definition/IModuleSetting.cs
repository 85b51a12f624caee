/*
 * Gathers the rack model, the placement check, the axis list, online-state control, scan and
 * axis-update callbacks, and XML save and load of the hardware configuration. Implementations are
 * IDisposable, so holders release them through Dispose.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition
{
    public interface IModuleSetting : IDisposable
    {
        IRack SelectRack { get; set; }

        /// <summary>
        /// CheckingRule's constructor reads this once and accepts a null value.
        /// </summary>
        IRack MainRack { get; }

        ICheckingRule CheckingRule { get; }

        bool IsOnline { get; set; }

        IEnumerable<IAxis> AllAxes { get; }

        Action Event_Scan { set; get; }

        Action<IEnumerable<IModule>> Event_UpdatedModuleAxes { set; get; }

        bool ReadModuleSettingFromCommunicationIOScan();

        void OpenParameterView(IModule module);

        void OpenFunctionCardView(IModule module);

        void AppendHWConfigToXML(XElement element);

        void LoadHWConfigFromFile(XElement element);
    }
}
