/*
 * Base for the hooks the parser calls for each shifted object; every hook is an empty virtual, so
 * a subclass overrides only the objects it cares about and the rest do nothing.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;

namespace PelreLin.DranoVel.Programming.Project.Translation.LD
{
    public abstract class LDBaseAction
    {
        public virtual void ContactAction(Contact contact, LdSematicParser parser)
        {
        }

        public virtual void CoilAction(Coil coil, LdSematicParser parser)
        {
        }

        public virtual void MacroAction(Macro macro, LdSematicParser parser)
        {
        }

        public virtual void BlockAction(Block block, LdSematicParser parser)
        {
        }

        /// <summary>
        /// The parser finds hooks by the name "{TypeName}Action", so this name must keep matching
        /// the OutVariablesMarco class name exactly, spelling included.
        /// </summary>
        public virtual void OutVariablesMarcoAction(OutVariablesMarco outVariables, LdSematicParser parser)
        {
        }

        public virtual void LeftPowerRailAction(LeftPowerRail leftPowerRail, LdSematicParser parser)
        {
        }

        public virtual void RightPowerRailAction(RightPowerRail rightPowerRail, LdSematicParser parser)
        {
        }
    }
}
