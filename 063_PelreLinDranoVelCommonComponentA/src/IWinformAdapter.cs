/*
 * Contract for a disposable WinForms component that exposes its view control and supports saving
 * to and loading from a path, switching language by LCID, and toggling online status.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.CommonComponentAdapter
{
    /// <summary>
    /// 用于总体通讯开发的接口
    /// </summary>
    public interface IWinformAdapter : IDisposable
    {
        Control View { get; }

        bool Save(string fullPath);

        bool Load(string fullPath);

        bool Load(string fullPath, bool isUpload, bool useAlternativeLzma);

        void ChangeLanguage(int LCID);

        void OnlineChange(bool status);
    }
}
