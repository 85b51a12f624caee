/*
 * Serves the API side of a cam manager: IsIdentifierExists reports whether any cam in the shared
 * manager already has exactly the given identifier (ordinal, case-sensitive match; false when
 * there are no cams), and two methods push a flag from the manager down to its cams. Each flag
 * method sets the manager first, then every cam in the list that is an ECamData; any other
 * IECamData entry is passed over.
 */
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.Model
{
    public abstract class ECamAPIFuncObject : IMotionAPIObject
    {
        /// <summary>
        /// ECam環境(內包ECam列表及相關設定)
        /// </summary>
        protected ECamManager Manager;
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="manager"></param>
        public ECamAPIFuncObject(ECamManager manager)
        {
            // The manager is stored as given; IsIdentifierExists dereferences it directly, while
            // the two flag methods skip all their work when it is null.
            Manager = manager;
        }

        /// <summary>
        /// 確認指定識別名稱之ECam存不存在
        /// </summary>
        /// <param name="identifier">識別名稱</param>
        /// <returns></returns>
        public bool IsIdentifierExists(string identifier)
        {
            //指定名稱之ECam是否已存在
            return Manager.GetECamDatas().Any(x => x.IdentifierName.RString.Equals(identifier));
        }

        public void SetProjectModifiedToFalse()
        {
            if(Manager != null)
            {
                //設定數位凸輪管理區
                var Mgr = Manager;
                if(Mgr != null)
                {
                    //設定數位凸輪管理區
                    Mgr.SetModified(false);

                    //設定所有數位凸輪資料(UndoManager一併清除)
                    foreach (IECamData camData in Mgr.GetECamDatas())
                    {
                        ECamData data = camData as ECamData;
                        if (data != null)
                        {
                            // For an ECamData, clearing the modified flag also empties that cam's
                            // undo/redo history.
                            data.SetModified(false);
                        }
                    }
                }
            }
        }

        public void SetOnlineState(bool enable)
        {
            if (Manager != null)
            {
                var Mgr = Manager;
                if (Mgr != null)
                {
                    // Manager flag first, then each cam, so the manager and its cams agree once
                    // the loop ends.
                    Mgr.SetOnlineState(enable);
                    foreach (var item in Mgr.GetECamDatas())
                    {
                        var ecamItem = item as ECamData;
                        if (ecamItem != null)
                        {
                            ecamItem.SetOnlineState(enable);
                        }
                    }
                }
            }
        }
    }
}
