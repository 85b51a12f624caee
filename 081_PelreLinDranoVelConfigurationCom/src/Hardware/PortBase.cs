/*
 * Exposes fieldbus type and port type as get-only properties; nothing here assigns them, so they
 * hold default values.
 */
using PelreLin.DranoVel.IO;

using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class PortBase
    {
        public PelreLin.DranoVel.ProjectFile.Latest.FieldbusType FieldbusType
        {
            get;
        }

        public PortType PortType
        {
            get;
        }
    }
}
