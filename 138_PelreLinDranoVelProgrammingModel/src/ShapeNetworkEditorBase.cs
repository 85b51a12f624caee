/*
 * Shape for the network background editor, reacting to a preview mouse-down in three steps. First
 * the base handling runs. Then this shape's own event fires with its ID as the first argument.
 * Finally the hit is passed to the rendering object when that object is an ObjEditorPartBase.
 */
using System.Windows.Input;

using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ShapeNetworkEditorBase : ShapeTextBase
    {
        public event OnHitNetworkBgEditorHandler OnHitNetworkBgEditorEvent;
        /// <summary>
        /// Number of subscribers now attached, or 0 when there are none.
        /// </summary>
        public int HitNetworkBgEditorEventCount
        {
            get
            {
                if (OnHitNetworkBgEditorEvent == null)
                {
                    return 0;
                }

                return OnHitNetworkBgEditorEvent.GetInvocationList().Length;
            }
        }

        public ShapeNetworkEditorBase(IRendering renderingObj) : base(renderingObj)
        {
        }
        public override void Dispose()
        {
            // Dropping every subscriber means a disposed shape no longer calls back into its
            // owner.
            OnHitNetworkBgEditorEvent = null;
            base.Dispose();
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (OnHitNetworkBgEditorEvent != null)
            {
                OnHitNetworkBgEditorEvent(ID, this, e);
            }
            (RenderingObj as ObjEditorPartBase)?.OnHitNetworkBgEditor(this, e);
        }
    }
}
