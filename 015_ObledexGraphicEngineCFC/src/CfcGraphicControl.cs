/*
 * Hosts a diagram designer with a toolbar and a right-click menu, and forwards toolbar clicks,
 * keys and mouse actions to a Controller that owns the worksheet logic. Either constructor builds
 * the UI, hooks the designer events, binds each bar item to a controller menu entry, and ties the
 * decimal-place and zoom editors to controller properties through data binding. During a link
 * drag, the start-connect handler fills a list and a 2-D k-d tree of allowed target pins. The
 * connecting handler then snaps to the nearest pin within three grid cells, and the end-connect
 * handler adds the connection and clears that drag state. Dispose detaches event handlers before
 * it tears down the document, the controller's events and the toolbar.
 */
using Obledex.GraphicEngine.CFC.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UiSupport;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.MultiLanguage;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Diagram.NET;
using PelreLin.Component.Common.UI;
using KdTree;
using KdTree.Math;
using SolsaVel.Programming.CFC.GraphicObject;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Obledex.GraphicEngine.Control;
using Obledex.GraphicEngine.Control.controls.CustomTextEditMenuItem;
using DevExpress.Data.Mask.Internal;
using EditorParameter = SolsaVel.Programming.CFC.EditorParameter;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    /// There are two ways to build this control: one creates a new Controller for a worksheet, and
    /// the other reattaches an existing Controller and keeps the zoom it already had.
    /// </summary>
    public class CfcGraphicControl : UserControl
    {
        /// <summary>
        /// Pins that the dragged link may end on. It is null whenever no drag was started through
        /// OnDesignerElementStartConnect, and the connecting handler reads that null as the signal
        /// to skip snapping.
        /// </summary>
        private ConcurrentBag<CAVPinGraphic> _avaliablePinList;
        /// <summary>
        /// Two-dimensional k-d tree over the same pins, keyed by each pin's Location X and Y. It is
        /// rebuilt at every drag start, so finding the nearest pin is a tree query rather than a
        /// scan of the list.
        /// </summary>
        private KdTree<float, CAVPinGraphic> _availablePinTree;
        /// <summary>
        /// Solid red line, 2 pixels wide, drawn from the start pin's connector centre to the mouse
        /// while a link is dragged.
        /// </summary>
        private LineElement _linkLineConnector;
        /// <summary>
        /// Dashed red arrow from the mouse to the chosen target pin's connector centre. It is
        /// handed to the designer only while a pin is chosen.
        /// </summary>
        private DashLineElement _auxLineConnector;
        /// <summary>
        /// Mouse point of the last successful snap, Point.Empty at rest. While no pin is chosen,
        /// the nearest-pin search reruns only once the mouse is at least one grid cell away from
        /// this point.
        /// </summary>
        private Point _tmpPoint = Point.Empty;

        /// <summary>
        /// Pin the current drag snaps to, or null. OnDesignerElementEndConnect uses it as the
        /// target when it creates the connection.
        /// </summary>
        private CAVPinGraphic _chosenPin;

        /// <summary>
        /// Every toolbar, key and mouse action in this control is forwarded to this object. In the
        /// second constructor it is assigned before InitializeComponent, so the controller is given
        /// this control before the designer and bars exist.
        /// </summary>
        public Controller Controller;

        /// <summary>
        /// Bar items built from the host's popup entries. Designer_MouseDown appends the visible
        /// ones to each new right-click menu; the field stays null when the host supplied none.
        /// </summary>
        private IEnumerable<BarItem> ExternalPopupBarItemList;
        /// <summary>
        /// Bar items built from the host's toolbar entries and linked onto bar2 by
        /// InitApplicationToolBarMenuItem.
        /// </summary>
        private IEnumerable<BarItem> ExternalToolBarBarItemList;

        /// <summary>
        /// Links the fixed bar items to controller menu entries and builds bar items for
        /// host-supplied entries. OnDisposing sets it to null.
        /// </summary>
        private MenuItemUtils MenuItemUtils = new MenuItemUtils();
        /// <summary>
        /// Creates a new Controller for the worksheet. GraphicParameters is created and given to
        /// the designer before the Controller is built, so all three share one instance. The zoom
        /// is set to 100 only at the end, after BindingControls has bound both zoom editors to
        /// ZoomPercent.
        /// </summary>
        public CfcGraphicControl(CFCWorkSheetEx cfcWorkSheet)
        {
            InitializeComponent();
            // Localizer.Active is a static setting, so assigning it here replaces the editor
            // library's string localizer for the whole process, not just for this control.
            Localizer.Active = new LocalizerEx();
            // Keeps toolbar icons at their bitmap size instead of scaling them.
            barAndDockingController1.PropertiesBar.ScaleIcons = false;

            this.GraphicParameters = new GraphicParameters();
            this.Designer.GraphicParameters = this.GraphicParameters;

            this.RegisterCfcDesignerMouseEvent();

            this.Controller = new Controller(cfcWorkSheet, this, this.GraphicParameters);

            this.bar2.OptionsBar.DrawDragBorder = false;
            // Pixels of colour (255, 0, 255) in each button image become transparent. Each
            // non-null image is cast to Bitmap and changed in place, so the change lasts for the
            // life of that image object.
            foreach (var item in this.barManager1.Items.OfType<BarButtonItem>())
            {
                if (item.ImageOptions.Image != null)
                {
                    (item.ImageOptions.Image as Bitmap).MakeTransparent(Color.FromArgb(255, 0, 255));
                }
            }

            this.Designer.InstructionWizard.InitialImage = Resources.PRG_Instruction_Wizard.ToBitmap();
            this.Designer.InstructionWizard.HoverImage =
                Resources.PRG_Instruction_Wizard_Highlight.ToBitmap();

            // Adds Cut, Copy and Paste entries to the context menus of the designer's three inline
            // editors. Each entry shows the same shortcut text as the matching toolbar button.
            CreateTextEditMenuItems(this.Designer.DComboBox);
            CreateTextEditMenuItems(this.Designer.EditValue.DTextEditSetValue);
            CreateTextEditMenuItems(this.Designer.DRichText);
            // The designer gets callbacks rather than fixed objects, so the selection brush and
            // pen are read from the controller's parameters each time the designer asks for them.
            this.Designer.SetSelectionAreaExternalPaintSource(GetSelectionAreaRectBrush, GetSelectionAreaRectPen);
            
            // Must run after the Controller exists, because every binding reads
            // Controller.MenuItemController or Controller properties.
            this.BindingControls();

            this.Controller.ZoomPercent = 100.0d;
        }
        /// <summary>
        /// Reattaches an existing Controller to a fresh control. The zoom is saved first and
        /// written back at the end, so the controller keeps its previous zoom however the editor
        /// setup in between changes it. SetGraphicControl runs before InitializeComponent, so at
        /// that moment the designer and bar fields are still null.
        /// </summary>
        public CfcGraphicControl(Controller controller)
        {
            this.Controller = controller;
            double beforeControllerZoomPercent = controller.ZoomPercent;
            this.Controller.SetGraphicControl(this);

            InitializeComponent();
            Localizer.Active = new LocalizerEx();
            barAndDockingController1.PropertiesBar.ScaleIcons = false;
            // Takes the controller's parameter object, so the control, the designer and the
            // controller all use one instance.
            this.GraphicParameters = this.Controller.GraphicParameters as GraphicParameters;
            this.Designer.GraphicParameters = this.Controller.GraphicParameters;
            this.RegisterCfcDesignerMouseEvent();

            this.bar2.OptionsBar.DrawDragBorder = false;
            foreach (var item in this.barManager1.Items.OfType<BarButtonItem>())
            {
                if (item.ImageOptions.Image != null)
                {
                    (item.ImageOptions.Image as Bitmap).MakeTransparent(Color.FromArgb(255, 0, 255));
                }
            }

            this.Designer.InstructionWizard.InitialImage = Resources.PRG_Instruction_Wizard.ToBitmap();
            this.Designer.InstructionWizard.HoverImage =
                Resources.PRG_Instruction_Wizard_Highlight.ToBitmap();

            CreateTextEditMenuItems(this.Designer.DComboBox);
            CreateTextEditMenuItems(this.Designer.EditValue.DTextEditSetValue);
            CreateTextEditMenuItems(this.Designer.DRichText);
            this.Designer.SetSelectionAreaExternalPaintSource(GetSelectionAreaRectBrush, GetSelectionAreaRectPen);

            this.BindingControls();

            controller.ZoomPercent = beforeControllerZoomPercent;
        }

        /// <summary>
        /// Shared grid and display settings. The connect handlers read GridSize from it, and the
        /// mouse-up and display-order handlers switch its order-number flags.
        /// </summary>
        private GraphicParameters GraphicParameters { get; set; }

        /// <summary>
        /// Hooks the designer's mouse and connect events, then creates the two drag lines. The
        /// lines take GraphicParameters, so that property must be set before this method runs.
        /// </summary>
        private void RegisterCfcDesignerMouseEvent()
        {
            this.Designer.MouseMove += OnDesignerMouseMove;
            this.Designer.MouseUp += OnDesignerMouseUp;
            this.Designer.MouseDown += OnDesignerMouseDown;
            this.Designer.ElementPrepareToConnect += Designer_ElementPrepareToConnect;
            this.Designer.ElementStartToConnect += OnDesignerElementStartConnect;
            this.Designer.ElementConnected += OnDesignerElementEndConnect;
            this.Designer.ElementConnecting += Designer_ElementConnecting;
            this.InitConnectorParameters();
        }

        /// <summary>
        /// Detaches the handlers that RegisterCfcDesignerMouseEvent attached. ReleaseEvent calls it
        /// during Dispose.
        /// </summary>
        private void UnregisterCfcDesignerMouseEvent()
        {
            this.Designer.MouseMove -= OnDesignerMouseMove;
            this.Designer.MouseUp -= OnDesignerMouseUp;
            this.Designer.MouseDown -= OnDesignerMouseDown;
            this.Designer.ElementStartToConnect -= OnDesignerElementStartConnect;
            this.Designer.ElementConnected -= OnDesignerElementEndConnect;
            this.Designer.ElementConnecting -= Designer_ElementConnecting;
            this.Designer.ElementPrepareToConnect -= Designer_ElementPrepareToConnect;
        }

        private void Designer_ElementPrepareToConnect(object sender, ElementConnectEventArgs e)
        {
        }

        /// <summary>
        /// Both lines start at (0,0) and are repositioned on every connecting event. The dash line
        /// gets a 5×5 end arrow and dash spacing from SetDashDistance(5, 2).
        /// </summary>
        private void InitConnectorParameters()
        {
            _linkLineConnector = new LineElement(new Point(0, 0), new Point(0, 0), this.GraphicParameters);
            _linkLineConnector.BorderWidth = 2;
            _linkLineConnector.BorderColor = Color.Red;
            _auxLineConnector = new DashLineElement(new Point(0, 0), new Point(0, 0), this.GraphicParameters, Color.Red, 2);
            _auxLineConnector.SetEndCapArrow(new Size(5, 5));
            _auxLineConnector.SetDashDistance(5, 2);
        }

        /// <summary>
        /// Runs on each mouse move during a link drag. It first moves the red line. If a target
        /// list exists, it decides whether to search for a nearer pin, and if one is close enough
        /// it adds the dashed arrow toward it. Finally it asks the designer to redraw the dragging
        /// connectors.
        /// </summary>
        private void Designer_ElementConnecting(object sender, ElementConnectEventArgs e)
        {
            // Works with squared distances so no square root is needed; the two thresholds below
            // are squared to match.
            double SquaredDistance(Point first, Point second)
            {
                return Math.Pow(first.X - second.X, 2d) + Math.Pow(first.Y - second.Y, 2d);
            }

            // The first connector of the start element is where the line attaches. Its centre uses
            // integer halves, so a connector at (100,40) sized 7×7 gives (103,43).
            var startConnector = e.StartNodeElement.Connectors[0];
            _linkLineConnector.BeginPoint = new Point(
                startConnector.Location.X + startConnector.Size.Width / 2,
                startConnector.Location.Y + startConnector.Size.Height / 2);
            _linkLineConnector.EndPoint = e.MousePoint;

            // Without a target list, only the red line's points are updated, and this return also
            // skips the redraw request at the end.
            if (_avaliablePinList == null)
            {
                return;
            }

            // Both thresholds are squared grid distances. With GridSize 10, moveThreshold is 100
            // (one cell) and snapRange is 900 (three cells).
            int moveThreshold = this.GraphicParameters.GridSize * this.GraphicParameters.GridSize;
            double snapRange = Math.Pow(this.GraphicParameters.GridSize * 3, 2d);

            // The search reruns when a pin is already chosen, or when the mouse is at least one
            // cell from the last snap point. With GridSize 10 and _tmpPoint at (0,0): a move to
            // (6,8) gives 36+64=100 and searches, while (5,5) gives 50 and keeps the current
            // state.
            if (_chosenPin != null || SquaredDistance(e.MousePoint, _tmpPoint) >= moveThreshold)
            {
                // Asks the tree for the single nearest pin by Location. The snap test below also
                // measures to Location, while the arrow is drawn to the connector centre.
                var nearestPins = _availablePinTree.GetNearestNeighbours(new float[] { e.MousePoint.X, e.MousePoint.Y }, 1);
                // Cleared before the test, so a pin that drifts out of range stops being the
                // choice.
                _chosenPin = null;
                // Snaps only when the pin is strictly inside three cells. With GridSize 10, a pin
                // 29 pixels away (841) snaps and one 30 pixels away (900) does not. _tmpPoint
                // moves only on a snap.
                if (nearestPins.Any() && SquaredDistance(e.MousePoint, nearestPins[0].Value.Location) < snapRange)
                {
                    _tmpPoint = e.MousePoint;
                    _chosenPin = nearestPins[0].Value;
                }
            }

            // With a chosen pin, the arrow runs from the mouse to that pin's connector centre.
            // Without one, the designer gets a null dash line and draws only the red line.
            if (_chosenPin != null)
            {
                var targetConnector = _chosenPin.Connectors[0];
                _auxLineConnector.BeginPoint = e.MousePoint;
                _auxLineConnector.EndPoint = new Point(
                    targetConnector.Location.X + targetConnector.Size.Width / 2,
                    targetConnector.Location.Y + targetConnector.Size.Height / 2);
                this.Designer.SetDraggingConnectors(_linkLineConnector, _auxLineConnector);
            }
            else
            {
                this.Designer.SetDraggingConnectors(_linkLineConnector, (DashLineElement)null);
            }

            this.Designer.RequireRedraw(Designer.RedrawObject.DraggingConnector, true);
        }

        /// <summary>
        /// Ends a drag. It first clears the target list, the highlighted pins and both drag lines.
        /// If a pin was snapped and the drag had a start element, it asks the controller for the
        /// connection. It then redraws everything and resets the snap point.
        /// </summary>
        private void OnDesignerElementEndConnect(object sender, ElementConnectEventArgs e)
        {
            _avaliablePinList = null;
            this.Designer.SetAvailablePinElements((IList<BaseElement>)null);
            this.Designer.SetDraggingConnectors((LineElement)null, (DashLineElement)null);
            if (_chosenPin != null && e.StartNodeElement != null)
            {
                // The chosen target is passed first and the start element second. A start element
                // that is not a CAVPinGraphic arrives as null.
                this.Controller.AddConnection(_chosenPin, e.StartNodeElement as CAVPinGraphic);
                _chosenPin = null;
            }
            this.Designer.RequireRedraw(Designer.RedrawObject.All, true);
            // Resetting to Point.Empty means the next drag measures its first movement from (0,0).
            _tmpPoint = Point.Empty;
        }

        /// <summary>
        /// Starts a drag from the selected connector. From an unlinked input pin, or from any other
        /// kind of pin, it lists the valid targets. From an input pin that already has a link, it
        /// removes the link and restarts the drag from the pin at the other end, so dragging off a
        /// linked input pin moves that link.
        /// </summary>
        private void OnDesignerElementStartConnect(object sender, ElementConnectEventArgs e)
        {
            // Rebuilds the target list and the tree from the controller's answer for this pin. It
            // then hands the pins' first connectors to the designer for highlighting and redraws
            // that layer.
            void ShowAvailablePort(CAVPinGraphic pinGraphic)
            {
                _avaliablePinList = this.Controller.GetAvailableCAVPinGraphicList(pinGraphic);
                _availablePinTree = new KdTree<float, CAVPinGraphic>(2, new FloatMath());
                List<BaseElement> availableConnectors = new List<BaseElement>();
                foreach (CAVPinGraphic pin in _avaliablePinList)
                {
                    availableConnectors.Add(pin.Connectors[0]);
                    _availablePinTree.Add(new float[] { pin.Location.X, pin.Location.Y }, pin);
                }
                this.Designer.SetAvailablePinElements(availableConnectors);
                this.Designer.RequireRedraw(Designer.RedrawObject.AvailablePin, true);
            }

            // Nothing happens unless the designer's selection is a connector; the connector's
            // ParentElement is the pin.
            ConnectorElement selectedConnector = this.Designer.SelectedElement as ConnectorElement;
            if (selectedConnector == null)
            {
                return;
            }

            if (selectedConnector.ParentElement is CAVInPinGraphic inPin)
            {
                // Gets the pins linked to this input pin, or null when it has none.
                IList<CAVPinGraphic> connectedPins = this.Controller.IsPinHasConnection(inPin);
                if (connectedPins == null)
                {
                    ShowAvailablePort(selectedConnector.ParentElement as CAVPinGraphic);
                    return;
                }

                // The old link is removed before the drag restarts. The new start is the first
                // linked pin, and ReSetConnStart moves the designer's drag origin to that pin's
                // connector.
                this.Controller.RemoveConnection(selectedConnector.ParentElement as CAVPinGraphic);
                ShowAvailablePort(connectedPins.First());
                this.Designer.ReSetConnStart(connectedPins.First().Connectors[0]);
                return;
            }

            // Output pins and any other parents take this path, with no check for existing links.
            ShowAvailablePort(selectedConnector.ParentElement as CAVPinGraphic);
        }

        private void OnDesignerMouseDown(object sender, MouseEventArgs e)
        {
        }

        private void OnDesignerMouseUp(object sender, MouseEventArgs e)
        {
        }

        private void OnDesignerMouseMove(object sender, MouseEventArgs e)
        {
        }

        public void SetToolBarVisible(bool visible)
        {
            this.bar2.Visible = visible;
        }
        /// <summary>
        /// Visibility is set on the controller's menu entry, which BindingControls tied to the
        /// toolbar button.
        /// </summary>
        public void SetUndoButtonVisible(bool visible)
        {
            this.Controller.MenuItemController.Btn_Undo.SetVisible(visible);
        }
        public void SetRedoButtonVisible(bool visible)
        {
            this.Controller.MenuItemController.Btn_Redo.SetVisible(visible);
        }
        /// <summary>
        /// Hiding the entry also removes the bar item's shortcut, so the key can no longer add the
        /// block. Passing true leaves the shortcut as it is.
        /// </summary>
        public void SetOutButtonVisible(bool visible)
        {
            Controller.MenuItemController.Btn_AddApiOut.SetVisible(visible);
            if (visible == false)
            {
                barButtonItemOut.ItemShortcut = null;
            }
        }
        /// <summary>
        /// Works the same way as SetOutButtonVisible, for the AND entry and its bar item.
        /// </summary>
        public void SetANDButtonVisible(bool visible)
        {
            Controller.MenuItemController.Btn_AddApiAnd.SetVisible(visible);
            if (visible == false)
            {
                barButtonItemAnd.ItemShortcut = null;
            }
        }
        /// <summary>
        /// Works the same way as SetOutButtonVisible, for the OR entry and its bar item.
        /// </summary>
        public void SetORButtonVisible(bool visible)
        {
            Controller.MenuItemController.Btn_AddApiOr.SetVisible(visible);
            if (visible == false)
            {
                barButtonItemOr.ItemShortcut = null;
            }
        }

        /// <summary>
        /// Refills the block combo from the controller's list, inside BeginUpdate/EndUpdate so the
        /// changes are batched. Each item shows its name and an image chosen by that name. If any
        /// items exist, the first becomes the bar item's value and caption, and its image goes on
        /// the combo's second button.
        /// </summary>
        public void InitOpApiComboList()
        {
            this.repositoryItemComboBox_OpApi.Items.BeginUpdate();
            this.repositoryItemComboBox_OpApi.Items.Clear();

            IEnumerable<IOpApiItem> opapiList = this.Controller.UiSupportHandler.GetOpApiList();
            // A null list leaves the combo empty; the count check below then leaves the bar item
            // untouched.
            if (opapiList != null)
            {
                foreach (IOpApiItem opApi in opapiList)
                {
                    ImageListBoxItemImageOptions imageOptions = new ImageListBoxItemImageOptions();
                    if (opApi.Name.Equals("OUT"))
                    {
                        imageOptions.Image = Resources._161;
                    }
                    else if (opApi.Name.Equals("AND"))
                    {
                        imageOptions.Image = Resources._151;
                    }
                    else if (opApi.Name.Equals("OR"))
                    {
                        imageOptions.Image = Resources._160;
                    }
                    else
                    {
                        // Names other than the three listed reuse the same image as OUT.
                        imageOptions.Image = Resources._161;
                    }

                    // The name is both the text and the value, so the edit value later passed to
                    // GetApiBlockInfo is the block name.
                    ImageListBoxItem sItem = new ImageListBoxItem(opApi.Name, opApi.Name, imageOptions, null);
                    this.repositoryItemComboBox_OpApi.Items.Add(sItem);
                }
            }
            
            this.repositoryItemComboBox_OpApi.Items.EndUpdate();

            if (this.repositoryItemComboBox_OpApi.Items.Count > 0)
            {                
                string newCap = this.repositoryItemComboBox_OpApi.Items[0].ToString();
                this.barEditItem_OpApi.EditValue = newCap;
                this.barEditItem_OpApi.Caption = newCap;
                // Only a trailing '&' is doubled, because a lone ampersand in a caption marks a
                // mnemonic. So "A&" becomes "A&&" and is displayed as "A&".
                if (newCap.LastOrDefault() == '&')
                {
                    this.barEditItem_OpApi.Caption = this.barEditItem_OpApi.Caption + "&";
                }

                if (this.repositoryItemComboBox_OpApi.Items[0] is ImageListBoxItem imageListBoxItem)
                {
                    // Buttons[1] is the combo's second button; BindingControls makes its click add
                    // a block of the selected kind.
                    this.repositoryItemComboBox_OpApi.Buttons[1].ImageOptions.Image = imageListBoxItem.ImageOptions.Image;
                }
            }
        }
        /// <summary>
        /// Appends bar items built from the host's toolbar entries to bar2, starting a group where
        /// an entry asks for one. Items whose Tag is not a TMenuItem are created but never linked
        /// onto the bar.
        /// </summary>
        public void InitApplicationToolBarMenuItem()
        {
            IEnumerable<IMenuItem> menuItemList = this.Controller.UiSupportHandler.GetToolBarMenuItemList();

            // Count() walks the enumerable; null or empty means there are no host items, and
            // nothing is built.
            if(menuItemList != null && menuItemList.Count() > 0)
            {   
                this.ExternalToolBarBarItemList = this.MenuItemUtils.CreateMenuItem(this.barManager1, menuItemList);
                
                this.bar2.BeginUpdate();
                foreach (var barItem in this.ExternalToolBarBarItemList)
                {
                    if(barItem.Tag is TMenuItem node)
                    {
                        this.bar2.LinksPersistInfo.Add(new LinkPersistInfo(barItem, node.BeginAGroup));
                    }
                }
                this.bar2.EndUpdate();
            }
        }

        /// <summary>
        /// Only builds the items; Designer_MouseDown decides on each right click which of them
        /// appear.
        /// </summary>
        public void InitApplicationPopupMenuItem() 
        {
            IEnumerable<IMenuItem> menuItemList = this.Controller.UiSupportHandler.GetPopupMenuItemList();

            if (menuItemList != null && menuItemList.Count() > 0)
            {
                this.ExternalPopupBarItemList = this.MenuItemUtils.CreateMenuItem(this.barManager1, menuItemList);
            }
        }

        /// <summary>
        /// Lists the function blocks, variables, pins and comments that a moving element must
        /// avoid. It drops the element itself, the pins whose Parent is that element, and any
        /// element whose collision rectangle lies fully inside another listed element's rectangle.
        /// Returns null when the designer or its document is missing.
        /// </summary>
        internal List<BaseElement> GetObstaclesForCollision(BaseElement curElement)
        {
            List<BaseElement> collisionDetectionList = this.Designer?.Document?.GetAllElements(x =>
                x is CAVFBGraphic || x is CAVVariableGraphic || x is CAVPinGraphic || x is CAVCommentGraphic)?.ToList();
            collisionDetectionList?.RemoveAll(inner =>
            {
                if (!inner.Equals(curElement))
                {
                    // A pin whose Parent is the moving element is removed, so an element's own
                    // pins never block it. Pins of other elements stay unless their rectangle lies
                    // inside another listed rectangle.
                    var inPin = inner as CAVPinGraphic;
                    if (inPin == null || !inPin.Parent.Equals(curElement))
                    {
                        // Containment uses Rectangle.Contains, so a rectangle entirely inside
                        // another, including one equal to it, counts as covered.
                        return collisionDetectionList.Any(outer =>
                            !inner.Equals(outer) && outer.GetCollisionRectangle().Contains(inner.GetCollisionRectangle()));
                    }
                }
                return true;
            });
            return collisionDetectionList;
        }

        /// <summary>
        /// Set by the first OnDisposing call, so later calls return at once and the teardown runs
        /// only once.
        /// </summary>
        private bool _isOnDisposing = false;

        /// <summary>
        /// Disposes the diagram document and releases the controller's events. Then it clears and
        /// disposes the toolbar and drops the host item lists and MenuItemUtils. Dispose calls this
        /// after ReleaseEvent has detached the designer handlers.
        /// </summary>
        protected virtual void OnDisposing()
        {
            if (_isOnDisposing)
                return;
            _isOnDisposing = true;
            this.Designer.Document.Dispose();
            this.Controller?.ReleaseEvent();

            this.bar2?.ClearLinks();
            this.bar2?.Dispose();
            this.bar2 = null;
            
            this.ExternalToolBarBarItemList = null;
            this.ExternalPopupBarItemList = null;
            this.MenuItemUtils = null;
        }
        /// <summary>
        /// Pairs each fixed bar item with its controller menu entry, then sets up the block combo,
        /// the decimal-place editor and the zoom editors, and finally adds host-supplied items.
        /// Each editor gets its mask and handlers before its data binding is added, and the combo
        /// handlers are attached before InitOpApiComboList fills the list.
        /// </summary>
        private void BindingControls()
        {
            MenuItemController menuItemController = Controller.MenuItemController;
            MenuItemUtils.BindingBarButtonItem(barButtonItemUndo, menuItemController.Btn_Undo);
            MenuItemUtils.BindingBarButtonItem(barButtonItemRedo, menuItemController.Btn_Redo);
            MenuItemUtils.BindingBarButtonItem(barButtonItemCopy, menuItemController.Btn_Copy);
            MenuItemUtils.BindingBarButtonItem(barButtonItemCut, menuItemController.Btn_Cut);
            MenuItemUtils.BindingBarButtonItem(barButtonItemPaste, menuItemController.Btn_Paste);
            MenuItemUtils.BindingBarButtonItem(barButtonItemRemove, menuItemController.Btn_Delete);
            MenuItemUtils.BindingBarButtonItem(barButtonItemSelectAll, menuItemController.Btn_SelectAll);
            MenuItemUtils.BindingCheckBarButtonItem(barCheckItemSymbolComment, menuItemController.CheckBtn_ShowComment);
            MenuItemUtils.BindingBarButtonItem(barButtonItemInput, menuItemController.Btn_AddInVariable);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOutput, menuItemController.Btn_AddOutVariable);
            MenuItemUtils.BindingBarButtonItem(barButtonItemComment, menuItemController.Btn_AddComment);
            MenuItemUtils.BindingBarButtonItem(barButtonItemLabel, menuItemController.Btn_AddLabel);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOut, menuItemController.Btn_AddApiOut);
            MenuItemUtils.BindingBarButtonItem(barButtonItemAnd, menuItemController.Btn_AddApiAnd);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOr, menuItemController.Btn_AddApiOr);
            MenuItemUtils.BindingCheckBarButtonItem(barCheckItemEn, menuItemController.CheckBtn_En);
            MenuItemUtils.BindingBarButtonItem(barButtonItemAddPin, menuItemController.Btn_AddPin);
            MenuItemUtils.BindingBarButtonItem(barButtonItemRemovePin, menuItemController.Btn_RemovePin);
            MenuItemUtils.BindingCheckBarButtonItem(barCheckItemNegate, menuItemController.CheckBtn_Negate);
            MenuItemUtils.BindingBarButtonItem(barButtonItemRisingFalling, menuItemController.Btn_RisingFalling);
            MenuItemUtils.BindingBarButtonItem(barSubItem_PulseSetting, menuItemController.SubMenu_PulseSetting);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Pulse_Normal, menuItemController.Btn_PulseNormal);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Pulse_RisingEdge_Trigger, menuItemController.Btn_PulseRisingEdge);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Pulse_FallingEdge_Trigger, menuItemController.Btn_PulseFallingEdge);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Pulse_RisingEdge_NonActive, menuItemController.Btn_PulseRisingNonActiveEdge);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Pulse_FallingEdge_NonActive, menuItemController.Btn_PulseFallingNonActiveEdge);
            MenuItemUtils.BindingBarButtonItem(barButtonItemSetReset, menuItemController.Btn_SetReset);
            MenuItemUtils.BindingBarButtonItem(barButtonItemAutoArrange, menuItemController.Btn_AutoArrange);
            MenuItemUtils.BindingBarButtonItem(barButtonItemAutoZoom, menuItemController.Btn_AutoZoom);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOrderUp, menuItemController.Btn_OrderUp);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOrderDown, menuItemController.Btn_OrderDown);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOrderFront, menuItemController.Btn_OrderFront);
            MenuItemUtils.BindingBarButtonItem(barButtonItemOrderBack, menuItemController.Btn_OrderBack);
            MenuItemUtils.BindingBarButtonItem(barButtonItemDataFlow, menuItemController.Btn_DataFlow);
            MenuItemUtils.BindingBarButtonItem(barButtonItemTopology, menuItemController.Btn_Topology);
            MenuItemUtils.BindingBarButtonItem(barButtonItemActivate, menuItemController.Btn_BlockActive);
            MenuItemUtils.BindingBarButtonItem(barButtonItem_Options, menuItemController.Btn_Option);
            MenuItemUtils.BindingBarButtonItem(barEditItem_OpApi, menuItemController.Btn_AddOpApi);
            
            // Typing is disabled, so the combo value can only come from its list.
            this.repositoryItemComboBox_OpApi.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Clicking the second button adds a block of the kind currently shown, with
            // IsAutoAddVars turned off. This is the same call that Shift+F6 makes in
            // Designer_KeyDown.
            this.repositoryItemComboBox_OpApi.Buttons[1].Click += (object sender, EventArgs e) =>
            {
                this.barEditItem_OpApi.Visibility = BarItemVisibility.Never;
                this.barEditItem_OpApi.Visibility = BarItemVisibility.Always;
                string newVarLibType = this.barEditItem_OpApi.EditValue.ToString();
                var op = this.Controller.WorkSheet.UpdateFbInform.GetApiBlockInfo(newVarLibType);
                op.IsAutoAddVars = false;
                this.Controller.CreateCommandBlock(op, false);
            };
            // Picking an entry updates the bar item's value, its caption (with a trailing '&'
            // doubled as in InitOpApiComboList) and the button image, then adds one block of that
            // kind straight away. Choosing from the list therefore both switches the kind and
            // places a block.
            this.repositoryItemComboBox_OpApi.EditValueChanged += (object sender, EventArgs e) =>
            {
                this.barEditItem_OpApi.Visibility = BarItemVisibility.Never;
                this.barEditItem_OpApi.Visibility = BarItemVisibility.Always;

                // sender is the in-place ComboBoxEdit, not the repository item, which is why
                // SelectedItem is read from it.
                ComboBoxEdit comboboxEdit = sender as ComboBoxEdit;
                string changedValue = comboboxEdit.EditValue.ToString();

                if (comboboxEdit.SelectedItem is ImageListBoxItem imageListBoxItem)
                {
                    this.repositoryItemComboBox_OpApi.Buttons[1].ImageOptions.Image = imageListBoxItem.ImageOptions.Image;
                }

                this.barEditItem_OpApi.EditValue = changedValue;
                this.barEditItem_OpApi.Caption = changedValue;
                if (changedValue.LastOrDefault() == '&')
                {
                    this.barEditItem_OpApi.Caption = this.barEditItem_OpApi.Caption + "&";
                }

                var op = this.Controller.WorkSheet.UpdateFbInform.GetApiBlockInfo(changedValue);
                    op.IsAutoAddVars = false;
                this.Controller.CreateCommandBlock(op, false);
            };
            this.InitOpApiComboList();

            this.InitDecimalPlaceSettings();

            // Binds the decimal-place editor's EditValue to Controller.DisplayDecimalPlace, with
            // formatting on. The value is written to the controller as soon as EditValue changes,
            // after the changing handler has accepted it.
            this.barEditItem_DecimalPlace.DataBindings.Add("EditValue", this.Controller, "DisplayDecimalPlace", true, DataSourceUpdateMode.OnPropertyChanged);            
            this.InitZoomPercentComboList();

            // Both the percent combo and the track bar bind to the same Controller.ZoomPercent, so
            // a change in either one is written to that single property.
            this.barEditItemZoomPercent.DataBindings.Add("EditValue", this.Controller, "ZoomPercent", true, DataSourceUpdateMode.OnPropertyChanged);
            // The track bar's limits and steps are set before its binding is added below.
            this.InitZoomTrackSettings();

            this.barEditItemZoomtrack.DataBindings.Add("EditValue", this.Controller, "ZoomPercent", true, DataSourceUpdateMode.OnPropertyChanged);

            this.InitApplicationToolBarMenuItem();
            this.InitApplicationPopupMenuItem();

        }
        /// <summary>
        /// Removes the shared BeforeShowMenu handlers and the designer mouse and connect handlers.
        /// Dispose calls it before anything is disposed.
        /// </summary>
        private void ReleaseEvent()
        {
            this.repositoryItemTextEdit_DecimalPlace.BeforeShowMenu -= new BeforeShowMenuEventHandler(CommonEventHandler.Object_BeforeShowMenu);
            this.repositoryItemComboBox_ZoomPercent.BeforeShowMenu -= new BeforeShowMenuEventHandler(CommonEventHandler.Object_BeforeShowMenu);
            this.UnregisterCfcDesignerMouseEvent();
        }


        /// <summary>
        /// Matches the designer's callback signature. The element and rectangle are not used, and
        /// the controller's current brush is returned.
        /// </summary>
        private Brush GetSelectionAreaRectBrush(BaseElement s, Rectangle r)
        {
            return this.Controller.GraphicParameters.SelectionAreaBrush;
        }
        private Pen GetSelectionAreaRectPen(BaseElement s)
        {
            return this.Controller.GraphicParameters.SelectionAreaPen;
        }
        /// <summary>
        /// Sets an integer-only mask and a changing handler that accepts whole numbers from 0 to
        /// 12. An unchanged value returns without action. Any input that fails to convert to a
        /// byte, or is above 12, throws inside the try, and the catch cancels the edit so the old
        /// value stays. Examples: "5" is accepted; "13", "-1", "300" and "abc" are rejected.
        /// </summary>
        private void InitDecimalPlaceSettings()
        {
            this.repositoryItemTextEdit_DecimalPlace.MaskSettings.Configure<MaskSettings<DevExpress.XtraEditors.Mask.MaskType>.Numeric>((settings) =>
            {
                settings.MaskExpression = "#0";
                settings.AutoHideDecimalSeparator = true;
                settings.HideInsignificantZeros = true;
            });

            this.repositoryItemTextEdit_DecimalPlace.BeforeShowMenu += new BeforeShowMenuEventHandler(CommonEventHandler.Object_BeforeShowMenu);            
            this.repositoryItemTextEdit_DecimalPlace.EditValueChanging += (object sender, ChangingEventArgs e) =>
            {
                try
                {
                    // If the current EditValue is null, this line throws and the catch cancels the
                    // edit.
                    if (this.barEditItem_DecimalPlace.EditValue.Equals(e.NewValue))
                    {
                        return;
                    }
                    byte inputValue = Convert.ToByte(e.NewValue.ToString().Trim());
                    if(inputValue < 0 || inputValue > 12)
                    {
                        throw new Exception("decimal palce out of range (0 ~ 12)");
                    }
                    // Writes the parsed byte back to the bar item, so the bound value is a number
                    // rather than the typed text.
                    this.barEditItem_DecimalPlace.EditValue = inputValue;
                }
                catch
                {
                    e.Cancel = true;
                }
            };
        }
        /// <summary>
        /// Fills the zoom combo with the controller's preset values, shows them with a percent
        /// mask, and adds two handlers. The first cancels typed text that is not an integer of at
        /// most three characters. The second clamps the committed value to the controller's minimum
        /// and maximum.
        /// </summary>
        private void InitZoomPercentComboList()
        {
            this.repositoryItemComboBox_ZoomPercent.AutoComplete = false;
            this.repositoryItemComboBox_ZoomPercent.BeginUpdate();
            this.repositoryItemComboBox_ZoomPercent.Items.Clear();
            // Each preset is cast to int, which drops any fractional part, so 12.5 becomes 12.
            this.repositoryItemComboBox_ZoomPercent.Items.AddRange(Controller.ZoomComboBoxSource.Select((num) => { return (int)num; }).ToList());
            this.repositoryItemComboBox_ZoomPercent.EndUpdate();

            // The combo is reached through its RepositoryItemTextEdit base type to set the mask
            // and use it as the display format.
            RepositoryItemTextEdit repositoryItemComboBox = this.repositoryItemComboBox_ZoomPercent;
            if (repositoryItemComboBox != null)
            {
                repositoryItemComboBox.UseMaskAsDisplayFormat = true;
                repositoryItemComboBox.MaskSettings.Configure<MaskSettings<DevExpress.XtraEditors.Mask.MaskType>.Numeric>((settings) =>
                {
                    settings.MaskExpression = "##0 %%";
                    settings.AutoHideDecimalSeparator = true;
                    settings.HideInsignificantZeros = true;
                });
            }
            this.repositoryItemComboBox_ZoomPercent.BeforeShowMenu += new BeforeShowMenuEventHandler(CommonEventHandler.Object_BeforeShowMenu);
            this.repositoryItemComboBox_ZoomPercent.EditValueChanging += (object sender, ChangingEventArgs e) =>
            {
                // '%' characters and spaces are stripped from both values. The old value is parsed
                // as a double and then converted to int.
                string newStr = e.NewValue.ToString().Trim(new char[] { '%' }).Trim();
                int old_value = Convert.ToInt32(Convert.ToDouble(e.OldValue.ToString().Trim(new char[] { '%' }).Trim()));

                // Rejects text of four or more characters, or text that is not an integer. When
                // parsing succeeds, old_value holds the parsed number, and that becomes the new
                // value. Examples: "150 %" becomes "150" and is accepted as 150; "1000" and "1.5"
                // are rejected.
                if (newStr.Length >= 4 || !int.TryParse(newStr, out old_value))
                {
                    // On rejection, the edit is cancelled and the caret position is saved. The
                    // Select call is posted with BeginInvoke, so it runs after the editor has
                    // finished handling the cancelled change.
                    e.Cancel = true;
                    ComboBoxEdit myCombobox = sender as ComboBoxEdit;
                    int curCaretIndex;
                    if (myCombobox != null)
                    {
                        curCaretIndex = myCombobox.SelectionStart;
                        BeginInvoke(new Action(() => { myCombobox.Select(curCaretIndex, 0); }));
                    }
                }
                else
                {
                    // Replaces the text with the integer, so the bound ZoomPercent receives a
                    // number.
                    e.NewValue = old_value;
                }
            };

            // Clamps the committed value. If the minimum were 10, an entry of 5 would be replaced
            // with 10, while values inside the range are left as they are.
            this.barEditItemZoomPercent.EditValueChanged += (object sender, EventArgs e) =>
            {
                int inputValue;
                string newStr = this.barEditItemZoomPercent.EditValue.ToString().Trim(new char[] { '%' }).Trim();
                if (int.TryParse(newStr, out inputValue))
                {
                    if (inputValue < Controller.ZoomPercentMin)
                    {
                        this.barEditItemZoomPercent.EditValue = Controller.ZoomPercentMin;
                    }
                    else if (inputValue > Controller.ZoomPercentMax)
                    {
                        this.barEditItemZoomPercent.EditValue = Controller.ZoomPercentMax;
                    }
                }
            };
        }
        /// <summary>
        /// The track bar's range and both step sizes come from the controller's zoom limits,
        /// truncated to int.
        /// </summary>
        private void InitZoomTrackSettings()
        {
            this.repositoryItemZoomTrackBar1.Maximum = (int)this.Controller.ZoomPercentMax;
            this.repositoryItemZoomTrackBar1.Minimum = (int)this.Controller.ZoomPercentMin;
            this.repositoryItemZoomTrackBar1.LargeChange = (int)this.Controller.ZoomPercentStep;
            this.repositoryItemZoomTrackBar1.SmallChange = (int)this.Controller.ZoomPercentStep;
        }

        #region UI event

        /// <summary>
        /// 加入輸入變數
        /// </summary>
        private void BtnToolInput_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The tool handlers below only forward to the controller; each variable, label and
            // comment tool passes false as its single argument.
            Controller.ToolInput(false);
        }

        /// <summary>
        /// 加入輸出變數
        /// </summary>
        private void BtnToolOutput_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOutput(false);
        }

        /// <summary>
        /// 加入標籤
        /// </summary>
        private void BarButtonItemLabel_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolLabel(false);
        }

        /// <summary>
        /// 加入註解
        /// </summary>
        private void BtnToolComment_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolComment(false);
        }

        /// <summary>
        /// 加入OUT
        /// </summary>
        private void BtnToolOUT_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Unlike the variable tools, the OUT, AND and OR tools take no argument.
            Controller.ToolOut();
        }

        /// <summary>
        /// 加入AND
        /// </summary>
        private void BtnToolAND_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolAND();
        }

        /// <summary>
        /// 加入OR
        /// </summary>
        private void BtnToolOR_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOR();
        }

        /// <summary>
        /// 開啟關閉EN
        /// </summary>
        private void BarCheckItemEn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Passes the check item's Down state after the click, so the controller learns whether
            // EN is now on.
            Controller.ToolEnableEN(this.barCheckItemEn.Down);
        }

        /// <summary>
        /// 加入輸入腳
        /// </summary>
        private void BtnToolAddInPin_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolAddInPin();
        }

        /// <summary>
        /// 刪除輸入腳
        /// </summary>
        private void BtnRemoveInPin_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolRemoveInPin();
        }

        /// <summary>
        /// 輸入腳取反
        /// </summary>
        private void BarCheckItemNegate_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinNegate();
        }

        /// <summary>
        /// 正緣觸發
        /// </summary>
        private void BtnSetPinPositive_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTrigger();
          
        }

        /// <summary>
        /// 重置腳
        /// </summary>
        private void BtnResetPin_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinSet();
        }

        /// <summary>
        /// 自動排列
        /// </summary>
        private void BtnAutoArrange_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolAutoArrange();
        }

        /// <summary>
        /// 自動縮放
        /// </summary>
        private void BtnAutoZoom_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolAutoZoom();
        }

        /// <summary>
        /// 上一步
        /// </summary>
        private void BarButtonItemUndo_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Undo();
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void BarButtonItemRedo_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Redo();
        }

        /// <summary>
        /// 剪下
        /// </summary>
        private void BrButtonItemCut_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Cut();
        }

        /// <summary>
        /// Same call as Ctrl+C in Designer_KeyDown.
        /// </summary>
        private void BarButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Copy(false);
        }

        /// <summary>
        /// 貼上
        /// </summary>
        private void BarButtonItemPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Paste();
        }

        /// <summary>
        /// 刪除元件
        /// </summary>
        private void BarButtonItemRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.Delete();
        }

        /// <summary>
        /// 全選
        /// </summary>
        private void BarButtonItemSelectAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.SelectAll();
        }

        /// <summary>
        /// 啟用/關閉 方塊
        /// </summary>
        private void BarButtonItemBlockEnabled_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Controller.ToolToggleBlockEnable();
        }

        /// <summary>
        /// 順序上移
        /// </summary>
        private void BarButtonItemOrderUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOrderUp();
        }

        /// <summary>
        /// 順序下移
        /// </summary>
        private void BarButtonItemOrderDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOrderDown();
        }

        /// <summary>
        /// 順序到最前面
        /// </summary>
        private void BarButtonItemOrderFront_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOrderFront();
        }

        /// <summary>
        /// 順序到最後面
        /// </summary>
        private void BarButtonItemBack_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOrderBack();
        }

        /// <summary>
        /// 順序自動排序
        /// </summary>
        private void BarButtonItemTopology_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOrderTopology();
        }

        /// <summary>
        /// 順序資料流
        /// </summary>
        private void BarButtonItemDataFlow_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The data-flow order tool is the only order tool here that passes an argument, true.
            Controller.ToolOrderDataFlow(true);
        }

        /// <summary>
        /// 鍵盤事件
        /// </summary>
        private void Designer_KeyDown(object sender, KeyEventArgs e)
        {
            // commonUpdateButtonChk decides whether the controller refreshes button states after
            // the key. It stays true for handled keys that edit or select. It is cleared for
            // Ctrl+Shift order moves, Ctrl+C, Enter, PageUp, PageDown and any key not handled.
            bool commonUpdateButtonChk = true;
            // The modifiers are tested from most to least specific: Ctrl+Shift first, then Ctrl
            // alone, then Shift alone, then no modifier.
            if (e.Control && e.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        Controller.ToolOrderUp();
                        commonUpdateButtonChk = false;
                        break;
                    case Keys.Down:
                        Controller.ToolOrderDown();
                        commonUpdateButtonChk = false;
                        break;
                    default:
                        commonUpdateButtonChk = false;
                        break;
                }
            }
            else if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        Controller.SelectAll();
                        break;
                    case Keys.C:
                        Controller.Copy(false);
                        commonUpdateButtonChk = false;
                        break;
                    case Keys.V:
                        Controller.Paste();
                        break;
                    case Keys.X:
                        Controller.Cut();
                        break;
                    case Keys.Z:
                        Controller.Undo();
                        break;
                    case Keys.Y:
                        Controller.Redo();
                        break;
                    // Ctrl+arrows select along links through SelectElementByLinked, while plain
                    // arrows further down select by direction through SelectElement.
                    case Keys.Up:
                        Controller.SelectElementByLinked(Controller.Direction.UP);
                        break;
                    case Keys.Down:
                        Controller.SelectElementByLinked(Controller.Direction.DOWN);
                        break;
                    case Keys.Left:
                        Controller.SelectElementByLinked(Controller.Direction.LEFT);
                        break;
                    case Keys.Right:
                        Controller.SelectElementByLinked(Controller.Direction.RIGHT);
                        break;
                    default:
                        commonUpdateButtonChk = false;
                        break;
                }
            }
            else if (e.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        // With a connector selected, Shift+arrow asks the controller to add a
                        // connection in that direction; with anything else selected, it moves the
                        // selected elements.
                        if (this.Designer.SelectedElement is ConnectorElement)
                        {
                            this.Controller.AddConnection(Controller.Direction.UP);
                        }
                        else
                        {
                            Controller.MovingSelectedElements(Controller.Direction.UP);
                        }
                        break;
                    case Keys.Down:
                        if (this.Designer.SelectedElement is ConnectorElement)
                        {
                            this.Controller.AddConnection(Controller.Direction.DOWN);
                        }
                        else 
                        {
                            Controller.MovingSelectedElements(Controller.Direction.DOWN);
                        }                   
                        break;
                    case Keys.Left:
                        if (this.Designer.SelectedElement is ConnectorElement)
                        {
                            this.Controller.AddConnection(Controller.Direction.LEFT);
                        }
                        else
                        {
                            Controller.MovingSelectedElements(Controller.Direction.LEFT);
                        }
                        break;
                    case Keys.Right:
                        if (this.Designer.SelectedElement is ConnectorElement)
                        {
                            this.Controller.AddConnection(Controller.Direction.RIGHT);
                        }
                        else
                        {
                            Controller.MovingSelectedElements(Controller.Direction.RIGHT);
                        }
                            break;
                    // Shift+F6 adds a block of the kind shown in the combo, the same as clicking
                    // the combo's second button.
                    case Keys.F6:
                        string newVarLibType = this.barEditItem_OpApi.EditValue.ToString();
                        var op = this.Controller.WorkSheet.UpdateFbInform.GetApiBlockInfo(newVarLibType);
                        op.IsAutoAddVars = false;
                        this.Controller.CreateCommandBlock(op, false);
                        break;
                    case Keys.Tab:
                        // In this branch e.Shift is true, so Shift+Tab passes false; plain Tab in
                        // the last branch passes true.
                        Controller.SelectNextElement(!e.Shift);
                        break;
                    default:
                        commonUpdateButtonChk = false;
                        break;
                }
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        Controller.Delete();
                        break;
                    case Keys.Escape:
                        Controller.ClearSelection();
                        break;
                    case Keys.Tab:
                        Controller.SelectNextElement(!e.Shift);
                        break;
                    // Enter opens the editor for the selection and skips the button refresh.
                    case Keys.Return:
                        Controller.ShowEditor();
                        commonUpdateButtonChk = false;
                        break;
                    case Keys.Up:
                        Controller.SelectElement(Controller.Direction.UP);
                        break;
                    case Keys.Down:
                        Controller.SelectElement(Controller.Direction.DOWN);
                        break;
                    case Keys.Left:
                        Controller.SelectElement(Controller.Direction.LEFT);
                        break;
                    case Keys.Right:
                        Controller.SelectElement(Controller.Direction.RIGHT);
                        break;
                    // PageUp and PageDown scroll the view vertically and leave the button states
                    // alone.
                    case Keys.PageUp:
                        Controller.UpdateVerticalScrollPosition(Controller.Direction.UP);
                        commonUpdateButtonChk = false;
                        break;
                    case Keys.PageDown:
                        Controller.UpdateVerticalScrollPosition(Controller.Direction.DOWN);
                        commonUpdateButtonChk = false;
                        break;
                    default:
                        commonUpdateButtonChk = false;
                        break;
                }
            }

            if (commonUpdateButtonChk)
            {
                Controller.UpdateButtonStatus();
            }
        }

        /// <summary>
        /// 滑鼠按鍵
        /// </summary>
        private void Designer_MouseDown(object sender, MouseEventArgs e)
        {
            // Re-initializes the jump combo editor unless it is currently visible.
            if (!this.Designer.DComboBox.Visible)
            {
                Controller.InitializeJumpComboboxEditor();
            }

            // A right click closes any open editor, refreshes button states and builds a new
            // popup. If the selection is not an inline edit tool: in editable mode the full
            // template is shown, with order items visible only in user-defined order mode. In
            // read-only mode only the execution-order submenu is added, and only in automatic
            // data-flow mode. Host items follow either way.
            if (e.Button == MouseButtons.Right)
            {
                Controller.CallInvokeCloseEditor();
                Controller.UpdateButtonStatus();

                PopupMenu myPopupMenu = new PopupMenu(this.barManager1);
                myPopupMenu.BeginInit();
                if (!(this.Designer.SelectedElement is IOnFocusEditTool))// 於EditValue元件選中時，右鍵選單選項不顯示
                {
                    if (Controller.CanEdit)
                    {
                        // display controls                      
                        this.BarButtonItem_DisplayExecutionOrder.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;

                        // order item                       
                        this.barButtonItemOrderUp.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        this.barButtonItemOrderDown.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        this.barButtonItemOrderFront.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        this.barButtonItemOrderBack.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        this.barButtonItemDataFlow.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        this.barButtonItemTopology.Visibility =
                            Controller.EditOrderMode.Equals(EditorParameter.OrderMode.UserDefine)
                                ? BarItemVisibility.Always
                                : BarItemVisibility.Never;
                        // Assign copies the links of the popupMenu template into the new menu,
                        // after the visibilities above are set.
                        myPopupMenu.ItemLinks.Assign(popupMenu.ItemLinks);
                    }
                    else 
                    {
                        // In read-only mode, only the execution-order submenu is offered, and only
                        // in automatic data-flow mode; in any other mode this part of the menu
                        // stays empty.
                        if (Controller.EditOrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow))
                        {
                            this.barSubItem_ExecuteOrderMenu.Visibility = BarItemVisibility.Always;
                            
                            this.BarButtonItem_DisplayExecutionOrder.Visibility = BarItemVisibility.Always;
                            myPopupMenu.ItemLinks.Add(this.barSubItem_ExecuteOrderMenu);
                        }
                    }
                }

                // isPrevVisible holds a pending group break from a hidden entry that starts a
                // group; the next visible entry takes the break. For example, A (visible), B
                // (hidden, starts a group), C (visible) gives A, then a separator, then C.
                bool isPrevVisible = false;
                if(this.ExternalPopupBarItemList != null && this.ExternalPopupBarItemList.Count() > 0)
                {
                    int insertPosition = myPopupMenu.ItemLinks.Count;
                    foreach (BarItem barItem in this.ExternalPopupBarItemList)
                    {
                        if (barItem.Tag is IMenuItem node)
                        {
                            if (node.Visible)
                            {
                                myPopupMenu.AddItem(barItem);
                                int newIndex = myPopupMenu.ItemLinks.Count - 1;
                                if ((isPrevVisible || node.BeginAGroup))
                                {
                                    myPopupMenu.ItemLinks[newIndex].BeginGroup = true;
                                    isPrevVisible = false;
                                }
                            }
                            else if (node.BeginAGroup)
                            {
                                isPrevVisible = true;
                            }
                        }
                    }

                    // The first host item added starts a group, which separates host items from
                    // the built-in ones.
                    if(myPopupMenu.ItemLinks.Count > insertPosition)
                    {
                        myPopupMenu.ItemLinks[insertPosition].BeginGroup = true;
                    }
                }
                
                myPopupMenu.EndInit();
                // Shown at the screen cursor position, not at the event's client point.
                myPopupMenu.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// 滑鼠按鍵
        /// </summary>
        private void Designer_MouseUp(object sender, MouseEventArgs e)
        {
            // A left release refreshes button states. In automatic data-flow mode, any mouse
            // release turns off the block and output-variable order numbers and redraws the
            // document. Numbers shown by the display-order item therefore last only until the next
            // mouse up.
            if (e.Button == MouseButtons.Left)
            { 
                Controller.UpdateButtonStatus();
            }
            if (Controller.EditOrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow))
            {
                if (GraphicParameters.DisplayBlockExecutionOrdId.Value == true)
                {
                    GraphicParameters.DisplayBlockExecutionOrdId.Value = false;
                }
                if (GraphicParameters.DisplayOutVarExecutionOrdId.Value == true)
                {
                    GraphicParameters.DisplayOutVarExecutionOrdId.Value = false;
                }
                Designer.RequireRedraw(Designer.RedrawObject.Document, true);
            }
        }

        private void BarButtonItem_Options_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolOption();
        }

        /// <summary>
        /// Acts only in automatic data-flow mode: it recomputes the order with AutoDataFlow, turns
        /// on both order-number displays and redraws. Designer_MouseUp turns the displays off
        /// again.
        /// </summary>
        private void BarButtonItem_DisplayExecutionOrder_ItemClick(object sender, ItemClickEventArgs e)
        {

            if (Controller.EditOrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow))
            {
                Controller.AutoDataFlow();

                if (GraphicParameters.DisplayBlockExecutionOrdId.Value == false)
                {
                    GraphicParameters.DisplayBlockExecutionOrdId.Value = true;
                }
                if (GraphicParameters.DisplayOutVarExecutionOrdId.Value == false)
                {
                    GraphicParameters.DisplayOutVarExecutionOrdId.Value = true;
                }
                Designer.RequireRedraw(Designer.RedrawObject.Document, true);
            }
        }
        #endregion

        /// <summary>
        /// Cancels every keyed bar shortcut while Controller.Active is false, so the toolbar
        /// shortcuts act only while the controller is active.
        /// </summary>
        private void BarManager1_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e) 
        {
            if (e.Shortcut.Key != Keys.None) 
            {
                e.Cancel = !Controller.Active;
            }
        }

        /// <summary>
        /// Adds Cut, Copy and Paste items to a control's own context menu, showing the toolbar
        /// buttons' shortcut text. A control without a ContextMenuStrip gets nothing, and a null
        /// control returns before any item is created.
        /// </summary>
        private void CreateTextEditMenuItems(System.Windows.Forms.Control textEdit)
        {
            // Only sets the shortcut text shown beside each item; no key handling is registered
            // here.
            void AddItemToContextMenu(ToolStripMenuItem menuItem, string shortcutKeyDisplayString)
            {
                if (textEdit.ContextMenuStrip != null)
                {
                    menuItem.ShortcutKeyDisplayString = shortcutKeyDisplayString;
                    menuItem.ShowShortcutKeys = true;
                    textEdit.ContextMenuStrip.Items.Add(menuItem);
                }
            }

            if(textEdit == null)
            {
                return;
            }

            AddItemToContextMenu(new TextEditMenuItem_Cut(textEdit, ResourceProgramminigEditor.Cut), barButtonItemCut.ShortcutKeyDisplayString);
            AddItemToContextMenu(new TextEditMenuItem_Copy(textEdit, ResourceProgramminigEditor.Copy), barButtonItemCopy.ShortcutKeyDisplayString);
            AddItemToContextMenu(new TextEditMenuItem_Paste(textEdit, ResourceProgramminigEditor.Paste), barButtonItemPaste.ShortcutKeyDisplayString);
        }

        /// <summary>
        /// Each pulse menu item sets the selected pin's edge modifier to one EdgeModifierType
        /// value: rising, falling, none, non_falling or non_rising.
        /// </summary>
        private void BarButtonItem_Pulse_RisingEdge_Trigger_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTriggerModifierType(EdgeModifierType.rising);
        }
        private void BarButtonItem_Pulse_FallingEdge_Trigger_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTriggerModifierType(EdgeModifierType.falling);
        }
        private void BarButtonItem_Pulse_Normal_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTriggerModifierType(EdgeModifierType.none);
        }       
        private void BarButtonItem_Pulse_FallingEdge_NonActive_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTriggerModifierType(EdgeModifierType.non_falling);
        }
        private void BarButtonItem_Pulse_RisingEdge_NonActive_ItemClick(object sender, ItemClickEventArgs e)
        {
            Controller.ToolSetPinTriggerModifierType(EdgeModifierType.non_rising);
        }

        /// <summary>
        /// Detaches event handlers first, disposes the designer components when disposing is true,
        /// then runs OnDisposing and the base. ReleaseEvent and OnDisposing run whether disposing
        /// is true or false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ReleaseEvent();
            if (disposing == true)
            {
                if (components != null == true)
                {
                    components.Dispose();
                }
            }
            OnDisposing();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer, the bar manager with its single top bar, each bar item with its
        /// image, shortcut and click handler, the repository editors and the popupMenu template.
        /// Toolbar shortcuts use Shift: F1 comment symbols, F2 input, F3 output, F4 label, F5
        /// comment, F7 EN, F8 add pin, F9 remove pin, F10 negate, F11 edge, F12 set/reset. Shift+F6
        /// is handled in Designer_KeyDown. Texts and the combo button settings come from the
        /// resource file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CfcGraphicControl));
            Diagram.NET.DefaultGraphicParameters defaultGraphicParameters1 = new Diagram.NET.DefaultGraphicParameters();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.Designer = new Dalssoft.DiagramNet.Designer();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barCheckItemSymbolComment = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemInput = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOutput = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemLabel = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemComment = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAnd = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOr = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem_OpApi = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox_OpApi = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barCheckItemEn = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemAddPin = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRemovePin = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemNegate = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemRisingFalling = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSetReset = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAutoArrange = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAutoZoom = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemUndo = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRedo = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem_DecimalPlace = new DevExpress.XtraBars.BarStaticItem();
            this.barEditItem_DecimalPlace = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit_DecimalPlace = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.barEditItemZoomPercent = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox_ZoomPercent = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barEditItemZoomtrack = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemZoomTrackBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar();
            this.barButtonItem_Options = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemOrderUp = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOrderDown = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOrderFront = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOrderBack = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPaste = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSelectAll = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem_ExecuteOrderMenu = new DevExpress.XtraBars.BarSubItem();
            this.BarButtonItem_DisplayExecutionOrder = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDataFlow = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemTopology = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemActivate = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem_PulseSetting = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem_Pulse_Normal = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Pulse_RisingEdge_Trigger = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Pulse_FallingEdge_Trigger = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Pulse_RisingEdge_NonActive = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Pulse_FallingEdge_NonActive = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_OpApi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_DecimalPlace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_ZoomPercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // Designer
            // 
            resources.ApplyResources(this.Designer, "Designer");
            this.Designer.BackColor = System.Drawing.SystemColors.Window;
            this.Designer.GraphicParameters = defaultGraphicParameters1;
            this.Designer.IsConnectionBehavior = true;
            this.Designer.Name = "Designer";
            this.Designer.ShowToolTipStatus = true;
            this.Designer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Designer_KeyDown);
            this.Designer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Designer_MouseDown);
            this.Designer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Designer_MouseUp);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemInput,
            this.barButtonItemOutput,
            this.barButtonItemComment,
            this.barButtonItemOut,
            this.barButtonItemAnd,
            this.barButtonItemOr,
            this.barCheckItemEn,
            this.barButtonItemAddPin,
            this.barButtonItemRemovePin,
            this.barCheckItemNegate,
            this.barButtonItemRisingFalling,
            this.barButtonItemSetReset,
            this.barButtonItemAutoArrange,
            this.barButtonItemAutoZoom,
            this.barButtonItemUndo,
            this.barButtonItemRedo,
            this.barButtonItemOrderUp,
            this.barButtonItemOrderDown,
            this.barButtonItemOrderFront,
            this.barButtonItemOrderBack,
            this.barButtonItemCut,
            this.barButtonItemPaste,
            this.barButtonItemRemove,
            this.barButtonItemSelectAll,
            this.barSubItem_ExecuteOrderMenu,
            this.barButtonItemActivate,
            this.barButtonItemDataFlow,
            this.barButtonItemTopology,
            this.barCheckItemSymbolComment,
            this.barButtonItemCopy,
            this.barEditItem_OpApi,
            this.barEditItemZoomtrack,
            this.barEditItemZoomPercent,
            this.barEditItem_DecimalPlace,
            this.barStaticItem_DecimalPlace,
            this.barButtonItem_Options,
            this.BarButtonItem_DisplayExecutionOrder,
            this.barButtonItemLabel,
            this.barSubItem_PulseSetting,
            this.barButtonItem_Pulse_RisingEdge_Trigger,
            this.barButtonItem_Pulse_FallingEdge_Trigger,
            this.barButtonItem_Pulse_Normal,
            this.barButtonItem_Pulse_FallingEdge_NonActive,
            this.barButtonItem_Pulse_RisingEdge_NonActive});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 49;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox_OpApi,
            this.repositoryItemZoomTrackBar1,
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox_ZoomPercent,
            this.repositoryItemTextEdit_DecimalPlace});
            this.barManager1.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(this.BarManager1_ShortcutItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSymbolComment),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemInput),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOutput),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLabel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemComment),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOr),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditItem_OpApi, "", false, true, true, 97),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemEn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAddPin),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRemovePin),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemNegate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRisingFalling),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSetReset),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAutoArrange),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAutoZoom),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemUndo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRedo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_DecimalPlace),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItem_DecimalPlace),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemZoomPercent),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemZoomtrack),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Options, true)});
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barCheckItemSymbolComment
            // 
            this.barCheckItemSymbolComment.Id = 33;
            this.barCheckItemSymbolComment.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barCheckItemSymbolComment.ImageOptions.Image")));
            this.barCheckItemSymbolComment.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F1 | System.Windows.Forms.Keys.Shift));
            this.barCheckItemSymbolComment.Name = "barCheckItemSymbolComment";
            // 
            // barButtonItemInput
            // 
            this.barButtonItemInput.Id = 1;
            this.barButtonItemInput.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._157;
            this.barButtonItemInput.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F2 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemInput.Name = "barButtonItemInput";
            this.barButtonItemInput.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolInput_ItemClick);
            // 
            // barButtonItemOutput
            // 
            this.barButtonItemOutput.Id = 2;
            this.barButtonItemOutput.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._162;
            this.barButtonItemOutput.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemOutput.Name = "barButtonItemOutput";
            this.barButtonItemOutput.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolOutput_ItemClick);
            // 
            // barButtonItemLabel
            // 
            this.barButtonItemLabel.Id = 41;
            this.barButtonItemLabel.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._166;
            this.barButtonItemLabel.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemLabel.Name = "barButtonItemLabel";
            this.barButtonItemLabel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLabel_ItemClick);
            // 
            // barButtonItemComment
            // 
            this.barButtonItemComment.GroupIndex = 1;
            this.barButtonItemComment.Id = 3;
            this.barButtonItemComment.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._154;
            this.barButtonItemComment.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemComment.Name = "barButtonItemComment";
            this.barButtonItemComment.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolComment_ItemClick);
            // 
            // barButtonItemOut
            // 
            resources.ApplyResources(this.barButtonItemOut, "barButtonItemOut");
            this.barButtonItemOut.Id = 4;
            this.barButtonItemOut.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._161;
            this.barButtonItemOut.Name = "barButtonItemOut";
            this.barButtonItemOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolOUT_ItemClick);
            // 
            // barButtonItemAnd
            // 
            resources.ApplyResources(this.barButtonItemAnd, "barButtonItemAnd");
            this.barButtonItemAnd.Id = 5;
            this.barButtonItemAnd.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._151;
            this.barButtonItemAnd.Name = "barButtonItemAnd";
            this.barButtonItemAnd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolAND_ItemClick);
            // 
            // barButtonItemOr
            // 
            resources.ApplyResources(this.barButtonItemOr, "barButtonItemOr");
            this.barButtonItemOr.Id = 6;
            this.barButtonItemOr.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._160;
            this.barButtonItemOr.Name = "barButtonItemOr";
            this.barButtonItemOr.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolOR_ItemClick);
            // 
            // barEditItem_OpApi
            // 
            this.barEditItem_OpApi.Edit = this.repositoryItemComboBox_OpApi;
            this.barEditItem_OpApi.Id = 35;
            this.barEditItem_OpApi.Name = "barEditItem_OpApi";
            resources.ApplyResources(this.barEditItem_OpApi, "barEditItem_OpApi");
            // 
            // repositoryItemComboBox_OpApi
            // 
            resources.ApplyResources(this.repositoryItemComboBox_OpApi, "repositoryItemComboBox_OpApi");
            editorButtonImageOptions1.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._151;
            this.repositoryItemComboBox_OpApi.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons")))),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons1"))), resources.GetString("repositoryItemComboBox_OpApi.Buttons2"), ((int)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons3"))), ((bool)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons4"))), ((bool)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons5"))), ((bool)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons6"))), editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, resources.GetString("repositoryItemComboBox_OpApi.Buttons7"), resources.GetObject("repositoryItemComboBox_OpApi.Buttons8"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons9"))), ((DevExpress.Utils.ToolTipAnchor)(resources.GetObject("repositoryItemComboBox_OpApi.Buttons10"))))});
            this.repositoryItemComboBox_OpApi.Name = "repositoryItemComboBox_OpApi";
            // 
            // barCheckItemEn
            // 
            this.barCheckItemEn.Id = 7;
            this.barCheckItemEn.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._156;
            this.barCheckItemEn.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F7 | System.Windows.Forms.Keys.Shift));
            this.barCheckItemEn.Name = "barCheckItemEn";
            this.barCheckItemEn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemEn_ItemClick);
            // 
            // barButtonItemAddPin
            // 
            this.barButtonItemAddPin.Id = 8;
            this.barButtonItemAddPin.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._150;
            this.barButtonItemAddPin.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F8 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemAddPin.Name = "barButtonItemAddPin";
            this.barButtonItemAddPin.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnToolAddInPin_ItemClick);
            // 
            // barButtonItemRemovePin
            // 
            this.barButtonItemRemovePin.Id = 9;
            this.barButtonItemRemovePin.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._155;
            this.barButtonItemRemovePin.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F9 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemRemovePin.Name = "barButtonItemRemovePin";
            this.barButtonItemRemovePin.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnRemoveInPin_ItemClick);
            // 
            // barCheckItemNegate
            // 
            this.barCheckItemNegate.Id = 10;
            this.barCheckItemNegate.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._158;
            this.barCheckItemNegate.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F10 | System.Windows.Forms.Keys.Shift));
            this.barCheckItemNegate.Name = "barCheckItemNegate";
            this.barCheckItemNegate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemNegate_ItemClick);
            // 
            // barButtonItemRisingFalling
            // 
            this.barButtonItemRisingFalling.GroupIndex = 1;
            this.barButtonItemRisingFalling.Id = 11;
            this.barButtonItemRisingFalling.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._163;
            this.barButtonItemRisingFalling.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F11 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemRisingFalling.Name = "barButtonItemRisingFalling";
            this.barButtonItemRisingFalling.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnSetPinPositive_ItemClick);
            // 
            // barButtonItemSetReset
            // 
            this.barButtonItemSetReset.GroupIndex = 1;
            this.barButtonItemSetReset.Id = 12;
            this.barButtonItemSetReset.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._165;
            this.barButtonItemSetReset.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F12 | System.Windows.Forms.Keys.Shift));
            this.barButtonItemSetReset.Name = "barButtonItemSetReset";
            this.barButtonItemSetReset.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnResetPin_ItemClick);
            // 
            // barButtonItemAutoArrange
            // 
            this.barButtonItemAutoArrange.Id = 13;
            this.barButtonItemAutoArrange.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._152;
            this.barButtonItemAutoArrange.Name = "barButtonItemAutoArrange";
            this.barButtonItemAutoArrange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnAutoArrange_ItemClick);
            // 
            // barButtonItemAutoZoom
            // 
            this.barButtonItemAutoZoom.Id = 14;
            this.barButtonItemAutoZoom.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources._153;
            this.barButtonItemAutoZoom.Name = "barButtonItemAutoZoom";
            this.barButtonItemAutoZoom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnAutoZoom_ItemClick);
            // 
            // barButtonItemUndo
            // 
            resources.ApplyResources(this.barButtonItemUndo, "barButtonItemUndo");
            this.barButtonItemUndo.Id = 15;
            this.barButtonItemUndo.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.undo_16x16;
            this.barButtonItemUndo.ImageOptions.LargeImage = global::Obledex.GraphicEngine.CFC.Properties.Resources.undo_32x32;
            this.barButtonItemUndo.Name = "barButtonItemUndo";
            this.barButtonItemUndo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemUndo_ItemClick);
            // 
            // barButtonItemRedo
            // 
            resources.ApplyResources(this.barButtonItemRedo, "barButtonItemRedo");
            this.barButtonItemRedo.Id = 16;
            this.barButtonItemRedo.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.redo_16x16;
            this.barButtonItemRedo.ImageOptions.LargeImage = global::Obledex.GraphicEngine.CFC.Properties.Resources.redo_32x32;
            this.barButtonItemRedo.Name = "barButtonItemRedo";
            this.barButtonItemRedo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRedo_ItemClick);
            // 
            // barStaticItem_DecimalPlace
            // 
            this.barStaticItem_DecimalPlace.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barStaticItem_DecimalPlace, "barStaticItem_DecimalPlace");
            this.barStaticItem_DecimalPlace.Id = 40;
            this.barStaticItem_DecimalPlace.Name = "barStaticItem_DecimalPlace";
            // 
            // barEditItem_DecimalPlace
            // 
            this.barEditItem_DecimalPlace.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItem_DecimalPlace.Edit = this.repositoryItemTextEdit_DecimalPlace;
            this.barEditItem_DecimalPlace.Id = 39;
            this.barEditItem_DecimalPlace.Name = "barEditItem_DecimalPlace";
            // 
            // repositoryItemTextEdit_DecimalPlace
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_DecimalPlace, "repositoryItemTextEdit_DecimalPlace");
            this.repositoryItemTextEdit_DecimalPlace.Name = "repositoryItemTextEdit_DecimalPlace";
            // 
            // barEditItemZoomPercent
            // 
            this.barEditItemZoomPercent.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemZoomPercent.Edit = this.repositoryItemComboBox_ZoomPercent;
            this.barEditItemZoomPercent.EditValue = "";
            resources.ApplyResources(this.barEditItemZoomPercent, "barEditItemZoomPercent");
            this.barEditItemZoomPercent.Id = 38;
            this.barEditItemZoomPercent.Name = "barEditItemZoomPercent";
            // 
            // repositoryItemComboBox_ZoomPercent
            // 
            resources.ApplyResources(this.repositoryItemComboBox_ZoomPercent, "repositoryItemComboBox_ZoomPercent");
            this.repositoryItemComboBox_ZoomPercent.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_ZoomPercent.Buttons"))))});
            this.repositoryItemComboBox_ZoomPercent.Name = "repositoryItemComboBox_ZoomPercent";
            // 
            // barEditItemZoomtrack
            // 
            this.barEditItemZoomtrack.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barEditItemZoomtrack, "barEditItemZoomtrack");
            this.barEditItemZoomtrack.Edit = this.repositoryItemZoomTrackBar1;
            this.barEditItemZoomtrack.Id = 36;
            this.barEditItemZoomtrack.Name = "barEditItemZoomtrack";
            // 
            // repositoryItemZoomTrackBar1
            // 
            this.repositoryItemZoomTrackBar1.Name = "repositoryItemZoomTrackBar1";
            this.repositoryItemZoomTrackBar1.SmallChangeUseMode = DevExpress.XtraEditors.Repository.SmallChangeUseMode.ArrowKeysAndMouse;
            // 
            // barButtonItem_Options
            // 
            this.barButtonItem_Options.Id = 39;
            this.barButtonItem_Options.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.technology_16x16;
            this.barButtonItem_Options.ImageOptions.LargeImage = global::Obledex.GraphicEngine.CFC.Properties.Resources.technology_32x32;
            this.barButtonItem_Options.Name = "barButtonItem_Options";
            this.barButtonItem_Options.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Options_ItemClick);
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.AppearancesBar.ItemsFont = new System.Drawing.Font("Arial", 9F);
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // barButtonItemOrderUp
            // 
            resources.ApplyResources(this.barButtonItemOrderUp, "barButtonItemOrderUp");
            this.barButtonItemOrderUp.Id = 19;
            this.barButtonItemOrderUp.Name = "barButtonItemOrderUp";
            this.barButtonItemOrderUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemOrderUp_ItemClick);
            // 
            // barButtonItemOrderDown
            // 
            resources.ApplyResources(this.barButtonItemOrderDown, "barButtonItemOrderDown");
            this.barButtonItemOrderDown.Id = 20;
            this.barButtonItemOrderDown.Name = "barButtonItemOrderDown";
            this.barButtonItemOrderDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemOrderDown_ItemClick);
            // 
            // barButtonItemOrderFront
            // 
            resources.ApplyResources(this.barButtonItemOrderFront, "barButtonItemOrderFront");
            this.barButtonItemOrderFront.Id = 21;
            this.barButtonItemOrderFront.Name = "barButtonItemOrderFront";
            this.barButtonItemOrderFront.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemOrderFront_ItemClick);
            // 
            // barButtonItemOrderBack
            // 
            resources.ApplyResources(this.barButtonItemOrderBack, "barButtonItemOrderBack");
            this.barButtonItemOrderBack.Id = 22;
            this.barButtonItemOrderBack.Name = "barButtonItemOrderBack";
            this.barButtonItemOrderBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemBack_ItemClick);
            // 
            // barButtonItemCut
            // 
            resources.ApplyResources(this.barButtonItemCut, "barButtonItemCut");
            this.barButtonItemCut.GroupIndex = 1;
            this.barButtonItemCut.Id = 24;
            this.barButtonItemCut.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.BOP_Cut;
            this.barButtonItemCut.Name = "barButtonItemCut";
            this.barButtonItemCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BrButtonItemCut_ItemClick);
            // 
            // barButtonItemPaste
            // 
            resources.ApplyResources(this.barButtonItemPaste, "barButtonItemPaste");
            this.barButtonItemPaste.GroupIndex = 1;
            this.barButtonItemPaste.Id = 25;
            this.barButtonItemPaste.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.BOP_Paste;
            this.barButtonItemPaste.Name = "barButtonItemPaste";
            this.barButtonItemPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemPaste_ItemClick);
            // 
            // barButtonItemRemove
            // 
            resources.ApplyResources(this.barButtonItemRemove, "barButtonItemRemove");
            this.barButtonItemRemove.GroupIndex = 1;
            this.barButtonItemRemove.Id = 26;
            this.barButtonItemRemove.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.BOP_Delete;
            this.barButtonItemRemove.Name = "barButtonItemRemove";
            this.barButtonItemRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRemove_ItemClick);
            // 
            // barButtonItemSelectAll
            // 
            resources.ApplyResources(this.barButtonItemSelectAll, "barButtonItemSelectAll");
            this.barButtonItemSelectAll.GroupIndex = 1;
            this.barButtonItemSelectAll.Id = 27;
            this.barButtonItemSelectAll.Name = "barButtonItemSelectAll";
            this.barButtonItemSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemSelectAll_ItemClick);
            // 
            // barSubItem_ExecuteOrderMenu
            // 
            resources.ApplyResources(this.barSubItem_ExecuteOrderMenu, "barSubItem_ExecuteOrderMenu");
            this.barSubItem_ExecuteOrderMenu.Id = 29;
            this.barSubItem_ExecuteOrderMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_DisplayExecutionOrder),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrderUp, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrderDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrderFront),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOrderBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDataFlow, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemTopology)});
            this.barSubItem_ExecuteOrderMenu.Name = "barSubItem_ExecuteOrderMenu";
            // 
            // BarButtonItem_DisplayExecutionOrder
            // 
            resources.ApplyResources(this.BarButtonItem_DisplayExecutionOrder, "BarButtonItem_DisplayExecutionOrder");
            this.BarButtonItem_DisplayExecutionOrder.Id = 40;
            this.BarButtonItem_DisplayExecutionOrder.Name = "BarButtonItem_DisplayExecutionOrder";
            this.BarButtonItem_DisplayExecutionOrder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_DisplayExecutionOrder_ItemClick);
            // 
            // barButtonItemDataFlow
            // 
            resources.ApplyResources(this.barButtonItemDataFlow, "barButtonItemDataFlow");
            this.barButtonItemDataFlow.Id = 31;
            this.barButtonItemDataFlow.Name = "barButtonItemDataFlow";
            this.barButtonItemDataFlow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDataFlow_ItemClick);
            // 
            // barButtonItemTopology
            // 
            resources.ApplyResources(this.barButtonItemTopology, "barButtonItemTopology");
            this.barButtonItemTopology.Id = 32;
            this.barButtonItemTopology.Name = "barButtonItemTopology";
            this.barButtonItemTopology.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemTopology_ItemClick);
            // 
            // barButtonItemActivate
            // 
            resources.ApplyResources(this.barButtonItemActivate, "barButtonItemActivate");
            this.barButtonItemActivate.GroupIndex = 1;
            this.barButtonItemActivate.Id = 30;
            this.barButtonItemActivate.Name = "barButtonItemActivate";
            this.barButtonItemActivate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemBlockEnabled_ItemClick);
            // 
            // barButtonItemCopy
            // 
            resources.ApplyResources(this.barButtonItemCopy, "barButtonItemCopy");
            this.barButtonItemCopy.GroupIndex = 1;
            this.barButtonItemCopy.Id = 34;
            this.barButtonItemCopy.ImageOptions.Image = global::Obledex.GraphicEngine.CFC.Properties.Resources.BOP_Copy;
            this.barButtonItemCopy.Name = "barButtonItemCopy";
            this.barButtonItemCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCopy_ItemClick);
            // 
            // barSubItem_PulseSetting
            // 
            resources.ApplyResources(this.barSubItem_PulseSetting, "barSubItem_PulseSetting");
            this.barSubItem_PulseSetting.Id = 42;
            this.barSubItem_PulseSetting.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Pulse_Normal),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Pulse_RisingEdge_Trigger),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Pulse_FallingEdge_Trigger),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Pulse_RisingEdge_NonActive),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Pulse_FallingEdge_NonActive)});
            this.barSubItem_PulseSetting.Name = "barSubItem_PulseSetting";
            // 
            // barButtonItem_Pulse_Normal
            // 
            resources.ApplyResources(this.barButtonItem_Pulse_Normal, "barButtonItem_Pulse_Normal");
            this.barButtonItem_Pulse_Normal.Id = 46;
            this.barButtonItem_Pulse_Normal.Name = "barButtonItem_Pulse_Normal";
            this.barButtonItem_Pulse_Normal.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Pulse_Normal_ItemClick);
            // 
            // barButtonItem_Pulse_RisingEdge_Trigger
            // 
            resources.ApplyResources(this.barButtonItem_Pulse_RisingEdge_Trigger, "barButtonItem_Pulse_RisingEdge_Trigger");
            this.barButtonItem_Pulse_RisingEdge_Trigger.Id = 44;
            this.barButtonItem_Pulse_RisingEdge_Trigger.Name = "barButtonItem_Pulse_RisingEdge_Trigger";
            this.barButtonItem_Pulse_RisingEdge_Trigger.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Pulse_RisingEdge_Trigger_ItemClick);
            // 
            // barButtonItem_Pulse_FallingEdge_Trigger
            // 
            resources.ApplyResources(this.barButtonItem_Pulse_FallingEdge_Trigger, "barButtonItem_Pulse_FallingEdge_Trigger");
            this.barButtonItem_Pulse_FallingEdge_Trigger.Id = 45;
            this.barButtonItem_Pulse_FallingEdge_Trigger.Name = "barButtonItem_Pulse_FallingEdge_Trigger";
            this.barButtonItem_Pulse_FallingEdge_Trigger.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Pulse_FallingEdge_Trigger_ItemClick);
            // 
            // barButtonItem_Pulse_RisingEdge_NonActive
            // 
            resources.ApplyResources(this.barButtonItem_Pulse_RisingEdge_NonActive, "barButtonItem_Pulse_RisingEdge_NonActive");
            this.barButtonItem_Pulse_RisingEdge_NonActive.Id = 48;
            this.barButtonItem_Pulse_RisingEdge_NonActive.Name = "barButtonItem_Pulse_RisingEdge_NonActive";
            this.barButtonItem_Pulse_RisingEdge_NonActive.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Pulse_RisingEdge_NonActive_ItemClick);
            // 
            // barButtonItem_Pulse_FallingEdge_NonActive
            // 
            resources.ApplyResources(this.barButtonItem_Pulse_FallingEdge_NonActive, "barButtonItem_Pulse_FallingEdge_NonActive");
            this.barButtonItem_Pulse_FallingEdge_NonActive.Id = 47;
            this.barButtonItem_Pulse_FallingEdge_NonActive.Name = "barButtonItem_Pulse_FallingEdge_NonActive";
            this.barButtonItem_Pulse_FallingEdge_NonActive.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Pulse_FallingEdge_NonActive_ItemClick);
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRedo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCut, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemComment, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem_ExecuteOrderMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemActivate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemEn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemNegate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem_PulseSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSetReset)});
            this.popupMenu.Manager = this.barManager1;
            this.popupMenu.Name = "popupMenu";
            // 
            // CfcGraphicControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.Designer);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.DoubleBuffered = true;
            this.Name = "CfcGraphicControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_OpApi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_DecimalPlace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_ZoomPercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager1;
        /// <summary>
        /// Main toolbar. OnDisposing clears its links, disposes it and sets this field to null.
        /// </summary>
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemInput;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOutput;
        private DevExpress.XtraBars.BarButtonItem barButtonItemComment;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOut;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAnd;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOr;
        private DevExpress.XtraBars.BarCheckItem barCheckItemEn;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAddPin;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRemovePin;
        private DevExpress.XtraBars.BarCheckItem barCheckItemNegate;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRisingFalling;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSetReset;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAutoArrange;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAutoZoom;
        /// <summary>
        /// Public so other code can reach the diagram. Its key and mouse handlers are attached in
        /// InitializeComponent, and its connect handlers in RegisterCfcDesignerMouseEvent.
        /// </summary>
        public Dalssoft.DiagramNet.Designer Designer;
        private DevExpress.XtraBars.BarButtonItem barButtonItemUndo;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRedo;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOrderUp;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOrderDown;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOrderFront;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOrderBack;
        /// <summary>
        /// Template only. Designer_MouseDown copies its links into a new menu on each right click,
        /// in editable mode.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCut;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPaste;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRemove;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSelectAll;
        private DevExpress.XtraBars.BarSubItem barSubItem_ExecuteOrderMenu;
        private DevExpress.XtraBars.BarButtonItem barButtonItemActivate;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDataFlow;
        private DevExpress.XtraBars.BarButtonItem barButtonItemTopology;
        private DevExpress.XtraBars.BarCheckItem barCheckItemSymbolComment;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCopy;
        /// <summary>
        /// Its EditValue names the block kind used by the combo's second button, by list selection
        /// and by Shift+F6.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditItem_OpApi;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_OpApi;
        /// <summary>
        /// Bound to Controller.ZoomPercent, like barEditItemZoomPercent; its range comes from
        /// InitZoomTrackSettings.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditItemZoomtrack;
        private DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar repositoryItemZoomTrackBar1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        /// <summary>
        /// Bound to Controller.ZoomPercent. Its value is checked while typing and clamped after
        /// commit by the handlers in InitZoomPercentComboList.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditItemZoomPercent;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_ZoomPercent;
        /// <summary>
        /// Bound to Controller.DisplayDecimalPlace and limited to 0–12 by InitDecimalPlaceSettings.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditItem_DecimalPlace;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_DecimalPlace;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Options;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_DecimalPlace;
        /// <summary>
        /// Shown only in automatic data-flow mode; clicking it turns on the execution-order numbers
        /// until the next mouse up.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_DisplayExecutionOrder;
        private DevExpress.XtraBars.BarButtonItem barButtonItemLabel;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraBars.BarSubItem barSubItem_PulseSetting;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Pulse_Normal;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Pulse_RisingEdge_Trigger;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Pulse_FallingEdge_Trigger;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Pulse_RisingEdge_NonActive;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Pulse_FallingEdge_NonActive;
    }
}
