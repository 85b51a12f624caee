/*
 * Shared status bar manager, exported through MEF, that owns the ordered list of status bar items.
 * Items come in through AddField or AddFields, and a collection-changed handler keeps a second
 * list of the BlankStatusBar items in step with the main one. The typed properties look up the
 * first item of a given subclass on each read, and GetField gives indexed access.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// CreationPolicy.Shared makes MEF hand the same instance to every importer of
    /// IStatusBarManager, so all callers edit one status bar.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(IStatusBarManager))]
    public class StatusBarManager : ViewModelBase, IStatusBarManager
    {
        #region 字段
        /// <summary>
        /// 状态栏显示集合
        /// </summary>
        private readonly UIObservableCollection<StatusBarItem> fields;

        /// <summary>
        /// 可调整大小的状态栏空白项集合。
        /// </summary>
        private readonly List<BlankStatusBar> blankFields;
        #endregion 字段

        /// <summary>
        /// 构造函数
        /// </summary>
        public StatusBarManager()
        {
            this.fields = new UIObservableCollection<StatusBarItem>();
            // Subscribed before anything is added, so later Add and Remove actions on fields are
            // mirrored into blankFields.
            this.fields.CollectionChanged += Fields_CollectionChanged;
            this.blankFields = new List<BlankStatusBar>();
        }

        #region 属性

        /// <summary>
        /// 状态栏显示集合
        /// </summary>
        public Caliburn.Micro.IObservableCollection<StatusBarItem> Fields
        {
            get { return this.fields; }
        }

        /// <summary>
        /// 可调整大小的状态栏空白项集合
        /// </summary>
        public IList<BlankStatusBar> BlankFields
        {
            get
            {
                // Returns the live list that Fields_CollectionChanged maintains; edits made
                // through this IList bypass that mirroring.
                return this.blankFields;
            }
        }

        /// <summary>
        /// 进度状态显示栏
        /// </summary>
        public ProgressStatusBar ProgressStatusBar
        {
            get
            {
                // Searched on every read; with no ProgressStatusBar in the collection the result
                // is null, and with several only the first in order is returned.
                var progressBarField = this.fields.OfType<ProgressStatusBar>();

                return progressBarField?.FirstOrDefault();
            }
        }

        /// <summary>
        /// 行列显示栏
        /// </summary>
        public PositionStatusBar PositionStatusBar
        {
            get
            {
                var positionBarfield = this.fields.OfType<PositionStatusBar>();
                return positionBarfield?.FirstOrDefault();
            }
        }

        /// <summary>
        /// 状态栏
        /// </summary>
        public Modules.StatusBar.StatusBar StatusBar
        {
            get
            {
                var statusBarfield = this.fields.OfType<Modules.StatusBar.StatusBar>();
                return statusBarfield?.FirstOrDefault();
            }
        }
        #endregion 属性

        #region 方法
        public StatusBarItem GetField(int index)
        {
            // An index at or beyond Count yields null instead of an exception; with three items,
            // GetField(3) returns null.
            if (this.fields.Count <= index)
            {
                return null;
            }

            return this.fields[index];
        }

        /// <summary>
        /// 增加状态栏显示项
        /// </summary>
        /// <param name="item"></param>
        public void AddField(StatusBarItem item)
        {
            this.fields.Add(item);
        }
        public void AddFields(IEnumerable<StatusBarItem> items)
        {
            // Whether these items reach blankFields depends on the collection raising Add events
            // for them.
            this.fields.AddRange(items);
        }
        #endregion 方法

        #region 事件
        /// <summary>
        /// 状态栏集合发生变化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Fields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; other actions such as Replace or Reset leave
            // blankFields unchanged, and items that are not BlankStatusBar fail the as-cast and
            // are skipped.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    var blankFileld = item as BlankStatusBar;
                    if (blankFileld != null)
                    {
                        this.blankFields.Add(blankFileld);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (object item in e.OldItems)
                {
                    var blankFileld = item as BlankStatusBar;
                    if (blankFileld != null)
                    {
                        this.blankFields.Remove(blankFileld);
                    }
                }
            }
        }
        #endregion 事件
    }
}
