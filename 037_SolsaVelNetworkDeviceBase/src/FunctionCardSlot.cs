/*
 * Represents one function card position bound to a physical port id. For a real card type the
 * constructor looks up a device index through DiaReader, builds the hardware configuration only
 * when a description file exists, and then copies the protocol list from that description's TypeP
 * mode. An empty (None) slot gets a configuration from the parameterless constructor and no
 * protocols. Image picks a picture by card family and swaps in a transparent variant when IsCut is
 * set, and every IsCut assignment raises ImageChangeNotify so a view can redraw.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define;
    using SolsaVel.Define.Appearance;
    using SolsaVel.Define.Enum;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Network.DeviceBase.Properties;
    using SolsaVel.ProjectFile.V0008;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public sealed class FunctionCardSlot
    {
        private readonly List<PortBase> _physicalPortList;
        private List<ProtocolType> _supportProtocolList;
        private bool _isCut;

        /// <summary>
        /// Initialized inline so the IsCut setter can invoke it without a null check; the public
        /// setter lets callers replace it.
        /// </summary>
        public MyEventHandler ImageChangeNotify { get; set; } = new MyEventHandler();

        // ------------------------ constructor ------------------------ //

        public FunctionCardSlot(FunctionCardSlotType functionCardSlotType, int physicalPortId)
        {
            Type = functionCardSlotType;
            PhysicalPortId = physicalPortId;
            _supportProtocolList = new List<ProtocolType>();
            _physicalPortList = new List<PortBase>();
            // None needs no device lookup, so its configuration comes from the parameterless
            // constructor.
            if (functionCardSlotType == FunctionCardSlotType.None)
            {
                HardwareConfigurationWithoutFwValue = new HardwareConfigurationWithoutFwValue();
            }
            else
            {
                int productIdIndex = -1;
                // A card type with no device id stops construction with a plain Exception, which
                // AddFunctionCardSlot and GetFunctionCardSlotByFunctionCardBox let propagate.
                if (!DiaReader.GetDiaDeviceIdByFunctionCardSlotType(functionCardSlotType, out productIdIndex))
                {
                    throw new System.Exception();
                }

                // Without a description file the configuration stays null, and
                // InitializeSupportProtocolList then leaves the protocol list empty.
                if (DiaReader.HasDdf(productIdIndex))
                {
                    HardwareConfigurationWithoutFwValue = new HardwareConfigurationWithoutFwValue(productIdIndex);
                }

                // Must run after the configuration is assigned, because it reads that property's
                // DdfInfo.
                InitializeSupportProtocolList();
            }
        }

        // ------------------------ Property ------------------------ //

        // ------------------------ Model部分 ------------------------ //
        public FunctionCardSlotType Type { get; private set; }

        public bool IsCut
        {
            get
            {
                return _isCut;
            }
            set
            {
                _isCut = value;
                // The event fires on every assignment, even when the value does not change.
                ImageChangeNotify.Invoke();
            }
        }

        // ------------------------ View部分 ------------------------ //
        public Bitmap Image
        {
            get
            {
                // AsFCM02, AsFCM03, AsFCM04 and AsFMD21 share the rs422 picture, and types without
                // a case, None included, show the empty-port picture.
                switch (Type)
                {
                    case FunctionCardSlotType.AsFCOM:
                        if (!IsCut)
                        {
                            return Resources.rj45_22x50;
                        }

                        // A cut card is drawn through TransparentImage with the shared
                        // AppearanceDefine factor instead of the plain resource.
                        return Resources.rj45_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    case FunctionCardSlotType.AsFCM01:
                        if (!IsCut)
                        {
                            return Resources.rs232_22x50;
                        }

                        return Resources.rs232_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    case FunctionCardSlotType.AsFCM02:
                    case FunctionCardSlotType.AsFCM03:
                    case FunctionCardSlotType.AsFCM04:
                    case FunctionCardSlotType.AsFMD21:
                        if (!IsCut)
                        {
                            return Resources.rs422_29x50;
                        }

                        return Resources.rs422_29x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    default:
                        if (!IsCut)
                        {
                            return Resources.none_22x50;
                        }

                        return Resources.none_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                }
            }
        }

        /// <summary>
        /// Set only by the constructor; FunctionCardBox finds, removes and sorts slots by this id.
        /// </summary>
        public int PhysicalPortId { get; private set; }

        /// <summary>
        /// 硬體設定中孫選單
        /// </summary>
        public HardwareConfigurationWithoutFwValue HardwareConfigurationWithoutFwValue { get; }

        // ------------------------ Private method ------------------------ //

        private void InitializeSupportProtocolList()
        {
            // A null configuration means there is no description file, so no mode can be read and
            // the protocol list stays empty.
            if (HardwareConfigurationWithoutFwValue != null)
            {
                IMode modeInformation = GetModeInformation();

                // ToList copies the mode's protocol types into a list owned by this slot.
                _supportProtocolList = modeInformation.ProtocolTypeList.ToList();
            }
        }

        /// <summary>
        /// 取得目前作業系統模式 
        /// </summary>
        /// <returns>作業系統資訊</returns>
        private IMode GetModeInformation()
        {
            // The mode is fixed to TypeP whatever the box's module mode is; FirstOrDefault returns
            // null if the description lacks it, and the caller's ProtocolTypeList access would
            // then throw.
            return HardwareConfigurationWithoutFwValue.DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == ModuleMode.TypeP);
        }
    }
}
