/*
 * Part of the Controller class: a helper that refreshes the displayed values of variable objects
 * and then redraws, a rectangle-centre helper, and small enums plus a callback delegate type.
 * UpdateVariableStatus relies on three pieces of shared Controller state: the undo list, the
 * block-information updater and the graphic control's designer. It pauses undo recording around
 * the value refresh so that these refreshes never become undoable steps.
 */
using Obledex.GraphicEngine.CFC.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using Diagram.NET;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;
using Clipboard = System.Windows.Forms.Clipboard;
using Image = System.Drawing.Image;
using KdTree;
using KdTree.Math;

using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Tag;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        #region Function Blokc

        /// <summary>
        /// 更新輸入輸出時的值
        /// </summary>
        /// <param name="varObjs"></param>
        private void UpdateVariableStatus(IEnumerable<IFBDObject> varObjs)
        {
            // Recording is paused before the loop and resumed after it, so the status changes are
            // not pushed onto the undo list.
            _undoList.StopRecording();
            foreach (IFBDObject obj in varObjs)
            {
                bUpdateFbInform.UpdateCurrentVariableStatus(obj);
            }
            _undoList.StartRecording();
            // One redraw is requested after all objects are updated, rather than one per object.
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Selected, true);
        }
        #endregion

        internal static Point GetCenterPoint(Rectangle rectangle)
        {
            // Integer division truncates toward zero; for X=10, Y=20, Width=5, Height=7 this gives
            // (10+2, 20+3) = (12, 23).
            return new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
        }

        internal enum ClipboardType
        {
            None = 0,
            Editor = 1,
            Graphic = 2,
        }

        public enum Direction
        {
            UP = 0,
            DOWN = 1,
            LEFT = 2,
            RIGHT = 3,
        }

        public enum SearchGraphics
        {
            ALL = 0,
            AVAILABLE_IN_PIN = 1,
            AVAILABLE_OUT_PIN = 2,
        }

        private delegate void UICallBack();
    }
}
