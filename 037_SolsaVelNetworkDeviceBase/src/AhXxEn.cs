/*
 * Checks edits to a network module's two-host address settings before they are accepted. The
 * stored values come from ParameterBehavior.DdfParameterValueList as hex strings, looked up by
 * parameter number. CanModify locks the host 2 fields unless the IP mode is double. The two
 * IsAddressConflict overloads read the stored values, put in the value being edited, and fail when
 * both hosts land on the same network. The uint overload also checks that each mask is contiguous.
 * Every lookup uses First, so the list must hold an entry for each parameter number read, or the
 * call throws.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    public partial class AhXxEn : HardwareConfigurationImp, IExternalBuilderSupport
    {
        /// <summary>
        /// Copy constructor; all copying is done by the base class.
        /// </summary>
        public AhXxEn(AhXxEn hardwareConfiguration) : base(hardwareConfiguration)
        {

        }

        public AhXxEn(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {

        }

        /// <summary>
        /// Values of the IP mode parameter, parameter number 0.
        /// </summary>
        const int SINGLE_IP_MODE = 0;
        const int DOUBLE_IP_MODE = 1;

        /// <summary>
        /// Parameter numbers in the list; number 4 is not read by this class.
        /// </summary>
        const uint IP_MODE_PARAM_N = 0;
        const uint HOST_1_MODE_PARAM_N = 1;
        const uint HOST_1_IP_PARAM_N = 2;
        const uint HOST_1_MASK_PARAM_N = 3;
        const uint HOST_2_MODE_PARAM_N = 5;
        const uint HOST_2_IP_PARAM_N = 6;
        const uint HOST_2_MASK_PARAM_N = 7;

        /// <summary>
        /// A module of this family offers no builder unless its model names one.
        /// </summary>
        public virtual Builder[] SupportBuilder => new Builder[] { };

        /// <summary>
        /// Reads the virtual SupportBuilder, so a subclass override shows through here too.
        /// </summary>
        public Builder[] CurrentSupportBuilder => this.SupportBuilder;

        public bool CanModify(uint param_n)
        {
            // Any mode other than 1 counts as single here, so host 2 mode, IP and mask are all
            // locked.
            int IpMode = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == IP_MODE_PARAM_N).Value.ConvertHexStringToInt32();

            // 單IP模式時，Host2參數皆無法被編輯
            if (IpMode != DOUBLE_IP_MODE && (param_n == HOST_2_MODE_PARAM_N || param_n == HOST_2_IP_PARAM_N || param_n == HOST_2_MASK_PARAM_N))
            {
                return false;
            }
            return true;
        }

        public MyResult IsAddressConflict(uint newAddress, uint param_n)
        {
            // Only mode 0 skips the checks, so a mode value other than 0 or 1 is still validated.
            int IpMode = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == IP_MODE_PARAM_N).Value.ConvertHexStringToInt32();

            // 單IP模式時，不會衝突
            if (IpMode == SINGLE_IP_MODE)
            {
                return MyResult.OK();
            }

            uint host1Ip = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_1_IP_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host1subnet = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_1_MASK_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host2Ip = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_2_IP_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host2subnet = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_2_MASK_PARAM_N).Value.ConvertHexStringToUInt32();
            // Both masks are checked before returning, so two invalid masks give one failure with
            // both messages joined by newlines.
            List<string> errorMessages = new List<string>();

            // 編輯中參數取代到原本參數
            switch (param_n)
            {
                // newAddress is an IP or a mask depending on param_n; any other param_n leaves all
                // four stored values in use.
                case HOST_1_IP_PARAM_N:
                    host1Ip = newAddress;
                    break;
                case HOST_1_MASK_PARAM_N:
                    host1subnet = newAddress;
                    break;
                case HOST_2_IP_PARAM_N:
                    host2Ip = newAddress;
                    break;
                case HOST_2_MASK_PARAM_N:
                    host2subnet = newAddress;
                    break;
                default:
                    break;
            }

            // Invalid Mask值，直接跳回
            MyResult result = IsSubnetMaskValid(host1subnet, HOST_1_MASK_PARAM_N);
            if (!result.Result)
            {
                errorMessages.Add(result.ErrorMessage);
            }

            result = IsSubnetMaskValid(host2subnet, HOST_2_MASK_PARAM_N);
            if (!result.Result)
            {
                errorMessages.Add(result.ErrorMessage);
            }

            if (errorMessages.Any())
            {
                return MyResult.Failure(string.Join(System.Environment.NewLine, errorMessages));
            }

            // The subnet comparison runs only once both masks are known to be contiguous.
            if (IsTwoNetworkConflict(host1Ip, host1subnet, host2Ip, host2subnet))
            {
                return MyResult.Failure(Message.Host1And2CanNotOnTheSameSubnet);
            }

            return MyResult.OK();
        }

        // 改變IP Mode時的預防措施
        public MyResult IsAddressConflict(int newIdx, uint param_n)
        {
            // Used when the IP mode itself changes: it checks the stored host values only and does
            // no mask validation.
            int IpMode = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == IP_MODE_PARAM_N).Value.ConvertHexStringToInt32();

            // 替代原本參數值
            if (param_n == IP_MODE_PARAM_N)
            {
                // newIdx replaces the mode only when the mode parameter is the one being edited;
                // switching from 0 to 1 then tests the existing host 1 and host 2 settings.
                IpMode = newIdx;
            }

            // 單IP模式時，不會衝突
            if (IpMode == SINGLE_IP_MODE)
            {
                return MyResult.OK();
            }

            uint host1Ip = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_1_IP_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host1subnet = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_1_MASK_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host2Ip = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_2_IP_PARAM_N).Value.ConvertHexStringToUInt32();
            uint host2subnet = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == HOST_2_MASK_PARAM_N).Value.ConvertHexStringToUInt32();

            if (IsTwoNetworkConflict(host1Ip, host1subnet, host2Ip, host2subnet))
            {
                return MyResult.Failure(Message.Host1And2CanNotOnTheSameSubnet);
            }

            return MyResult.OK();
        }

        public bool IsTwoNetworkConflict(uint hostIp1, uint hostMask1, uint hostIp2, uint hostMask2)
        {
            return (hostIp1 & hostMask1) == (hostIp2 & hostMask2);
        }

        public bool IsSubnetMask(uint param_n)
        {
            return param_n == HOST_1_MASK_PARAM_N || param_n == HOST_2_MASK_PARAM_N;
        }

        public MyResult IsSubnetMaskValid(uint mask, uint param_n)
        {
            if (IsSubnetMaskValid(mask))
            {
                return MyResult.OK();
            }

            // param_n only picks the host number in the message; other numbers get the generic
            // invalid-mask text.
            switch (param_n)
            {
                case HOST_1_MASK_PARAM_N:
                    return MyResult.Failure(string.Format(Message.HostNMaskIsInvalid, 1));
                case HOST_2_MASK_PARAM_N:
                    return MyResult.Failure(string.Format(Message.HostNMaskIsInvalid, 2));
                default:
                    break;
            }
            return MyResult.Failure(Message.InvalidSubnetMask);
        }

        public bool IsSubnetMaskValid(uint mask)
        {
            unchecked
            {
                // Inverting turns the leading ones of a valid mask into trailing ones. For
                // 0xFFFFFF00 this gives 0x000000FF, and 0xFF + 1 = 0x100, which ANDs to 0, so the
                // mask is valid. For 0xFF00FF00 it gives 0x00FF00FF; adding 1 gives 0x00FF0100,
                // which ANDs to 0x00FF0000, so the mask is rejected.
                mask = ~mask;
            }
            uint nextOne = mask + 1;
            return (mask & nextOne) == 0;
        }
    }
}
