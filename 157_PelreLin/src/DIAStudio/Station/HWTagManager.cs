/*
 * Base for tag handling, one subclass per station type: holds the station passed to the
 * constructor and leaves default naming, clearing and the PLC tag view model to subclasses. Saving
 * and loading get defaults that do nothing.
 */
using SolsaVel.Define.Project;
using PelreLin.DranoVel.Station;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PelreLin.DIAStudio.Station
{
    public abstract class HWTagManager : IStationTag
    {
        #region Field
        protected StationBase _stationBase;
        #endregion

        #region SetDefaultTagName
        /// <summary>
        /// 依據不同的站台類型來給予對應的變數預設名稱
        /// </summary>
        /// <param name="tagType">變數的類型</param>
        /// <param name="skipAlreadyExist">跳過已經變數已被定義時不給予新的變數名稱</param>
        public abstract bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist);
        #endregion

        public HWTagManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }

        public abstract void ClearAllTag(TagType tagType);


        /// <summary>
        /// Save and load report success without doing anything, and CheckNeedToSaveTag reports
        /// false, so a subclass that overrides none of them reports nothing to save.
        /// </summary>
        public virtual bool SaveTag(string path)
        {
            return true;
        }

        public virtual bool LoadTag(List<TagInfo> tagInfoList)
        {
            return true;
        }

        public virtual bool CheckNeedToSaveTag(string path)
        {
            return false;
        }

        public abstract System.ComponentModel.BindingList<VM_PLCTag> GetPLCTagViewModel();
    }
}
