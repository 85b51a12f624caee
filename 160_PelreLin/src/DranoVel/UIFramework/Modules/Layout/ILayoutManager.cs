using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// 提供層佈管理行為介面。
    /// </summary>
    public interface ILayoutManager
    {
        /// <summary>
        /// 取得開啟MDI視窗數量上限
        /// </summary>
        int DocumentCanOpenMaxQuantity { get; }

        /// <summary>
        /// 取得所有佈局
        /// </summary>
        IEnumerable<ILayout> Layouts { get; }

        /// <summary>
        /// 取得工作中的佈局窗格。
        /// </summary>
        ILayoutPanel ActiveLayoutPanel { get; set; }

        /// <summary>
        /// 取得目前開啟的文件
        /// </summary>
        IDocumentPanel CurrentDocument { get; }

        /// <summary>
        /// 取得已開啟的文件
        /// </summary>
        IEnumerable<IDocumentPanel> OpendedDocuments { get; }

        /// <summary>
        /// 發生工作層佈變更時引發。
        /// </summary>
        event EventHandler ActiveLayoutPanelChanged;

        /// <summary>
        ///  發生目前開啟文件變更時引發。
        /// </summary>
        event EventHandler CurrentDocumentChanged;

        /// <summary>
        /// 將工具介面加入到佈局管理器當中。
        /// </summary>
        /// <param name="view">要加入到佈局管理器的工具介面外觀。</param>
        /// <param name="isActive">指示是否使工具介面處於工作狀態。</param>
        void AddLayoutPanel(FrameworkElement view, bool isActive = true);

        /// <summary>
        /// 將文件介面加入到佈局管理器當中。
        /// </summary>
        /// <param name="view">要加入到佈局管理器的文件介面外觀。</param>
        /// <param name="isActive">指示是否使文件介面處於工作狀態。</param>
        bool AddDocumentPanel(FrameworkElement view, bool isActive = true);

        /// <summary>
        /// 將所有工具視窗自動隱藏。
        /// </summary>
        void AutoHideAllLayoutPanel();

        /// <summary>
        /// 將所有工具視窗鎖定。
        /// </summary>
        void DockAllLayoutPanel();

        /// <summary>
        /// 關閉所有文件視窗。
        /// </summary>
        void CloseAllDocumentPanels();

        /// <summary>
        /// 檢查文件介面是否存在。
        /// </summary>
        bool CheckDocumentPanelIsExist(object contentId);

        /// <summary>
        /// 使文件介面為激活狀態。
        /// </summary>
        void ActivateDocumentPanel(object contentId);

        /// <summary>
        /// 根據目前客戶端使用的語系，將所有層佈視窗的語言同時進行適化。
        /// </summary>
        void ResetAllLayoutPanel();

        /// <summary>
        /// 設定文件視窗可開啟的數量
        /// </summary>
        void SetDocumentCanOpenMaxQuantity(int number);

        /// <summary>
        /// 顯示佈局，仿 <see cref="IDocumentPanel.Open"/> 方法但移除需關閉分頁狀況
        /// </summary>
        /// <param name="layout">要顯示的佈局。</param>
        /// <param name="activateOnOpen">開啟時是否激活。</param>
        void ShowLayout(ILayout layout, bool activateOnOpen);
    }
}
