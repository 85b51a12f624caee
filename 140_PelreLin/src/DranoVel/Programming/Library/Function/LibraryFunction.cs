/*
 * Bundles the readers and managers that the programming library features share, so one object can
 * be passed around and torn down together. Each component is assigned from outside through its
 * setter, except the category manager, which always returns a shared instance. Dispose releases
 * the project library manager and then drops this object's references to most of the other
 * components.
 */
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using System;

namespace PelreLin.DranoVel.Programming.Library.Function
{
   public class LibraryFunction : IDisposable
   {
      /// <summary>
      /// Api程序库管理器
      /// </summary>
      public ApiLibraryManager ApiLibraryManager
      {
         get;
         set;
      }

      public ApiCategoryManager ApiCategoryManager
      {
         get
         {
            // Not backed by a field: every read goes to the singleton, so this object neither owns
            // it nor clears it on dispose.
            return ApiCategoryManager.Instance;
         }
      }

      /// <summary>
      /// Api文件解析器
      /// </summary>
      public ApiFileReader ApiFileReader
      {
         get;
         set;
      }

      /// <summary>
      /// 程序库文件解析器
      /// </summary>
      public SyvoNiaFileReader SyvoNiaFileReader
      {
         get;
         set;
      }

      /// <summary>
      /// 程序库工具箱管理器
      /// </summary>
      public ProgrammingToolboxManager LibraryToolboxManager
      {
         get;
         set;
      }

      /// <summary>
      /// 比较类命棿工具箱管理器
      /// </summary>
      public CompareCommandManager CompareCommandManager
      {
         get;
         set;
      }

      /// <summary>
      /// 逻辑类命令工具箱管理器
      /// </summary>
      public LogicCommandManager LogicCommandManager
      {
         get;
         set;
      }

      /// <summary>
      /// 项目程序库管理器
      /// </summary>
      public ProjectLibraryManager ProjectLibraryManager
      {
         get;
         set;
      }

      /// <summary>
      /// 新建库进度条管理器
      /// </summary>
      public ProgrammingLibraryManager ProgrammingLibraryManager { get; set; }

      public PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager LibraryManager
      {
         get; set;
      }

      #region IDispose 成员

      public void Dispose()
      {
         // The null check lets Dispose run when the manager was never assigned or when Dispose is
         // called a second time, since the property is cleared further down.
         if(null != ProjectLibraryManager)
         {
            ProjectLibraryManager.Dispose();
         }

         ApiFileReader = null;
         ApiLibraryManager = null;
         CompareCommandManager = null;
         LibraryToolboxManager = null;
         ProgrammingLibraryManager = null;
         // Cleared only after its Dispose call above; clearing it first would leave nothing here
         // to dispose.
         ProjectLibraryManager = null;
         SyvoNiaFileReader = null;
      }
      #endregion

   }
}
