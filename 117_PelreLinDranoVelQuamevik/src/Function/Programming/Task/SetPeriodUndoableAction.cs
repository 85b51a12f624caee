using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
   /// <summary>
   /// 設定週期Undo/Redo。
   /// </summary>
   public class SetPeriodUndoableAction : AbstractUndoableAction
   {
      /// <summary>
      /// Quamevik Task ViewModel
      /// </summary>
      private QuamevikIecTaskViewModel item;

      /// <summary>
      /// The new index of the selected interval.
      /// </summary>
      private int newSelectIntervalIndex;

      /// <summary>
      /// The old index of the selected interval.
      /// </summary>
      private int oldSelectIntervalIndex;

      /// <summary>
      /// Initializes a new instance of the <see cref="SetPeriodUndoableAction"/> class.
      /// </summary>
      /// <param name="item">The selected undo redo item list.</param>
      /// <param name="newSelectInterval">The new selected interval.</param>
      /// <param name="oldSelectInterval">The old selected interval.</param>
      public SetPeriodUndoableAction(QuamevikIecTaskViewModel item, Interval newSelectInterval, Interval oldSelectInterval)
      {
         // Indexes are looked up once here from the current item source, so the source must still
         // hold both intervals.
         this.item = item;
         this.newSelectIntervalIndex = item.SearchIntervalIndex(newSelectInterval);
         this.oldSelectIntervalIndex = item.SearchIntervalIndex(oldSelectInterval);
      }

      /// <summary>
      /// Execute method.
      /// </summary>
      protected override void ExecuteCore()
      {
         // Execute sets the selection without the IsExecuteUndoRedo flag, unlike undo, so the view
         // model treats it as a user change.
         this.item.IntervalSelectItem = (this.item.IntervalItemSource as System.Collections.ObjectModel.ObservableCollection<Interval>)[this.newSelectIntervalIndex];
      }

      /// <summary>
      /// UnExecute method.
      /// </summary>
      protected override void UnExecuteCore()
      {
         // The flag is raised only around the assignment and cleared right after, marking this
         // change as coming from undo.
         this.item.IsExecuteUndoRedo = true;
         this.item.IntervalSelectItem = (this.item.IntervalItemSource as System.Collections.ObjectModel.ObservableCollection<Interval>)[this.oldSelectIntervalIndex];
         this.item.IsExecuteUndoRedo = false;
      }
   }
}
