/*
 * Wires the controller to the diagram designer's events and offers three ways to pick the element
 * to select next on the canvas. RegisterDesignerEvent subscribes handlers for element moving,
 * hints, the inline combo box, the instruction wizard, zooming, the on/off buttons, the value
 * editor and the worksheet function object's canvas refresh. The search methods read the
 * designer's current selection and return a candidate element or null. SearchNextGraphic is the
 * only one that clears the selection, which it does before retrying. SearchLinkedGraphic follows
 * document order and pin links, while SearchNearestGraphic measures geometry inside a directional
 * cone. Both fall back to SearchNextGraphic when the selection is not exactly one element,
 * SearchNearestGraphic only in its ALL mode.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Dalssoft.DiagramNet;
using KdTree;
using KdTree.Math;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC;
using SolsaVel.Common.Utility;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        #region Register Event
        /// <summary>
        /// Handlers are attached with +=, so each call adds them again and a second call makes
        /// every handler run twice per event.
        /// </summary>
        private void RegisterDesignerEvent()
        {
            // All designer-related subscriptions are skipped together when either the control or
            // its designer is missing; the worksheet subscription below runs regardless.
            if (_cfcGraphicControl != null && _cfcGraphicControl.Designer != null)  //Designer's Event
            {
                _cfcGraphicControl.Designer.OnStartMovingElements += Designer_OnStartMovingElements;
                _cfcGraphicControl.Designer.OnEndMovingElements += Designer_OnEndMovingElements;
                _cfcGraphicControl.Designer.OnEndMovingNewElements += Designer_OnEndMovingNewElements;
                _cfcGraphicControl.Designer.OnStartShowingHint += Designer_OnStartShowningHint;

                _cfcGraphicControl.Designer.DComboBox.DrawItem += DComboBoxDrawItem;
                _cfcGraphicControl.Designer.DComboBox.KeyDown += DComboBoxKeyDown;
                _cfcGraphicControl.Designer.DComboBox.KeyUp += DComboBoxKeyUp;
                _cfcGraphicControl.Designer.DComboBox.VisibleChanged += DComboBoxOnLostVisibleChange;
                _cfcGraphicControl.Designer.DComboBox.EndEditEvt += DComboBoxEndEdit;

                _cfcGraphicControl.Designer.InstructionWizard.MouseEnter += InstructionWizard_MouseEnter;
                _cfcGraphicControl.Designer.InstructionWizard.MouseLeave += InstructionWizard_MouseLeave;
                _cfcGraphicControl.Designer.InstructionWizard.MouseDown += InstructionWizard_MouseDown;

                _cfcGraphicControl.Designer.OnZooming += OnZooming;

                _cfcGraphicControl.Designer.EditOnOff.DButton_True.Click += EditOnOffButtonTrueClick;
                _cfcGraphicControl.Designer.EditOnOff.DButton_False.Click += EditOnOffButtonFalseClick;

                _cfcGraphicControl.Designer.EditValue.DTextEditSetValue.PreviewKeyDown += EditValuePreviewKeyDown;
                _cfcGraphicControl.Designer.EditValue.DTextEditSetValue.KeyDown += EditValueOnKeyDown;
            }

            // The as cast yields null when the worksheet's function object is of another type, and
            // then no refresh handler is attached.
            CfcAppImpFuncObject appImpFuncObj = _cfcWorkSheet.AppImpFuncObj as CfcAppImpFuncObject;
            if (appImpFuncObj != null)  // All Other Event
            {
                appImpFuncObj.OnRefreshControlCanvasEvt += OnRefreshControlCanvas;
            }
        }
        #endregion

        #region Graphic Search

        /// <summary>
        /// Search next graphic on canvas.
        /// </summary>
        /// <param name="isBackwardSearch">Is backward search order.</param>
        /// <returns>Return Next graphic</returns>
        private BaseElement SearchNextGraphic(bool isBackwardSearch = true)
        {
            #region precondition
            // An empty document has nothing to navigate to.
            if (_cfcGraphicControl.Designer.Document.Elements.Count == 0)
            {
                return null;
            }

            // With a multi-element selection no distance search is done; the first selected
            // element is returned as is.
            if (_cfcGraphicControl.Designer.Document.SelectedElements.Count > 1)
            {
                return _cfcGraphicControl.Designer.Document.SelectedElements.First();
            }
            #endregion

            // Base point for measuring. It stays at the canvas origin (0,0) when nothing is
            // selected, so the search then starts from the top-left.
            var base_x = 0;
            var base_y = 0;

            // Prefers the designer's single SelectedElement and falls back to the first entry of
            // the document's selection list.
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement ?? _cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault();

            if (selectedElement != null)
            {
                var drc = selectedElement.GetSelectRectangle();
                base_x = drc.X;
                base_y = drc.Y;
            }

            // Orders positions row first: each grid step of vertical difference weighs 100 and
            // each grid step of horizontal difference weighs 1, with integer division, so GridSize
            // must be nonzero. Example with GridSize 10, from (40,20) to (70,40): 20*100/10 +
            // 30/10 = 200 + 3 = 203. An element one grid row higher gives a negative value.
            int getDistance(int from_x, int from_y, int to_x, int to_y)
            {
                var raise_x = to_x - from_x;
                var raise_y = to_y - from_y;
                return raise_y * 100 / _gParam.GridSize + raise_x / _gParam.GridSize;
            }

            // The forward slot holds the nearest candidate on the searched side. The backward slot
            // holds the farthest candidate on the other side and is used to wrap around when
            // nothing lies ahead.
            BaseElement foundedForwardElement = null;
            BaseElement foundedBackwardElement = null;

            // distanceF starts at int.MaxValue so the first candidate on the searched side wins,
            // and distanceB starts at 0 so any nonzero candidate on the other side beats it.
            var distanceF = int.MaxValue;
            var distanceB = 0;

            // Becomes true once the loop passes the selected element, so elements listed after it
            // at the same position can be reached.
            var foundedSelectedElement = false;
            // Only function blocks, variables and comments take part; pins and connectors are
            // never returned from this search.
            var elements = _cfcGraphicControl.Designer.Document.GetAllElements(x => x is CAVFBGraphic || x is CAVVariableGraphic || x is CAVCommentGraphic);
            foreach (var element in elements)
            {
                if (!element.CanSelect)
                {
                    continue;
                }

                // The selected element itself is never a candidate.
                if (element == selectedElement)
                {
                    foundedSelectedElement = true;
                    continue;
                }


                var rc = element.GetSelectRectangle();
                var distance = getDistance(base_x, base_y, rc.X, rc.Y);
                // A zero distance means the same spot after integer rounding. Only such an element
                // listed after the selected one is taken, and the loop stops there. Zero-distance
                // elements listed before it are never chosen, because neither sign test below
                // accepts zero.
                if (distance == 0 & foundedSelectedElement)
                {
                    /* When the number of selected element is greater than one, distance could be zero because base_x and base_y are renewed but does 
                       not change. So, I put this condition to spot next selected element after last selected element.
                     */

                    foundedForwardElement = element;
                    break;
                }

                // Keeps the smallest absolute distance on one side: positive distances (later in
                // row-first order) when isBackwardSearch is true, negative ones when it is false.
                // Example: with candidates at 203, 5 and -300 and isBackwardSearch true, 5 wins.
                if (Math.Abs(distance) < Math.Abs(distanceF))
                {
                    if (distance > 0 & isBackwardSearch || distance < 0 && !isBackwardSearch)
                    {
                        foundedForwardElement = element;
                        distanceF = distance;
                    }
                }



                // Keeps the largest absolute distance on the opposite side, which is the farthest
                // element behind the base point. In the example above, -300 is stored here, so
                // when nothing lies ahead the search wraps to the far end.
                if (Math.Abs(distance) > Math.Abs(distanceB))
                {
                    if (distance > 0 && !isBackwardSearch || distance < 0 & isBackwardSearch)
                    {
                        foundedBackwardElement = element;
                        distanceB = distance;
                    }
                }
            }

            // A candidate ahead takes priority over the wrap-around candidate.
            if (foundedForwardElement != null)
            {
                return foundedForwardElement;
            }
            else if (foundedBackwardElement != null)
            {
                return foundedBackwardElement;
            }
            else
            {
                // With no selection and no candidate on either side, there is nothing else to try.
                if (selectedElement == null)
                {
                    return null;
                }

                // Clearing the selection makes the retry start from the origin (0,0) with the same
                // direction flag. The retry's own branch above returns null if it then finds no
                // selection.
                ClearSelection();
                return SearchNextGraphic(isBackwardSearch);
            }
        }

        /// <summary>
        /// Returns the element linked to the single selected one in the given direction. Up and
        /// down step through siblings in document or pin order. Left and right move between a
        /// graphic, its pin connectors and the connector at the other end of a link. The result is
        /// null when no such element exists.
        /// </summary>
        private BaseElement SearchLinkedGraphic(Direction direction)
        {
            #region helper method
            // Maps a connector back to the pin that owns it; any other element, including null,
            // gives null.
            CAVPinGraphic GetCAVPinGraphic(BaseElement element)
            {
                if (element is ConnectorElement connectorElement)
                {
                    if (connectorElement.ParentElement is CAVPinGraphic pinGraphic)
                    {
                        return pinGraphic;
                    }
                }

                return null;
            }

            #region Pin <-> Connector

            // The as and ?. make a null or non-node pin give null instead of throwing. Only the
            // first connector of the pin is used.
            ConnectorElement GetConnector(CAVPinGraphic pinGraphic)
            {
                return (pinGraphic as NodeElement)?.Connectors.FirstOrDefault();
            }

            // Only the first link is examined, because the loop returns on its first pass. It
            // returns whichever end of that link is not this connector (Connector2 when Connector1
            // is this one), and null when there are no links.
            ConnectorElement GetPeerConnector(ConnectorElement connectorElement)
            {
                foreach (var link in connectorElement.Links)
                {
                    var linkElement = (BaseLinkElement)link;
                    if (linkElement.Connector1 != connectorElement)
                    {
                        return linkElement.Connector1;
                    }
                    else
                    {
                        return linkElement.Connector2;
                    }
                }

                return null;
            }

            #endregion Pin <-Connector-> Connector <-Link-> Pin

            #region CAVFBGraphic, CAVPinGraphic Searcher
            // Document order defines previous: takes FB graphics up to, but not including, the
            // given one and keeps the last. For the first block this gives null.
            CAVFBGraphic GetPreviousCAVFBGraphic(CAVFBGraphic fbGraphic)
            {
                return _cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>().TakeWhile(kz => kz != fbGraphic).LastOrDefault();
            }

            // Skips up to the given block, then one more, so the result is the block right after
            // it, or null for the last block.
            CAVFBGraphic GetNextCAVFBGraphic(CAVFBGraphic fbGraphic)
            {
                return _cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>().SkipWhile(la => la != fbGraphic).Skip(1).FirstOrDefault();
            }

            // Goes from the variable's first pin across its link to the pin it is wired to, then
            // walks earlier pins on that pin's owner until one is wired to a pin belonging to a
            // variable. Example: a variable wired to the third pin of a block returns the variable
            // wired to the second pin, or to the first if the second leads to none.
            CAVVariableGraphic GetPreviousCAVVariableGraphic(CAVVariableGraphic variableGraphic)
            {
                var pinGraphic = GetCAVPinGraphic(GetPeerConnector(GetConnector(variableGraphic.SubElements.OfType<CAVPinGraphic>().FirstOrDefault())));
                if (pinGraphic == null)
                {
                    return null;
                }

                while ((pinGraphic = GetPreviousCAVPinGraphic(pinGraphic)) != null)
                {
                    var connectedPinGraphic = GetCAVPinGraphic(GetPeerConnector(GetConnector(pinGraphic)));
                    if (connectedPinGraphic != null)
                    {
                        if (connectedPinGraphic.Parent is CAVVariableGraphic variable)
                        {
                            return variable;
                        }
                    }
                }

                return null;
            }

            // Mirrors the previous lookup, walking to later pins on the same owner instead of
            // earlier ones.
            CAVVariableGraphic GetNextCAVVariableGraphic(CAVVariableGraphic variableGraphic)
            {
                var pinGraphic = GetCAVPinGraphic(GetPeerConnector(GetConnector(variableGraphic.SubElements.OfType<CAVPinGraphic>().FirstOrDefault())));
                if (pinGraphic == null)
                {
                    return null;
                }

                while ((pinGraphic = GetNextCAVPinGraphic(pinGraphic)) != null)
                {
                    var connectedPinGraphic = GetCAVPinGraphic(GetPeerConnector(GetConnector(pinGraphic)));
                    if (connectedPinGraphic != null)
                    {
                        if (connectedPinGraphic.Parent is CAVVariableGraphic variable)
                        {
                            return variable;
                        }
                    }
                }

                return null;
            }

            // The pin before the given one among the parent's pin sub-elements, in the parent's
            // order; null for the first pin.
            CAVPinGraphic GetPreviousCAVPinGraphic(CAVPinGraphic pinGraphic)
            {
                return pinGraphic.Parent.SubElements.OfType<CAVPinGraphic>().TakeWhile(lh => lh != pinGraphic).LastOrDefault();
            }

            // The pin after the given one in the parent's pin order; null for the last pin.
            CAVPinGraphic GetNextCAVPinGraphic(CAVPinGraphic pinGraphic)
            {
                return pinGraphic.Parent.SubElements.OfType<CAVPinGraphic>().SkipWhile(li => li != pinGraphic).Skip(1).FirstOrDefault();
            }
            #endregion
            #endregion

            #region If more than one element are selected, search next element
            // Zero or several selected elements fall back to the position-based search in its
            // default direction.
            if (_cfcGraphicControl.Designer.Document.SelectedElements.Count != 1)
            {
                return SearchNextGraphic();
            }
            #endregion

            // The count is exactly one here, so First() always finds an element.
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement ?? _cfcGraphicControl.Designer.Document.SelectedElements.First();

            switch (direction)
            {
                // Up gives the previous block for a block and the previous wired variable for a
                // variable. For a pin's connector it gives the connector of the preceding pin on
                // the same graphic. Any other selection reaches the break and yields null.
                case Direction.UP:
                    if (selectedElement is CAVFBGraphic fbGraphic)
                    {
                        return GetPreviousCAVFBGraphic(fbGraphic);
                    }
                    else if (selectedElement is CAVVariableGraphic variableGraphic)
                    {
                        return GetPreviousCAVVariableGraphic(variableGraphic);
                    }
                    else
                    {
                        var pinGraphic = GetCAVPinGraphic(selectedElement);
                        if (pinGraphic != null)
                        {
                            var foundedPinGraphic = GetPreviousCAVPinGraphic(pinGraphic);
                            if (foundedPinGraphic != null)
                            {
                                return GetConnector(foundedPinGraphic);
                            }
                        }
                    }

                    break;
                // Down mirrors Up with the following block, variable or pin.
                case Direction.DOWN:
                    if (selectedElement is CAVFBGraphic fbGraphic2)
                    {
                        return GetNextCAVFBGraphic(fbGraphic2);
                    }
                    else if (selectedElement is CAVVariableGraphic variableGraphic2)
                    {
                        return GetNextCAVVariableGraphic(variableGraphic2);
                    }
                    else
                    {
                        var pinGraphic = GetCAVPinGraphic(selectedElement);
                        if (pinGraphic != null)
                        {
                            var foundedPinGraphic = GetNextCAVPinGraphic(pinGraphic);
                            if (foundedPinGraphic != null)
                            {
                                return GetConnector(foundedPinGraphic);
                            }
                        }
                    }

                    break;
                // Left goes from a graphic to its first input pin's connector, and from an input
                // connector across the link to the connector it is wired to. From an output
                // connector it goes back to the graphic owning the pin. A graphic without input
                // pins gives null through GetConnector.
                case Direction.LEFT:
                    if (selectedElement is CAVGraphicBase cavGraphicBase)
                    {
                        return GetConnector(cavGraphicBase.SubElements.OfType<CAVInPinGraphic>().FirstOrDefault());
                    }
                    else if (selectedElement is ConnectorElement connectorElement1)
                    {
                        if (connectorElement1.ParentElement is CAVInPinGraphic)
                        {
                            return GetPeerConnector(connectorElement1);
                        }
                        else if (connectorElement1.ParentElement is CAVOutPinGraphic outPinGraphic)
                        {
                            return outPinGraphic.Parent;
                        }
                    }
                    break;
                // Right mirrors Left: a graphic goes to its first output connector, an input
                // connector back to its graphic, and an output connector across its link.
                case Direction.RIGHT:
                    if (selectedElement is CAVGraphicBase cavGraphicBase2)
                    {
                        return GetConnector(cavGraphicBase2.SubElements.OfType<CAVOutPinGraphic>().FirstOrDefault());
                    }
                    else if (selectedElement is ConnectorElement connectorElement2)
                    {
                        if (connectorElement2.ParentElement is CAVInPinGraphic inPinGraphic)
                        {
                            return inPinGraphic.Parent;
                        }
                        else if (connectorElement2.ParentElement is CAVOutPinGraphic)
                        {
                            return GetPeerConnector(connectorElement2);
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns the element whose center lies closest in the given direction from the single
        /// selected element. ALL mode considers graphics, comments and pin connectors. The
        /// AVAILABLE modes consider only input or output pin connectors taken from
        /// GetAvailableCAVPinGraphicList.
        /// </summary>
        private BaseElement SearchNearestGraphic(Direction direction, SearchGraphics searchGraphics = SearchGraphics.ALL)
        {
            #region helper method

            // Same mapping as in SearchLinkedGraphic: a connector owned by a pin yields that pin,
            // anything else null.
            CAVPinGraphic GetCAVPinGraphic(BaseElement ky)
            {
                if (ky is ConnectorElement connectorElement)
                {
                    if (connectorElement.ParentElement is CAVPinGraphic pinGraphic)
                    {
                        return pinGraphic;
                    }
                }

                return null;
            }

            ConnectorElement GetConnector(CAVPinGraphic pinGraphic)
            {
                return (pinGraphic as NodeElement)?.Connectors.FirstOrDefault();
            }

            // Uses integer halves, so odd sizes round down: a 5 by 3 rectangle at (10,10) has
            // center (12,11).
            Point GetCenterPoint(Rectangle rectangle) => new Point(rectangle.X + (rectangle.Width / 2), rectangle.Y + (rectangle.Height / 2));

            // Validate Direction
            bool Validate(Rectangle fromRectangle, Rectangle toRectangle)
            {
                // Accepts a target only inside a 90-degree cone around the direction, measured
                // between centers. Points on a diagonal count for both neighbouring directions,
                // and a target with the same center is rejected for every direction. Example: from
                // (100,100) to (130,60), x=30 and y=-40, so it is valid for UP (y<0, 30<=40) but
                // not for RIGHT.
                var fromPoint = GetCenterPoint(fromRectangle);
                var toPoint = GetCenterPoint(toRectangle);

                var x = toPoint.X - fromPoint.X;
                var y = toPoint.Y - fromPoint.Y;

                switch (direction)
                {
                    case Direction.UP:
                        return y < 0 && Math.Abs(x) <= Math.Abs(y);
                    case Direction.DOWN:
                        return y > 0 && Math.Abs(x) <= Math.Abs(y);
                    case Direction.LEFT:
                        return x < 0 && Math.Abs(x) >= Math.Abs(y);
                    case Direction.RIGHT:
                        return x > 0 && Math.Abs(x) >= Math.Abs(y);
                }

                // Any other direction value never matches.
                return false;
            }

            // Squared distance between centers, except that half the target's extent along the
            // direction of travel is subtracted, so a tall or wide target counts as nearer.
            // Example for UP with x=30, y=-40 and a target 20 high: 30² + (40-10)² = 900 + 900 =
            // 1800.
            ulong GetDistance(Rectangle fromRectangle, Rectangle toRectangle)
            {
                var fromPoint = GetCenterPoint(fromRectangle);
                var toPoint = GetCenterPoint(toRectangle);

                var x = toPoint.X - fromPoint.X;
                var y = toPoint.Y - fromPoint.Y;

                switch (direction)
                {
                    case Direction.UP:
                    case Direction.DOWN:
                        return ((ulong)Math.Pow(x, 2)) + ((ulong)Math.Pow(Math.Abs(y) - (toRectangle.Height / 2), 2));
                    default:
                        return ((ulong)Math.Pow(Math.Abs(x) - (toRectangle.Width / 2), 2)) + ((ulong)Math.Pow(y, 2));
                }
            }
            #endregion

            #region If more than one element are selected, search next element
            // Without exactly one selection, only ALL mode falls back to the position-based
            // search; the pin modes give null.
            if (_cfcGraphicControl.Designer.Document.SelectedElements.Count != 1)
            {
                if (searchGraphics == SearchGraphics.ALL)
                {
                    return SearchNextGraphic();
                }

                return null;
            }
            #endregion
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement ?? _cfcGraphicControl.Designer.Document.SelectedElements.First();

            BaseElement foundedElement = null;
            // Starts at the largest value so the first valid candidate wins. Ties keep the earlier
            // candidate because the comparison is strict.
            var previousDistance = ulong.MaxValue;

            if (searchGraphics == SearchGraphics.ALL)
            {
                // Pins are swapped for their connectors, so a pin result is always its
                // ConnectorElement, and pins without a connector are skipped. The selected element
                // is never returned, since its own center fails Validate.
                foreach (var element in _cfcGraphicControl.Designer.Document.GetAllElements(x => x is CAVGraphicBase || x is CAVCommentGraphic || x is CAVPinGraphic))
                {
                    BaseElement toElement = element;

                    if (toElement is CAVPinGraphic pinGraphic)
                    {
                        var connector = GetConnector(pinGraphic);
                        if (connector == null)
                        {
                            continue;
                        }

                        toElement = connector;
                    }

                    if (Validate(selectedElement.GetUnsignedRectangle(), toElement.GetUnsignedRectangle()))
                    {
                        var gradient = GetDistance(selectedElement.GetUnsignedRectangle(), toElement.GetUnsignedRectangle());
                        if (gradient < previousDistance)
                        {
                            foundedElement = toElement;
                            previousDistance = gradient;
                        }
                    }
                }
            }
            else if(searchGraphics == SearchGraphics.AVAILABLE_IN_PIN)
            {
                // Null when the selection is not a pin's connector, which leaves foundedElement
                // null.
                var selectedPinGraphic = GetCAVPinGraphic(selectedElement);
                CAVPinGraphic finalSelectedPinGraphic = null;

                // For an input pin, the search starts from the first pin IsPinHasConnection
                // reports for it, and nothing is searched if it reports null. An output pin is
                // used directly.
                if (selectedPinGraphic is CAVInPinGraphic)
                {
                    var connectedPinGraphics = IsPinHasConnection(selectedPinGraphic);
                    if (connectedPinGraphics != null)
                    {
                        finalSelectedPinGraphic = connectedPinGraphics.First();
                    }
                }
                else if (selectedPinGraphic is CAVOutPinGraphic)
                {
                    finalSelectedPinGraphic = selectedPinGraphic;
                }

                if (selectedPinGraphic != null)
                {
                    if (finalSelectedPinGraphic != null)
                    {
                        // Only input pins with a connector are candidates. They are ranked with
                        // the same cone and distance as ALL mode, still measured from the selected
                        // element rather than from finalSelectedPinGraphic.
                        foreach (var element in GetAvailableCAVPinGraphicList(finalSelectedPinGraphic))
                        {
                            if (element is CAVInPinGraphic inPinGraphic)
                            {
                                var connector = GetConnector(inPinGraphic);
                                if (connector != null)
                                {
                                    if (Validate(selectedElement.GetUnsignedRectangle(), connector.GetUnsignedRectangle()))
                                    {
                                        var gradient = GetDistance(selectedElement.GetUnsignedRectangle(), connector.GetUnsignedRectangle());
                                        if (gradient < previousDistance)
                                        {
                                            foundedElement = connector;
                                            previousDistance = gradient;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if(searchGraphics == SearchGraphics.AVAILABLE_OUT_PIN)
            {
                // Output-pin mode starts from the selected pin itself, whatever its kind, and
                // keeps only output pins with a connector from the available list.
                var selectedPinGraphic = GetCAVPinGraphic(selectedElement);
                if (selectedPinGraphic != null)
                {
                    foreach (var element in GetAvailableCAVPinGraphicList(selectedPinGraphic))
                    {
                        if (element is CAVOutPinGraphic outPinGraphic)
                        {
                            var connector = GetConnector(outPinGraphic);
                            if (connector != null)
                            {
                                if (Validate(selectedElement.GetUnsignedRectangle(), connector.GetUnsignedRectangle()))
                                {
                                    var gradient = GetDistance(selectedElement.GetUnsignedRectangle(), connector.GetUnsignedRectangle());
                                    if (gradient < previousDistance)
                                    {
                                        foundedElement = connector;
                                        previousDistance = gradient;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // Null when no candidate passed the direction test.
            return foundedElement;
        }
        #endregion
    }
}
