/*
 * Reverses a change to a cam's options by restoring its whole content from XML, together with its
 * control point and tappet group lists. The constructor captures the state before the change as an
 * XML string from SuperManager.Copy, plus the current list contents. Each Redo or Undo first
 * captures the state now in place, then loads the stored state, then keeps what it captured, so
 * repeated calls toggle. The view and the application are told once the lists are back.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Component.Motion.ECam.Model.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamOptionChanged : ICUndoData, IDisposable
    {
        private ECamData CamData;
        /// <summary>
        /// XML text of the cam as it was before the latest swap. It is replaced on every swap.
        /// </summary>
        private string SaveXmlStr;
        /// <summary>
        /// These lists hold the existing node objects, so a restore puts the same instances back
        /// into the managers.
        /// </summary>
        private List<NodeControlPoint> _TmpNodeControlPointList = new List<NodeControlPoint>();
        private List<NodeTappetDataGroup> _TmpTappetGroupList = new List<NodeTappetDataGroup>();
        public CUndoCamOptionChanged(ECamData camData)
        {
            CamData = camData;
            SaveXmlStr = CamData.SuperManager?.Copy(new List<IECamData>() { CamData });

            _TmpNodeControlPointList.AddRange(CamData.ControlPointManager.NodeControlPointList);
            _TmpTappetGroupList.AddRange(CamData.TappetGroupManager.NodeTappetDataGroupList);
        }
        public void Dispose()
        {
        }
        public void RedoAction()
        {
            if (CamData == null || CamData.SuperManager == null)
            {
                return;
            }
            // The current state is captured before anything is loaded, because loading the XML and
            // clearing the lists below would lose it.
            string mSaveXmlStr = CamData.SuperManager.Copy(new List<IECamData>() { CamData });
            List<NodeControlPoint> mControlPointList = new List<NodeControlPoint>();
            mControlPointList.AddRange(CamData.ControlPointManager.NodeControlPointList);
            List<NodeTappetDataGroup> mTappetGroupList = new List<NodeTappetDataGroup>();
            mTappetGroupList.AddRange(CamData.TappetGroupManager.NodeTappetDataGroupList);


            SourceCodeXmlFormatReader fReader = new SourceCodeXmlFormatReader(SaveXmlStr);
            XmlElement mCamDataElem = fReader.GetECamDataPoolNode();
            // Only the first child of the pool node is loaded. If there are no children, the XML
            // step is skipped but both lists are still swapped.
            if (mCamDataElem.HasChildNodes)
            {
                // The name and id are read before loading and written back afterwards, so
                // restoring the options never changes which cam this is.
                string mEcamName = CamData.IdentifierName.RString;
                int mEcamId = CamData.Id.Value;
                XmlElement rootCamDataElem = (XmlElement)mCamDataElem.FirstChild;
                CamData.FromXmlElement(rootCamDataElem);
                CamData.IdentifierName.RString = mEcamName;
                CamData.Id.Value = mEcamId;
            }
            SaveXmlStr = mSaveXmlStr;

            //ControlPoints
            CamData.ControlPointManager.NodeControlPointList.RaiseListChangedEvents = false;
            // With list change events switched off just above, Clear and the Adds raise no
            // per-item events. ResetBindings then sends a single reset for the whole list.
            CamData.ControlPointManager.NodeControlPointList.Clear();
            foreach (var item in _TmpNodeControlPointList)
            {
                CamData.ControlPointManager.NodeControlPointList.Add(item);
            }
            CamData.ControlPointManager.NodeControlPointList.RaiseListChangedEvents = true;
            CamData.ControlPointManager.NodeControlPointList.ResetBindings();
            _TmpNodeControlPointList.Clear();
            _TmpNodeControlPointList.AddRange(mControlPointList);

            //TappetGroups
            CamData.TappetGroupManager.NodeTappetDataGroupList.RaiseCollectionChangedEvents = false;
            // The list is cleared first, so only the restored groups remain.
            CamData.TappetGroupManager.NodeTappetDataGroupList.Clear();
            CamData.TappetGroupManager.NodeTappetDataGroupList.AddRange(_TmpTappetGroupList);
            _TmpTappetGroupList.Clear();
            _TmpTappetGroupList.AddRange(mTappetGroupList);
            CamData.TappetGroupManager.NodeTappetDataGroupList.RaiseCollectionChangedEvents = true;

            (CamData.BindingControl as IECamUpdateView)?.UpdateView();
            (CamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamDataContentChanged(CamData));
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
