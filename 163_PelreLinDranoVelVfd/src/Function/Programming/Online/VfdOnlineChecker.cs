/*
 * Holds the results of an online check: three public programming flags set by other code, plus an
 * ECam synchronisation flag. It turns them into a pass verdict and a list of localized error
 * entries. The programming flags start false, so a new checker fails until the pass flag is set.
 * The ECam flag starts true.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Text;

namespace PelreLin.DranoVel.Vfd.Function.Programming.Online
{
    public class VfdOnlineChecker : NotifyPropertyChangedModel, IDisposable
    {
        /// <summary>
        /// The view model uses None to mean that no action has been chosen yet.
        /// </summary>
        public enum ONLINE_CHECK_ACTION_RESULT
        {
            GoOnLine,
            AutoCompileAndDownload,
            None
        }

        public bool IsECamDataSynchronized { get; set; } = true;

        public VfdOnlineChecker()
        {
            initResultFlag();
        }

        public ONLINE_CHECK_ACTION_RESULT SelectAction
        {
            get { return GetProperty(() => SelectAction); }
            set { SetProperty(() => SelectAction, value); }
        }

        public bool deviceIsNotCompile_Programing;
        public bool deviceIsInconsistentProgramData_Programing;
        public bool deviceIsOnlineCheckPass_Programing;

        private void initResultFlag()
        {
            deviceIsNotCompile_Programing = false;
            deviceIsInconsistentProgramData_Programing = false;
            deviceIsOnlineCheckPass_Programing = false;
        }

        /// <summary>
        /// Passes only when both the programming pass flag and the ECam flag are true. For example,
        /// a pass flag of true with ECam unsynchronised gives false.
        /// </summary>
        public bool IsCheckItemAllPass()
        {
            bool isPass = false;

            if (deviceIsOnlineCheckPass_Programing == true && IsECamDataSynchronized == true)
            {
                isPass = true;
            }
            return isPass;
        }

        /// <summary>
        /// The not-compiled and inconsistent entries appear only while the pass flag is false, and
        /// both can appear together. The ECam entry is independent of them. Example: pass false,
        /// not-compiled true, inconsistent true and ECam false give three items. Pass false with
        /// both other flags false and ECam true gives an empty list, although IsCheckItemAllPass
        /// returns false.
        /// </summary>
        public List<CheckItem> GetErrorMessageList()
        {
            List<CheckItem> items = new List<CheckItem>();

            if (!deviceIsOnlineCheckPass_Programing)
            {
                if (deviceIsNotCompile_Programing)
                {
                    CheckItem item = new CheckItem();
                    item.FunctionName = UIFrameworkManager.LanguageManager.GetString("PRG_Programming");
                    item.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_NOT_COMPILED");

                    items.Add(item);
                }

                if (deviceIsInconsistentProgramData_Programing)
                {
                    CheckItem item = new CheckItem();
                    item.FunctionName = UIFrameworkManager.LanguageManager.GetString("PRG_Programming");
                    item.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_COMPARE");

                    items.Add(item);
                }
            }

            if (!IsECamDataSynchronized)
            {
                CheckItem item = new CheckItem();
                item.FunctionName = Language.MOT_ECAM;
                item.ErrorMessage = Language.COM_Not_Synchornized;

                items.Add(item);
            }

            return items;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal happened; nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
