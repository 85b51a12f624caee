/*
 * Parses the optional user-defined part of a description into a model. The constructor reads
 * Corner, then its DeviceSet, then each FixedDevice and its ParameterSet entries, building
 * FixedDeviceModel and ParameterSetModel objects as it goes. Each level is optional and a missing
 * one simply ends the walk at that point.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    public class UserDefineModel : IDataModel
    {
        public UserDefineModel(XElement elemUserDefine)
        {
            // The raw element is kept even when it is null, so subclasses and callers can read
            // parts not parsed here.
            UserDefineXElement = elemUserDefine;

            // With no element, Corner stays null.
            if (elemUserDefine != null)
            {
                var elemCorner = elemUserDefine.Element("Corner");
                if (elemCorner != null)
                {
                    // Corner is created as soon as a Corner element exists, so a Corner without
                    // DeviceSet yields a non-null Corner with no fixed devices.
                    Corner = new CornerModel();

                    var elemFixedDevice = elemCorner.Element("DeviceSet");
                    if (elemFixedDevice != null)
                    {
                        foreach (XElement elemDevice in elemFixedDevice.Elements("FixedDevice"))
                        {
                            var fixedDevice = new FixedDeviceModel()
                            {
                                Id = TypeHelper.ConvertToInt(elemDevice.Attribute("Id")?.Value, isAllowNull: true),
                                DefaultName = elemDevice.Attribute("DefaultName")?.Value,
                                Type = elemDevice.Attribute("Type")?.Value,
                                ParentId = TypeHelper.ConvertToInt(elemDevice.Attribute("ParentId")?.Value, isAllowNull: true)
                            };

                            // Added before its parameters are read; the ParameterSets list is then
                            // filled in place.
                            Corner.FixedDevices.Add(fixedDevice);

                            //ParameterSet
                            var elemParamSet = elemDevice.Element("ParameterSet");
                            if (elemParamSet != null)
                            {
                                // Only Parameter children are read; each becomes one id and
                                // mapping id pair in document order.
                                foreach (XElement elemParam in elemParamSet.Elements("Parameter"))
                                {
                                    var parameterSet = new ParameterSetModel()
                                    {
                                        Id = TypeHelper.ConvertToInt(elemParam.Attribute("Id")?.Value),
                                        MappingId = TypeHelper.ConvertToInt(elemParam.Attribute("MappingId")?.Value)
                                    };

                                    fixedDevice.ParameterSets.Add(parameterSet);
                                }
                            }
                        }
                    }
                }
            }
        }

        public CornerModel Corner { get; }

        public XElement UserDefineXElement { get; }
    }
}
