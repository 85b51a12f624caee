/*
 * Collects error, warning and info messages into one observable collection per ErrorListType, each
 * keyed by an ErrorListTypeData built in the constructor. Every added item also goes into the
 * PreCompilerAndCompiler collection, which thus serves as the combined view. SelectTypeData picks
 * which collection showitems points at, and the counts, Items and the flag-filtered FilteredItems
 * all read that one collection. Each Add on any collection logs the new items, raises
 * FilteredItems and moves FocusItem to the last visible item; AddItem with details also raises
 * ActivateLayout so the panel is brought forward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IErrorListManager))]
    public class ErrorListManager : Mvvm.ViewModelBase, IErrorListManager
    {
        /// <summary>
        /// Keys are the ErrorListTypeData objects exposed as TypeSources, so lookups by enum value
        /// go through GetTypeData.
        /// </summary>
        private readonly Dictionary<ErrorListTypeData, UIObservableCollection<IErrorListItem>> items;
        /// <summary>
        /// Points at one of the collections in items, chosen by SelectTypeData; it is assigned in
        /// the constructor before any count or filter reads it.
        /// </summary>
        private UIObservableCollection<IErrorListItem> showitems;



        /// <summary>
        /// 焦點改變
        /// </summary>
        public IErrorListItem FocusItem
        {
            get { return GetProperty(() => FocusItem); }
            set { SetProperty(() => FocusItem, value); }
        }

        /// <summary>
        /// 顯示的工程
        /// </summary>
        public ErrorListType SelectCompilerType
        {
            // A plain field with no change notification; what is shown is chosen through
            // SelectTypeData, not this value.
            get { return this.selectCompilerType; }
            set { this.selectCompilerType = value; }
        }

        public ErrorListTypeData SelectTypeData
        {
            get { return GetProperty(() => SelectTypeData); }
            // OnSelectedTypeData is passed as the change callback; it repoints showitems and
            // raises FilteredItems.
            set { SetProperty(() => SelectTypeData, value, OnSelectedTypeData); }

        }
        public IEnumerable<ErrorListTypeData> TypeSources
        {
            get
            {
                return this.items.Keys;
            }
        }


        /// <summary>
        /// 顯示錯誤資訊
        /// </summary>
        public bool IsShowErrors
        {
            get { return this.isShowErrors; }
            set
            {
                // FilteredItems is raised by hand because it is computed from these flags and has
                // no stored value that would notify on its own.
                SetProperty(ref this.isShowErrors, value, () => IsShowErrors);
                RaisePropertyChanged(() => FilteredItems);
            }
        }
        /// <summary>
        /// 顯示提示
        /// </summary>
        public bool IsShowInfos
        {
            get { return this.isShowInfos; }
            set
            {
                SetProperty(ref this.isShowInfos, value, () => IsShowInfos);
                RaisePropertyChanged(() => FilteredItems);
            }
        }

        /// <summary>
        /// 顯示警告
        /// </summary>
        public bool IsShowWarnings
        {
            get { return this.isShowWarnings; }
            set
            {
                SetProperty(ref this.isShowWarnings, value, () => IsShowWarnings);
                RaisePropertyChanged(() => FilteredItems);
            }
        }


        /// <summary>
        /// 問題清單的項目個數
        /// </summary>
        public int ErrorItemCount
        {
            // Counts cover the whole selected collection and ignore the show flags, so unticking
            // errors leaves ErrorItemCount unchanged.
            get { return showitems.Count(x => x.ItemType == ErrorListItemType.Error); }
        }

        /// <summary>
        /// 警告清單的項目個數
        /// </summary>
        public int WarningItemCount
        {
            get { return showitems.Count(x => x.ItemType == ErrorListItemType.Warning); }
        }

        /// <summary>
        /// 訊息清單的項目個數
        /// </summary>
        public int InfoItemCount
        {
            get { return showitems.Count(x => x.ItemType == ErrorListItemType.Info); }
        }
        /// <summary>
        /// 項目清單
        /// </summary>
        public Caliburn.Micro.IObservableCollection<IErrorListItem> Items
        {
            get { return showitems; }

        }

        public IEnumerable<IErrorListItem> FilteredItems
        {
            get
            {
                // The result is a deferred LINQ query over showitems, recomputed on every
                // enumeration. With IsShowWarnings false and the others true, a list of Error,
                // Warning, Info yields Error, Info.
                IEnumerable<IErrorListItem> filteredList = showitems.AsEnumerable();

                if (!IsShowErrors)
                {
                    filteredList = filteredList.Where(x => x.ItemType != ErrorListItemType.Error);
                }

                if (!IsShowWarnings)
                {
                    filteredList = filteredList.Where(x => x.ItemType != ErrorListItemType.Warning);
                }

                if (!IsShowInfos)
                {
                    filteredList = filteredList.Where(x => x.ItemType != ErrorListItemType.Info);
                }
                return filteredList;
            }
        }

        public event EventHandler<ErrorListEventArgs> ActivateLayout;



        private bool isShowErrors = true;
        private bool isShowInfos = true;
        private bool isShowWarnings = true;

        private ErrorListType selectCompilerType = ErrorListType.Compiler;


        public ErrorListManager()
        {
            this.items = new Dictionary<ErrorListTypeData, UIObservableCollection<IErrorListItem>>();
            // Enum.GetValues gives one entry per ErrorListType value, so every value,
            // PreCompilerAndCompiler included, gets its own collection hooked to the shared Add
            // handler.
            foreach (ErrorListType t in Enum.GetValues(typeof(ErrorListType)))
            {
                UIObservableCollection<IErrorListItem> item = new UIObservableCollection<IErrorListItem>();
                item.CollectionChanged += Items_CollectionChanged;
                this.items.Add(new ErrorListTypeData(t), item);
            }
            // Assigning SelectTypeData here, through its callback, is what gives showitems its
            // first collection.
            this.SelectTypeData = this.items.Keys.First();
        }

        public void AddItem(ErrorListType compilerType, ErrorListItemType itemType, string description, string program, string position, string errorCode, int? line = null, int? column = null, int? row = null, Action onClick = null)
        {
            IErrorListItem item = new ErrorListItem(compilerType: compilerType, itemType: itemType, description: description, program: program, position: position, errorCode: errorCode, line: line, column: column, row: row, onClick: onClick);
            AddItem(item);
            
            // ActivateLayout is raised later at Background priority on the application dispatcher,
            // so handlers run after higher-priority dispatcher work; this needs a running
            // Application.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                ShowLayout();
            }));          
        }
        public void AddItem(IErrorListItem item)
        {
            ErrorListTypeData typeData = GetTypeData(item.CompilerType);
            if (typeData != null)
            {
                // The item enters its own type's collection and the combined one; each Add fires
                // Items_CollectionChanged, so the item is logged once per collection it enters.
                items[typeData].Add(item);
                items[GetTypeData(ErrorListType.PreCompilerAndCompiler)].Add(item);
            }
        }
        /// <summary>
        /// Null input is ignored; otherwise items are added one by one, each raising its own
        /// collection notifications.
        /// </summary>
        public void AddRange(IEnumerable<IErrorListItem> items)
        {
            if (items != null)
            {
                IEnumerator<IErrorListItem> enumerator = items.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    this.AddItem(enumerator.Current);
                }
            }
        }

        public void ClearItems()
        {
            foreach (var item in items)
            {
                item.Value.Clear();
            }
            // Needed because Items_CollectionChanged only acts on Add notifications, so a clear
            // does not refresh FilteredItems by itself.
            RaisePropertyChanged("FilteredItems");
        }

        public void ClearItems(ErrorListType compilerType)
        {
            var type = GetTypeData(compilerType);
            if (type != null)
            {
                // Only this type's collection is emptied; copies of its items in the combined
                // PreCompilerAndCompiler collection stay.
                items[type].Clear();
                RaisePropertyChanged("FilteredItems");
            }
        }

        private void LogItem(IEnumerable<IErrorListItem> items)
        {
            foreach (var item in items)
            {
                // Every new item is written at Error level, whatever its ItemType.
                LogService.Error(LogText(item));
            }
        }

        private string LogText(IErrorListItem item)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Produces a blank line, then "[Type] ...", "[Description] ...", "[Program] ...", plus
            // [Line], [Column] and [Row] lines only for those that have a value.
            builder.AppendLine("");
            builder.AppendLine("[Type] " + item.ItemType.GetDescription());
            builder.AppendLine("[Description] " + item.Description);
            builder.AppendLine("[Program] " + item.Program);

            if (item.Line != null)
            {
                builder.AppendLine("[Line] " + item.Line.ToString());
            }
            if (item.Column != null)
            {
                builder.AppendLine("[Column] " + item.Column.ToString());
            }
            if (item.Row != null)
            {
                builder.AppendLine("[Row] " + item.Row.ToString());
            }
            return builder.ToString();
        }


        public void ShowLayout()
        {
            // Raised with null event args, unlike the overload below, which sends a null sender
            // and the requested type.
            ActivateLayout?.Invoke(this, null);
        }
        public void ShowLayout(ErrorListType Type)
        {
            ActivateLayout?.Invoke(null, new ErrorListEventArgs(Type));
        }

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var newItems = e.NewItems.OfType<IErrorListItem>();
                LogItem(newItems);
                RaisePropertyChanged(() => FilteredItems);
                // FocusItem becomes the last item still visible under the show flags, or null if
                // none is.
                FocusItem = FilteredItems.LastOrDefault();
            }
        }

        /// <summary>
        /// Attaches the handler to every per-type collection, so it hears changes in any of them,
        /// not only the selected one.
        /// </summary>
        public void RegisterCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventHandler action)
        {
            foreach (var item in items)
            {
                item.Value.CollectionChanged += action;
            }
        }

        private void CompilerSeletor(ErrorListTypeData compilerType)
        {
            showitems = items[compilerType];
            RaisePropertyChanged(() => FilteredItems);
        }
        private void OnSelectedTypeData()
        {
            CompilerSeletor(SelectTypeData);
        }

        private ErrorListTypeData GetTypeData(ErrorListType type)
        {
            // First throws if no key has that value; since the constructor creates a key for every
            // enum value, any defined ErrorListType finds one.
            return items.Keys.Where((key) => key.Value == type).First();
        }
    }
}
