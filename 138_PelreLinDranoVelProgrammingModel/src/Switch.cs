/*
 * Models a switch part with a contact type and a variable string; a new switch starts bound to the
 * unknown placeholder string, and the parameterless constructor also makes it an open contact.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class Switch : Part
    {
        private CONTACT_TYPE switchType;
        public string varstr;
        private string UndefinedVarstr = GraphicProgCommon.UNKNOWN_STR;

        public Switch()
        {
            partType = PART_TYPE.PT_SWITCH;
            switchType = CONTACT_TYPE.ST_OPEN;
            varstr = UndefinedVarstr;
        }
        public Switch(CONTACT_TYPE switch_type)
        {
            partType = PART_TYPE.PT_SWITCH;
            switchType = switch_type;
            varstr = UndefinedVarstr;
        }
        /// <summary>
        /// Returns a new Switch carrying the same part type, contact type and variable string.
        /// </summary>
        public Switch CopySwitch()
        {
            Switch tempSwitch = new Switch();
            tempSwitch.partType = this.partType;
            tempSwitch.switchType = this.switchType;
            tempSwitch.varstr = this.varstr;
            return tempSwitch;
        }
        /// <summary>
        /// Legal types are those whose enum values lie from ST_OPEN through ST_RISE_EDGE inclusive,
        /// so the result depends on the declaration order of CONTACT_TYPE.
        /// </summary>
        public static bool IsLegalSwitchType(CONTACT_TYPE type)
        {
            if (type >= CONTACT_TYPE.ST_OPEN && type <= CONTACT_TYPE.ST_RISE_EDGE)
                return true;
            return false;
        }
    }
}
