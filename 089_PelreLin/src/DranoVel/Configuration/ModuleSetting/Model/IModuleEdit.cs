using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using System;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Holds the clipboard state for one cut, copy, paste or delete operation; each source or
    /// target module is kept together with the rack it belongs to, and the two must stay paired.
    /// </summary>
    public interface IModuleEdit : IDisposable
    {
        /// <summary>
        /// 來源Cut Module
        /// </summary>
        IControllerModuleBase CutSrcModule { get; set; }

        /// <summary>
        /// 來源Cut Module所屬的原部署機架
        /// </summary>
        IVirtualRack CutSrcModuleRack { get; set; }

        /// <summary>
        /// 來源Copy Module
        /// </summary>
        IControllerModuleBase CopySrcModule { get; set; }

        /// <summary>
        /// 來源Copy Module所屬的原部署機架
        /// </summary>
        IVirtualRack CopySrcModuleRack { get; set; }

        /// <summary>
        /// 目標Paste Module
        /// </summary>
        IControllerModuleBase PasteTargetModule { get; set; }

        /// <summary>
        /// 目標Paste Module所屬的原部署機架
        /// </summary>
        IVirtualRack PasteTargetRack { get; set; }

        /// <summary>
        /// 目標Delete Module
        /// </summary>
        IControllerModuleBase DeleteModule { get; set; }

        /// <summary>
        /// 目標Delete Module所屬的原部署機架
        /// </summary>
        IVirtualRack DeleteTargetRack { get; set; }

        // 需要被Cut的模組, 模組要被屬於的機架
        void execuCutModule(IControllerModuleBase cutModule, IVirtualRack cutSrcRack);

        // 需要被copy的模組, 模組要被屬於的機架
        void execuCopyModule(IControllerModuleBase copyModule, IVirtualRack copySrcRack);

        // 需要被刪除的模組, 模組所屬的機架
        void execuDeleteModule(IControllerModuleBase delModule, IVirtualRack delDestinationRack);

        // 需要被貼上的模組(要被更換的模組), 機架
        // 回傳該次Paste是否成功
        bool execuPasteModule(IControllerModuleBase pasteTargetModule, IVirtualRack pasteTargetnRack);

        // 模組, 機架
        bool CanExecuteCopy(ControllerModule moduleToBeEdited, IVirtualRack selectedRack);
        // 模組, 機架
        bool CanExecuteCut(ControllerModule moduleToBeEdited, IVirtualRack selectedRack);
        // 模組, 機架
        bool CanExecutePaste(ControllerModule moduleToBeEdited, IVirtualRack selectedRack);

        // 模組
        bool CanExecuteDelete(ControllerModule moduleToBeEdited);
    }
}
