/*
 * A concrete module that, when it is given a new position code, renumbers its axes to follow that
 * code consecutively.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class GeneralModule : ModuleBase
    {
        private uint? posistionCode;

        public override uint? PosistionCode 
        { 
            get => posistionCode;
            set
            {
                // Null assignments are ignored, so a set code can't be cleared through this
                // setter. An equal value also skips the axis renumbering.
                if (value.HasValue)
                {
                    if (value != posistionCode)
                    {
                        posistionCode = value;
                        if (IsSupportAxis)
                        {
                            UpdateAxisPosistionCode();
                        }
                    }
                }
            }
        }

        public GeneralModule(IDeviceDescription ddf) : base(ddf)
        {
        }

        private void UpdateAxisPosistionCode()
        {
            // Axes take the codes base+1, base+2 and so on. For example, a module at 100 with
            // three axes gives them 101, 102 and 103.
            uint index = 1;

            foreach (IHWAxis axis in AxisList)
            {
                if (posistionCode.HasValue)
                {
                    axis.PositionCode = posistionCode.Value + index;
                    index++;
                }
            }
        }
    }
}
