/*
 * Wraps an electronic cam device package and its data behind the IECAMAdapter interface, so a host
 * can get a view, a context menu and language switching from one object. The constructor stores
 * the package and data, builds a context menu from the same pair, and then picks the view: either
 * the control the caller passes in or one the package creates. ChangeLanguage later acts on
 * whichever view was chosen. Dispose releases the context menu and clears every reference, and
 * only its first call does anything.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.ECAMComponentAdapter;
using PelreLin.Designer.Application.Package.ECam;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    /// <summary>
    /// 电子凸轮Msx适配器
    /// </summary>
    public class QuamevikECAMTableAdapter : IECAMAdapter
    {
        /// <summary>
        /// Built once in the constructor and returned by ContextMenu, so every caller shares the
        /// same instance until Dispose.
        /// </summary>
        private QuamevikECAMTableContextMenu ecamTableContextMenu;
        private IECamData ecamData;

        /// <summary>
        /// 电子凸轮Msx卡包
        /// </summary>
        public DevicePackageECam DevicePackageECam { get; private set; }

        /// <summary>
        /// 电子凸轮Msx适配器
        /// </summary>
        /// <param name="devicePackageECam">电子凸轮卡包</param>
        /// <param name="ecamData">电子凸轮存取数据</param>
        /// <param name="ctrl">用户自定义的控件</param>
        public QuamevikECAMTableAdapter(DevicePackageECam devicePackageECam, IECamData ecamData, Control ctrl = null)
        {
            this.DevicePackageECam = devicePackageECam;
            this.ecamData = ecamData;
            // The menu is built before the view is chosen and gets the same package and data, so
            // both work on one data set.
            this.ecamTableContextMenu = new QuamevikECAMTableContextMenu(devicePackageECam, this.ecamData);

            // A caller-supplied control takes precedence, and then the package is not asked to
            // create one.
            if (ctrl != null)
            {
                this.View = ctrl;
            }
            else
            {
                this.View = this.GetCtrolView();
            }
        }

        /// <summary>
        /// 获取电子凸轮工作区Msx控件
        /// </summary>
        /// <returns>电子凸轮工作区Msx控件</returns>
        private Control GetCtrolView()
        {
            // The control is created from the stored cam data, so the constructor must assign
            // ecamData before calling this.
            return this.DevicePackageECam.CreateUserControl(this.ecamData);
        }

        /// <summary>
        /// 加载工程档电子凸轮变量
        /// </summary>
        /// <param name="fullPath">路径</param>
        /// <returns>加载状态</returns>
        public bool Load(string fullPath)
        {
            return false;
        }

        /// <summary>
        /// 从PLC上传电子凸轮数据到Studio
        /// </summary>
        /// <param name="fullPath">保存路径</param>
        /// <param name="isUpload">是否获取资源 bool true:上传 false:下载</param>
        /// <param name="useAlternativeLzma">是否使用备用compress.exe压缩下载文件</param>
        /// <returns>上传状态下载状态</returns>
        public bool Load(string fullPath, bool isUpload, bool useAlternativeLzma)
        {
            return false;
        }

        /// <summary>
        /// 保存工程档电子凸轮为xml档案
        /// </summary>
        /// <param name="fullPath">路径</param>
        /// <returns>保存状态</returns>
        public bool Save(string fullPath)
        {
            return false;
        }

        /// <summary>
        /// C#通知MSX在lihne状态 模式变更
        /// </summary>
        /// <param name="status">线上状态</param>
        public void OnlineChange(bool status)
        {

        }

        /// <summary>
        /// 同屏多语
        /// </summary>
        /// <param name="languageID"></param>
        public void ChangeLanguage(int languageID)
        {
            // The numeric id is mapped to a culture name by MultiLanguage, for example 1 becomes
            // some string such as a tag that CultureInfo accepts.
            CultureInfo currentCultureInfo = new CultureInfo(MultiLanguage.GetLanguageStr((uint)languageID));
            // This sets the default culture for new threads in the process; it does not change the
            // culture of threads that are already running.
            CultureInfo.DefaultThreadCurrentCulture = currentCultureInfo;
            if (View != null)
            {
                // The size is saved before the resources are reapplied and restored afterward, so
                // the view keeps its current dimensions when the language changes.
                int height = View.Height;
                int width = View.Width;
                MultiLanguage.Change(View, currentCultureInfo);
                View.Height = height;
                View.Width = width;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // 重复的调用

        /// <summary>
        /// 实际被调用的Dispose方法
        /// </summary>
        /// <param name="disposing">是否释放</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any second call a no-op. That matters because the menu reference is
            // nulled below, and calling Dispose on it again would fail.
            if (!disposedValue)
            {
                this.DevicePackageECam = null;
                this.ecamData = null;

                this.ecamTableContextMenu.Dispose();
                this.ecamTableContextMenu = null;
                this.View = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The work is done by the overload above. Suppressing finalization stops the runtime
            // from calling a finalizer on this object later.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// 接口IECAMAdapter Editor属性
        /// </summary>
        public IEdit Editor { get; private set; }

        /// <summary>
        /// 接口IECAMAdapter ContextMenu属性
        /// </summary>
        public IContextMenu ContextMenu { get { return this.ecamTableContextMenu; } }

        /// <summary>
        /// 接口IECAMAdapter View（winfrom容器）属性
        /// </summary>
        public Control View { get; private set; } = null;
    }
}
