/*
 * Represents a program chosen from the user library, holding its project and the reader that goes
 * with it, both fixed at construction. As child items join its node collection it subscribes to
 * their double-click events, and it unsubscribes as they leave, so a double-click on a child is
 * raised again through this item's base handler toward the toolbox.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
   /// <summary>
   /// 用户程序库中选择某个程序后，程序库存储的相关信息
   /// </summary>
   public class ProgrammingUserDefinedLibraryProjectItem : PLCLibraryItem
   {
      /// <summary>
      /// 选择的程序工程
      /// </summary>
      private ProgrammingProject programmingProject;

      /// <summary>
      /// 该程序对应的 Reader
      /// </summary>
      private ProgrammingProjectFileReader programmingProjectFileReader;

      /// <summary>
      /// 构造函数
      /// </summary>
      /// <param name="programmingProject"></param>
      public ProgrammingUserDefinedLibraryProjectItem( ProgrammingProject programmingProject , ProgrammingProjectFileReader programmingProjectFileReader )            
      {
         this.programmingProject = programmingProject;
         this.programmingProjectFileReader = programmingProjectFileReader;
      }


      /// <summary>
      /// 选择的程序工程
      /// </summary>
      public ProgrammingProject ProgrammingProject
      {
         get
         {
            return programmingProject;
         }
      }

      /// <summary>
      /// 该程序对应的 Reader
      /// </summary>
      public ProgrammingProjectFileReader ProgrammingProjectFileReader
      {
         get
         {
            return programmingProjectFileReader;
         }
      }

      /// <summary>
      /// 重写该方法，传递双击时间
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void OnNodeChanged( object sender , NotifyCollectionChangedEventArgs e )
      {
         // Only Add, Remove and Reset are handled; entries that are not PLCLibraryItem are skipped
         // without error.
         if ( e.Action == NotifyCollectionChangedAction.Add )
         {
            foreach ( var newItem in e.NewItems )
            {
               if ( newItem is PLCLibraryItem plcItem )
                  plcItem.DoubleClickEvent += OnItemDoubleClick;
            }
         }
         else if(e.Action==NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset )
         {
            // Reset notifications can arrive with OldItems null, so the loop is guarded against
            // that case.
            if ( e.OldItems != null )
            {
               foreach ( var oldItem in e.OldItems )
               {
                  if ( oldItem is PLCLibraryItem plcItem )
                     plcItem.DoubleClickEvent -= OnItemDoubleClick;
               }
            }
         }
            
      }

      /// <summary>
      /// 捕获双击事件，传递给左边的工具箱
      /// </summary>
      /// <param name="e"></param>
      private void OnItemDoubleClick( PLCLibraryItem e )
      {
         // Passes the clicked child itself, not this item, on to the base class handler.
         OnDoubleClickHander( e );
      }
   }
}
