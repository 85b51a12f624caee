/*
 * Copies the attributes of one function card element into a Project_FunctionCardNetworkInfo. When
 * any conversion throws, it logs and returns false, and fields set before the failing attribute
 * keep their new values.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_FunctionCardNetworkInfo
    {
        #region Variables
        private readonly Project_FunctionCardNetworkInfo _projectFunctionCard;
        private readonly XElement _functionCardElement;
        #endregion Variables

        #region Constructors
        public LoadXml_FunctionCardNetworkInfo(Project_FunctionCardNetworkInfo projectFunctionCard, XElement functionCardElement)
        {
            _projectFunctionCard = projectFunctionCard;
            _functionCardElement = functionCardElement;
        }
        #endregion Constructors

        #region Methods
        public bool LoadFunctionCardNetworkInfo()
        {
            try
            {
                _projectFunctionCard.PortId = _functionCardElement.Attribute("PortId").ToInt();
                _projectFunctionCard.SlotId = _functionCardElement.Attribute("SlotId").ToInt();

                _projectFunctionCard.FunctionCardName = _functionCardElement.Attribute("FunctionCardName")?.Value;
                _projectFunctionCard.FirmwareVersion = _functionCardElement.Attribute("FirmwareVersion")?.Value;

                FieldbusType dstFiledBusType;
                // The parse ignores case, and a missing or unrecognized value falls back to
                // FieldbusType.UnKnown instead of failing.
                _projectFunctionCard.FieldbusType = Enum.TryParse(_functionCardElement.Attribute("FieldbusType")?.Value, true, out dstFiledBusType) ? dstFiledBusType : FieldbusType.UnKnown;
                // Unlike the FieldbusType parse, this one is case-sensitive and throws on a
                // missing or unknown name, which makes the whole load return false.
                _projectFunctionCard.InterfaceType = (InterfaceType)(Enum.Parse(typeof(InterfaceType), _functionCardElement.Attribute("InterfaceType")?.Value));

                _projectFunctionCard.StationInfo = _functionCardElement.Attribute("StationInfo")?.Value;
                _projectFunctionCard.IPAddress = _functionCardElement.Attribute("IPAddress")?.Value;
                _projectFunctionCard.StationSubInfo = _functionCardElement.Attribute("StationSubInfo")?.Value;
                // A missing attribute converts to false. "True" or "false" are accepted in any
                // case, and any other text throws.
                _projectFunctionCard.IsMaster = Convert.ToBoolean(_functionCardElement.Attribute("IsMaster")?.Value);

                return true;
            }
            catch (Exception e)
            {
                LogService.Error($"[ProjectManagement] LoadFunctionCardNetworkInfo failed", e);
                return false;
            }
        }
        #endregion Methods
    }
}
