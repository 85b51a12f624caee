/*
 * Describes one module class that a slot can hold. It has the modules of that class, the class
 * text, an optional vendor id, localized names with a display string and an image.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// /EtherCATInfo/Descriptions/Devices/Device[##]/Slot/ModuleClassList/ModuleClass[##]
    /// </summary>
    public interface IModuleClass
    {
        IReadOnlyList<IModule> ModuleList { get; }

        /// <summary>
        ///   可說明 BL、EL、ES、EM、EJ、EK、EP，最新的 XML 定義並沒有 Class="EM" 定義
        /// </summary>
        string Class { get; }

        /// <summary>
        /// Nullable, unlike the vendor id of IEsiDevice.
        /// </summary>
        uint? VendorId { get; }

        IReadOnlyList<INameType> NameList { get; }

        string DisplayName { get; }

        Bitmap Image { get; }
    }
}
