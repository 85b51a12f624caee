/*
 * Draws a variable box and finds neighboring boxes along the connection of its first pin.
 * DrawReally colors the centered name by a fixed precedence: unknown text, the variable color
 * setting, then whether the pin has a type. GetPreviousGraphic and GetNextGraphic step from the
 * first subgraphic to the pin connected to it. They then walk the chain through the pins' own
 * previous or next links until a connected pin yields a box.
 */
using System.Drawing;
using System.Linq;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public abstract class CAVVariableGraphic : CAVBoxGraphic
    {
        protected CAVVariableGraphic()
        {
        }

        public override void DrawReally(ref Graphics graphics)
        {
            DrawReally_Base(ref graphics);
            var str = title;
            var stringFormat1 = new StringFormat();
            stringFormat1.LineAlignment = StringAlignment.Near;
            stringFormat1.Alignment = StringAlignment.Center;
            var penColor = titleColor;
            BaseType typeGraphic = null;
            // First() needs at least one subgraphic and throws on an empty list; typeGraphic stays
            // null when the first subgraphic is not a CAVPinGraphic or its Type is null.
            if (this.m_pSubgraphics.First() is CAVPinGraphic)
            {
                typeGraphic = (this.m_pSubgraphics.First() as CAVPinGraphic).Type;
            }

            // The checks run in order and the first match wins: "..." is blue even for a global or
            // local variable, and the unresolved red appears only when no global or local color
            // applies. If nothing matches, titleColor is kept.
            if (title == CAVParameters.UNKNOWN_STRING)
            {
                penColor = Color.FromArgb(255, 0, 0, 255);
            }
            else if (m_VarColorCtrl == ColorType.VAR_GLOVAR_COLOR_TYPE)
            {
                penColor = canvas.GetGlobolVarColor();
            }
            else if (m_VarColorCtrl == ColorType.VAR_LOCVAR_COLOR_TYPE)
            {
                penColor = canvas.GetLocalVarColor();
            }
            else if (typeGraphic == null)
            {
                penColor = CAVParameters.UNRESOLVED_COLOR;
            }
            else if (m_VarColorCtrl == ColorType.VAR_DEFAULT_COLOR_TYPE)
            {
                penColor = canvas.GetDefaultVarColor();
            }

            graphics.DrawString(str, font, new SolidBrush(penColor), new RectangleF(0, 0, width, height), stringFormat1);
        }

        public override CAVGraphic GetPreviousGraphic()
        {
            // An out pin steps to its first connected in pin and an in pin to its connected out
            // pin; any other first subgraphic, or a missing connection, leaves containner null and
            // the method returns null.
            if (GetSubGraphics().Count > 0)
            {
                CAVGraphic containner = null;
                if (this.GetSubGraphics().First() is CAVOutPinGraphic)
                {
                    var pinGraphic = this.GetSubGraphics().First() as CAVOutPinGraphic;
                    if (pinGraphic.GetInPinGraphics.Count > 0)
                    {
                        containner = pinGraphic.GetInPinGraphics.First();
                    }
                }
                else if (this.GetSubGraphics().First() is CAVInPinGraphic)
                {
                    containner = ((CAVInPinGraphic) this.GetSubGraphics().First()).GetOutPinGraphic();
                }

                if (containner != null)
                {
                    // The walk follows GetPreviousGraphic from that pin and returns only a box
                    // that is a CAVVariableGraphic; pins whose partner belongs to another kind of
                    // box are passed over.
                    while ((containner = containner.GetPreviousGraphic()) != null)
                    {
                        if (containner is CAVInPinGraphic)
                        {
                            var pinGraphic = containner as CAVInPinGraphic;
                            if (pinGraphic.GetOutPinGraphic() != null && pinGraphic.GetOutPinGraphic().GetSuperGraphic() is CAVVariableGraphic)
                            {
                                return pinGraphic.GetOutPinGraphic().GetSuperGraphic();
                            }
                        }
                        else if (containner is CAVOutPinGraphic)
                        {
                            var pinGraphic = containner as CAVOutPinGraphic;
                            if (pinGraphic.GetInPinGraphics.Count > 0 && pinGraphic.GetInPinGraphics.First().GetSuperGraphic() is CAVVariableGraphic)
                            {
                                return pinGraphic.GetInPinGraphics.First().GetSuperGraphic();
                            }
                        }
                    }
                }
            }

            // Reached when there are no subgraphics or the walk runs out without finding a
            // variable box.
            return null;
        }

        public override CAVGraphic GetNextGraphic()
        {
            if (GetSubGraphics().Count > 0)
            {
                CAVGraphic containner = null;
                if (this.GetSubGraphics().First() is CAVOutPinGraphic)
                {
                    var pinGraphic = this.GetSubGraphics().First() as CAVOutPinGraphic;
                    if (pinGraphic.GetInPinGraphics.Count > 0)
                    {
                        containner = pinGraphic.GetInPinGraphics.First();
                    }
                }
                else if (this.GetSubGraphics().First() is CAVInPinGraphic)
                {
                    containner = ((CAVInPinGraphic) this.GetSubGraphics().First()).GetOutPinGraphic();
                }

                if (containner != null)
                {
                    // Unlike GetPreviousGraphic, the first connected partner's super graphic is
                    // returned whatever its type.
                    while ((containner = containner.GetNextGraphic()) != null)
                    {
                        if (containner is CAVInPinGraphic)
                        {
                            var pinGraphic = containner as CAVInPinGraphic;
                            if (pinGraphic.GetOutPinGraphic() != null)
                            {
                                return pinGraphic.GetOutPinGraphic().GetSuperGraphic();
                            }
                        }
                        else if (containner is CAVOutPinGraphic)
                        {
                            var pinGraphic = containner as CAVOutPinGraphic;
                            if (pinGraphic.GetInPinGraphics.Count > 0)
                            {
                                return pinGraphic.GetInPinGraphics.First().GetSuperGraphic();
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
