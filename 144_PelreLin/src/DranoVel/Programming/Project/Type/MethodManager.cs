/*
 * Keeps the methods that belong to a POU, finds them by name or global id, and writes them as one
 * Methods XML element. A CollectionChanged handler on MethodList is where methods are bound to the
 * owner. Added methods get the owner, its namespace and a forwarding subscription to their
 * ProjectModified events. Removed methods lose that subscription and are disposed. List changes
 * and forwarded method changes both surface through this manager's ProjectModified event, and
 * Dispose empties the list before detaching the handler.
 */
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public class MethodManager : IDisposable
    {
        private bool _isDisposed = false;

        /// <summary>
        /// The owner is copied onto a method only when that method is added, so set Owner before
        /// adding methods; methods added earlier keep a null MethodOwner.
        /// </summary>
        private POU owner = null;
        public POU Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary> 成员方法集合 </summary>
        public ObservableCollection<Method> MethodList { get; } = new ObservableCollection<Method>();

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public MethodManager()
        {
            MethodList.CollectionChanged += MethodCollectionChanged;
        }

        ~MethodManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Name matching ignores case, and the first match in list order wins.
        /// </summary>
        public bool TryGetMethodByName(string name, out Method method)
        {
            foreach (var item in MethodList)
            {
                if (item.Name.EqualsIgnoreCase(name))
                {
                    method = item;
                    return true;
                }
            }

            method = null;
            return false;
        }

        public bool IsMethodExist(string name)
        {
            Method method = null;
            return TryGetMethodByName(name, out method);
        }

        public bool TryGetMethodByGlobalId(object globalId, out Method method)
        {
            // Each method's own GlobalId.Equals decides the match, so the comparison is by value
            // and not by reference.
            var methodList = MethodList?.Where(m => m.GlobalId.Equals(globalId));
            if (methodList.Any())
            {
                method = methodList.First();
                return true;
            }

            method = null;
            return false;
        }

        public bool IsMethodExist(object globalId)
        {
            Method method = null;
            return TryGetMethodByGlobalId(globalId, out method);
        }

        /// <summary> AddMethod 若pou中存在相同Name的Method，不做任何操作 </summary>
        /// <param name="method">Method</param>
        public void AddMethod(Method method)
        {
            if (!MethodList.Any(x => x.Name.EqualsIgnoreCase(method.Name)))
            {
                MethodList.Add(method);
            }
        }

        public void RemoveMethod(Method method)
        {
            // Methods are matched with == on GlobalId, while TryGetMethodByGlobalId compares with
            // Equals.
            MethodList.Remove(x => x.GlobalId == method.GlobalId);
        }

        public void RemoveMethodByName(string name)
        {
            MethodList.Remove(x => x.Name.EqualsIgnoreCase(name));
        }

        /// <summary> 输出编译XML信息到指定节点 </summary>
        /// <param name="source">指定节点</param>
        public void AppendCompileXml(XElement source)
        {
            if (MethodList.Count == 0)
            {
                return;
            }

            XElement methodXEle = new XElement(PLCopenXMLTag.Methods);
            foreach (var method in MethodList)
            {
                method.AppendXml(methodXEle);
            }

            source.Add(methodXEle);
        }

        /// <summary> 输出XML信息到指定节点 </summary>
        /// <param name="source">指定节点</param>
        public void AppendXml(XElement source)
        {
            if (MethodList.Count == 0)
            {
                return;
            }

            XElement methodXEle = new XElement(PLCopenXMLTag.Methods);
            foreach (var method in MethodList)
            {
                method.AppendXml(methodXEle);
            }

            source.Add(methodXEle);
        }

        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// This handler is the only place where methods are attached to or detached from the owner,
        /// so every path that adds to or removes from MethodList goes through it.
        /// </summary>
        private void MethodCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var addMethod in e.NewItems.OfType<Method>())
                    {
                        addMethod.MethodOwner = Owner;
                        addMethod.ProjectModified += ProjectModifiedEventHandler;
                        if (Owner != null)
                        {
                            addMethod.NameSpace = Owner.NameSpace;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removeMethod in e.OldItems.OfType<Method>())
                    {
                        // A method's owner and namespace are cleared only if it still points at
                        // this manager's owner, which leaves a method that was reassigned
                        // elsewhere untouched.
                        if (Owner != null && removeMethod.MethodOwner == Owner)
                        {
                            removeMethod.MethodOwner = null;
                            removeMethod.NameSpace = string.Empty;
                        }

                        removeMethod.ProjectModified -= ProjectModifiedEventHandler;
                        // Removal also disposes the method, so a removed Method should not be
                        // added back.
                        removeMethod.Dispose();
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // 将Replace拆开为remove+add
                    MethodCollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
                    MethodCollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
                    return;
                default:
                    break;
            }

            // This raises once per Add or Remove notification, after all items in it have been
            // processed.
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // The predicate matches every method. The handler is still attached at this point,
                // so any Remove notifications unhook and dispose each method before the handler is
                // removed.
                MethodList.Remove(x => true);
                MethodList.CollectionChanged -= MethodCollectionChanged;
                ProjectModified = null;
                Owner = null;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// The method's own sender is passed on rather than this manager, so listeners can tell
        /// which method changed.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }
    }
}
