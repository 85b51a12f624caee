using PelreLin.DranoVel.Programming.Library.LibraryManager;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// 給 Library 用的 Interface 每個 file 都有
    /// </summary>
    public interface ILibraryFunction
    {
        /// <summary>
        /// Library Item 的 Double Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void LibraryDoubleClickHandler(object sender, LibraryItemEventArgs args);

        /// <summary>
        /// 取得 ProgrammingLibraryManage
        /// </summary>
        /// <returns></returns>
        ProgrammingLibraryManager GetProgrammingLibraryManager(bool  bReAddLibrary);
    }
}
