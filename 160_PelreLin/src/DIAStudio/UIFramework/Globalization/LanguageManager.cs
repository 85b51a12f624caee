/*
 * Holds the current UI culture for the MEF-imported language resources and looks strings up in
 * them. ChangeLanguage raises the start event, optionally sets the thread's UI culture, pushes the
 * culture into every resource, stores CurrentCulture, publishes a LanguageChangedMessage on the UI
 * thread, then raises LanguageChanged and the finish event. GetString asks the resources in order
 * and falls back to the key. KeepNonPrjLanguageChangedEvent snapshots the LanguageChanged
 * subscribers, and ClearPrjLanguageChangedEvent later removes every subscriber added since that
 * snapshot.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading;

namespace PelreLin.DIAStudio.UIFramework.Globalization
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILanguageManager))]
    public class LanguageManager : NotifyPropertyChanged, ILanguageManager
    {
        /// <summary>
        /// CurrentDecimalSeparator returns this only when the current thread's culture or number
        /// format is unavailable.
        /// </summary>
        private const string DEFAULT_CURRENT_DECIMAL_SEPARATOR = ".";
        private CultureInfo _currentCulture;

        private List<CultureInfo> supportedCultures;

        /// <summary>
        /// Filled by MEF; AddResource creates the list itself when it is still null.
        /// </summary>
        [ImportMany]
        private List<ILanguageResource> resources;

        /// <summary>
        /// 多语言事件订阅发布
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// 获取或设置语言资源文件
        /// </summary>
        public ILanguageResource[] Resources => resources.ToArray();

        #region ILanguageManager 成员

        /// <summary>
        /// 取得或设置当前使用的语系
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => _currentCulture;
            // Only this class and its subclasses can assign it. ChangeLanguage does so after the
            // resources are updated, through the base class's Set helper.
            protected set => Set(ref _currentCulture, value);
        }

        /// <summary>
        /// 非工程下事件
        /// </summary>
        private Delegate[] nonProjectInvocationList;

        /// <summary>
        /// Call this before project code subscribes: the snapshot marks which LanguageChanged
        /// handlers survive a later ClearPrjLanguageChangedEvent. With no subscribers the snapshot
        /// is null, and clearing then does nothing.
        /// </summary>
        public void KeepNonPrjLanguageChangedEvent()
        {
            nonProjectInvocationList = LanguageChanged?.GetInvocationList();
        }

        public void ClearPrjLanguageChangedEvent()
        {
            if (nonProjectInvocationList == null)
            {
                return;
            }
            Delegate[] invocationList = LanguageChanged?.GetInvocationList();
            if (invocationList == null)
            {
                return;
            }

            // The loop runs over a copy of the invocation list, so unsubscribing inside it is
            // allowed. Array.IndexOf uses delegate equality, so a handler with the same target and
            // method as a snapshotted one is kept.
            foreach (Delegate de in invocationList)
            {
                if (Array.IndexOf(nonProjectInvocationList, de) == -1)
                {
                    object obj = de.GetType().GetProperty("Method").GetValue(de, null);
                    var name = (string)obj.GetType().GetProperty("Name").GetValue(obj, null);
                    LanguageChanged -= de as EventHandler;
                }
            }
        }

        /// <summary>
        /// 更换语系事件/语言切换开始回调
        /// </summary>
        public event EventHandler LanguageChangedRaiseEventStart;

        /// <summary>
        /// 更换语系事件
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// 更换语系事件/语言切换结束回调
        /// <remarks>如果要禁止语言切换时触发逻辑的事件，只需要订阅一个该事件即可（优先级）</remarks>
        /// </summary>
        public event EventHandler LanguageChangedRaiseEventFinish;
        /// <summary>
        /// 设置或取得支援得语系
        /// </summary>
        public List<CultureInfo> SupportedCultures
        {
            get => supportedCultures;
            set
            {
                if (supportedCultures != value)
                {
                    supportedCultures = value;
                }
            }
        }

        public string CurrentDecimalSeparator
        {
            get
            {
                if (Thread.CurrentThread != null
                    && Thread.CurrentThread.CurrentCulture != null
                    && Thread.CurrentThread.CurrentCulture.NumberFormat != null)
                {
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                }

                return DEFAULT_CURRENT_DECIMAL_SEPARATOR;
            }
        }


        //方案2实现各个模块的订阅发布 （推荐使用）
        internal IEventAggregator EventAggregator
        {
            get
            {
                // Resolved lazily from the IoC container. If that throws, a private
                // EventAggregator is created and cached, so later messages reach only its own
                // subscribers.
                if (eventAggregator == null)
                {
                    try
                    {
                        eventAggregator = IoC.Get<IEventAggregator>();
                    }
                    catch (Exception)
                    {
                        eventAggregator = new EventAggregator();
                    }
                }
                return eventAggregator;
            }
        }



        public LanguageManager()
        {
            SupportedCultures = new List<CultureInfo>();

            // Adds one CultureInfo per LanguageType value, in the order Enum.GetValues returns
            // them.
            foreach (LanguageType type in Enum.GetValues(typeof(LanguageType)))
            {
                SupportedCultures.Add(type.ToCultureInfo());
            }
        }

        public void ChangeLanguage(string language, bool ischangeThreadUICulture = true)
        {
            // A request for the current culture's exact name returns before any event fires. The
            // comparison is case-sensitive, so "zh-cn" against a current "zh-CN" proceeds.
            if (CurrentCulture?.Name == language)
            {
                return;
            }

            LanguageChangedRaiseEventStart?.Invoke(this, null);
            

            // An unknown culture name throws CultureNotFoundException here, after the start event
            // has been raised but before any culture changes.
            CultureInfo cultureInfo = new CultureInfo(language);
            // Only the calling thread's UI culture changes; passing false leaves it alone, while
            // resources and CurrentCulture still switch.
            if (ischangeThreadUICulture)
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }

            // Resources switch before CurrentCulture and before any notification, so handlers
            // already read strings in the new language.
            Resources.Apply(item => item.CurrentCulture = cultureInfo);
            CurrentCulture = cultureInfo;

            //方案2实现各个模块的订阅发布 （推荐使用）
            EventAggregator.Publish(new LanguageChangedMessage(), Execute.OnUIThread);

            LanguageChanged?.Invoke(this, null);

            LanguageChangedRaiseEventFinish?.Invoke(this, null);
        }

        public void ChangeLanguage(LanguageType type)
        {
            ChangeLanguage(type.ToCultureInfo().Name);
        }



        /// <summary>
        /// Example: " BOP_File " is trimmed to "BOP_File", and the first resource returning a
        /// non-empty string wins; if none does, the trimmed key comes back. An all-whitespace name
        /// returns an empty string.
        /// </summary>
        public string GetString(string name)
        {
            string value = string.Empty;
            name = name.Trim();

            if (!string.IsNullOrEmpty(name))
            {
                foreach (var item in Resources)
                {
                    value = item.GetString(name);
                    if (!string.IsNullOrEmpty(value))
                    {
                        break;
                    }
                }

                if (string.IsNullOrEmpty(value))
                {
                    value = name;
                }
            }

            return value;
        }

        /// <summary>
        /// 依据Key取得目前语系中的字串   （录入多语言 ， 新增一个带基础语言的get方法用)
        /// </summary>
        /// <param name="name">要取得语系字串的键值</param>
        /// <param name="baseName">ILanguageResource 的BaseName <see cref="ILanguageResource.BaseName"/></param>
        /// <returns>语系字串</returns>
        public string GetString(string name, string baseName)
        {
            string value = string.Empty;

            // Only resources whose BaseName equals baseName, ignoring case, are asked. The name is
            // not trimmed here, and with no match it is returned unchanged.
            foreach (var item in Resources)
            {
                if (string.Compare(item.BaseName, baseName, true) == 0)
                {
                    value = item.GetString(name);
                    if (!string.IsNullOrEmpty(value))
                    {
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(value))
                value = name;

            return value;
        }
        #endregion

        /// <summary>
        /// 新增资源语言包
        /// </summary>
        public void AddResource(ILanguageResource resource)
        {
            // Covers calls made before MEF has filled the field.
            if (resources == null)
            {
                resources = new List<ILanguageResource>();
            }

            resources.Add(resource);
        }
    }
}
