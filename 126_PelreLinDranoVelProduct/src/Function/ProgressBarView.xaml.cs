/*
 * A progress window that follows a tree of transmission items and reports each one's progress and
 * result. The constructor resets every item and its descendants, subscribes to their
 * PropertyChanged events, and counts all nodes into _itemCount. Item_PropertyChanged then moves
 * the percentage forward on progress changes and sorts items into the completed and aborted grids
 * on result changes. Once every node has a result, CompletedSetting adds count summaries to both
 * grids and enables the OK button. Dispose unsubscribes from every node; it runs on Unloaded and
 * from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.Product.Function
{
  /// <summary>
  /// ProgressBarView.xaml 的互動邏輯
  /// </summary>
  public sealed partial class ProgressBarView : DXWindow, IDisposable, INotifyPropertyChanged
  {
    /// <summary>
    /// Running percentage as a double; each finished node adds 100 / _itemCount, so rounding never
    /// builds up in Percentage.
    /// </summary>
    private double _accumulated;

    private string _currentItem;

    private bool _isDisposed;

    /// <summary>
    /// Total count of nodes, roots and descendants alike, set once in the constructor; it is both
    /// the divisor for progress and the target for both counters.
    /// </summary>
    private readonly int _itemCount;

    private int _percentage;
    /// <summary>
    /// _progressTimes counts Completed and Aborted events and _resultTimes counts Success and
    /// Failure events; each stops growing at _itemCount.
    /// </summary>
    private int _progressTimes;
    private int _resultTimes;

    public string CurrentItem
    {
      get
      {
        return _currentItem;
      }

      set
      {
        _currentItem = value;
        RaisePropertyChanged("CurrentItem");
      }
    }

    public IList<ITransmissionStatus> HandleItems { get; }

    public int Percentage
    {
      get
      {
        return _percentage;
      }

      set
      {
        _percentage = value;
        RaisePropertyChanged("Percentage");
      }
    }

    /// <summary>
    /// Plain lists raise no change notifications, so each grid is rebound whenever one of these
    /// lists grows.
    /// </summary>
    private readonly IList<ITransmissionStatus> _failureItems = new List<ITransmissionStatus>();
    private readonly IList<ITransmissionStatus> _successItems = new List<ITransmissionStatus>();

    public ProgressBarView(IList<ITransmissionStatus> handleList)
    {
      Title = PelreLin.DranoVel.Localization.Resources.Language.BOP_DOWNLOAD_PROGRESS;
      Height = 400;
      Width = 500;
      Owner = Application.Current.MainWindow;
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
      ShowIcon = false;

      this._accumulated = 0;
      this.Percentage = 0;
      this._progressTimes = 0;
      this._resultTimes = 0;
      this.CurrentItem = string.Empty;

      this.HandleItems = handleList;

      // Items are reset and subscribed before the count is taken, so _itemCount is still zero
      // while the handler may be attached.
      foreach (var transmissionStatus in handleList)
      {
        this.AddItemEvent(transmissionStatus);
      }

      this._itemCount = 0;

      // Example: one root with two children gives _itemCount 3.
      for (var i = 0; i < this.HandleItems.Count; i++)
      {
        this.CountItemNumber(this.HandleItems[i], ref this._itemCount);
      }

      this.InitializeComponent();
    }

    ~ProgressBarView()
    {
      this.Dispose();
    }

    /// <summary>
    /// The flag turns later calls into no-ops, so Unloaded and the finalizer can both call this.
    /// </summary>
    public void Dispose()
    {
      if (this._isDisposed)
      {
        return;
      }

      foreach (var transmissionStatus in this.HandleItems)
      {
        this.RemoveItemEvent(transmissionStatus);
      }

      this._isDisposed = true;
      GC.SuppressFinalize(this);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void AddItemEvent(ITransmissionStatus item)
    {
      // The statuses are reset before the handler is attached, so these resets are never counted
      // as progress or results.
      item.ProgressStatus = ProgressStatus.None;
      item.ResultStatus = ResultStatus.None;

      item.PropertyChanged += this.Item_PropertyChanged;
      for (var i = 0; i < item.ChildItemCount; i++)
      {
        this.AddItemEvent(item.GetTransChildItem(i));
      }
    }

    private void CountItemNumber(ITransmissionStatus item, ref int num)
    {
      num++;
      for (var i = 0; i < item.ChildItemCount; i++)
      {
        this.CountItemNumber(item.GetTransChildItem(i), ref num);
      }
    }

    private void CompletedSetting()
    {
      this.CurrentItem = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");

      this.GridCompleted.TotalSummary.Clear();
      this.GridCompleted.TotalSummary.Add(new GridSummaryItem
      {
        FieldName = "Name",
        SummaryType = DevExpress.Data.SummaryItemType.Count,
        DisplayFormat = "Total: {0}"
      });

      this.GridAborted.TotalSummary.Clear();
      this.GridAborted.TotalSummary.Add(new GridSummaryItem
      {
        FieldName = "Name",
        SummaryType = DevExpress.Data.SummaryItemType.Count,
        DisplayFormat = "Total: {0}"
      });

      this.OkButton.IsEnabled = true;
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var data = sender as ITransmissionStatus;
      if (data is null)
      {
        return;
      }

      switch (e.PropertyName)
      {
        case "ProgressStatus":
          // Events that arrive after every node is counted are ignored. With zero nodes this
          // returns at once (0 >= 0), so the division below is never reached.
          if (this._progressTimes >= this._itemCount)
          {
            break;
          }

          const double completedWeight = 100;
          const double abortedWeight = 100;

          switch (data.ProgressStatus)
          {
            case ProgressStatus.Begin:
              this.CurrentItem = data.Name;
              break;
            case ProgressStatus.Completed:

              // Example with 3 nodes: each node adds 33.33. After two Completed events, 66.67
              // floors to 66; the Aborted branch would round it to 67. The sum after the third can
              // be 99.99, so the final step sets 100 directly.
              this._accumulated += completedWeight / this._itemCount;
              this.Percentage = (int)Math.Floor(this._accumulated);
              this.CurrentItem = data.Name;
              this._progressTimes += 1;

              if (this._itemCount == this._progressTimes)
              {
                this.Percentage = 100;
              }

              break;
            case ProgressStatus.Aborted:
              this._accumulated += abortedWeight / this._itemCount;
              this.Percentage = (int)Math.Round(this._accumulated, 0);
              this.CurrentItem = data.Name;
              this._progressTimes += 1;
              if (this._itemCount == this._progressTimes)
              {
                this.Percentage = 100;
              }

              break;
            case ProgressStatus.Running:

              break;
          }

          break;
        case "ResultStatus":
          // Once every node has a result, any further result event only reapplies the completion
          // settings.
          if (this._resultTimes >= this._itemCount)
          {
            this.CompletedSetting();
            return;
          }

          switch (data.ResultStatus)
          {
            case ResultStatus.Failure:
              this._failureItems.Add(data);
              // ItemsSource is cleared and then reassigned so the grid reads the updated list
              // again.
              this.GridAborted.DataContext = null;
              this.GridAborted.ItemsSource = null;
              this.GridAborted.DataContext = this;
              this.GridAborted.ItemsSource = this._failureItems;
              this._resultTimes += 1;
              break;
            case ResultStatus.Success:
              this._successItems.Add(data);
              this.GridCompleted.DataContext = null;
              this.GridCompleted.ItemsSource = null;
              this.GridCompleted.DataContext = this;
              this.GridCompleted.ItemsSource = this._successItems;
              this._resultTimes += 1;
              break;
          }

          // This is checked after the current item is counted, so the last result shows the
          // summaries and enables OK at once.
          if (this._resultTimes >= this._itemCount)
          {
            this.CompletedSetting();
          }

          break;
      }
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
      // Owner was set to the application's main window in the constructor.
      this.Owner.Activate();
    }

    private void ProgressBarView_Unloaded(object sender, RoutedEventArgs e)
    {
      this.Dispose();
    }

    // This method is called by the Set accessor of each property.  
    // The CallerMemberName attribute that is applied to the optional propertyName  
    // parameter causes the property name of the caller to be substituted as an argument.  
    private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void RemoveItemEvent(ITransmissionStatus item)
    {
      // Unsubscribes the same nodes that AddItemEvent subscribed, by walking the same child
      // indices.
      item.PropertyChanged -= this.Item_PropertyChanged;
      for (var i = 0; i < item.ChildItemCount; i++)
      {
        this.RemoveItemEvent(item.GetTransChildItem(i));
      }
    }
  }
}
