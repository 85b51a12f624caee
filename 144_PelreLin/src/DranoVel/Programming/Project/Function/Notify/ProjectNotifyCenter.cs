/*
 * Relays changes in a programming project to subscribers through its own events. The constructor
 * subscribes to the project's ProjectModified event, its DUT list, its global worksheet list and
 * its three POU lists. When items arrive through Add notifications, name-change and
 * PropertyChanged handlers are attached to them, and the center subscribes to their nested
 * variable lists, so later renames, property edits, additions and removals surface as VarModified,
 * VariableModified, VarAddRemove, DutModified, FbModified and the other events. The constructor
 * does not walk items already in those lists; handlers are attached only as items are added. A
 * rename of a DUT, function block or function raises TypeObjectModified, which the center also
 * handles itself by passing the old and new type names to every global and POU variable worksheet.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public class ProjectNotifyCenter
    {
        /// <summary>
        /// Set once in the constructor; TryChangeVaribleDerivedType reads the global worksheet list
        /// and the three POU lists through it.
        /// </summary>
        private ProgrammingProject project;
        #region 事件
        /// <summary>
        /// 该事件关于项目是否被修改
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// 关于变量名发生的变化的事件
        /// </summary>
        public event EventHandler<VarModifiedEventArgs> VarModified;

        /// <summary>
        /// 关于变量其他属性（Describe,FieldType..）发生的变化的事件
        /// </summary>
        public event EventHandler<VariableModifiedEventArgs> VariableModified;

        /// <summary>
        /// 变量删除
        /// </summary>
        public event EventHandler VariableDeleted;

        /// <summary>
        /// 创建数据类型名、FB名、函数名修改的 event
        /// </summary>
        public event EventHandler<TypeObjectModifiedEventArgs> TypeObjectModified;

        /// <summary>
        ///     DUT修改
        /// </summary>
        public event EventHandler<DutModifiedEventArgs> DutModified;

        /// <summary>
        ///     函数修改
        /// </summary>
        public event EventHandler<FbModifiedEventArgs> FunctionModified;

        /// <summary>
        ///     功能块修改
        /// </summary>
        public event EventHandler<FbModifiedEventArgs> FbModified;

        /// <summary>
        /// 变量添加、删除
        /// </summary>
        public event EventHandler<VarAddRemoveEventArgs> VarAddRemove; 
        #endregion

        #region 构造函数

        /// <summary>
        /// The project's DutManager, GlobalVarManager and PouManager must already exist, or these
        /// subscriptions throw. The center subscribes to its own TypeObjectModified first, so
        /// TryChangeVaribleDerivedType runs before any handler added later, because multicast
        /// delegates run in subscription order.
        /// </summary>
        public ProjectNotifyCenter(ProgrammingProject project)
        {
            this.project = project;
            this.project.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(this.ProjectModifiedTrigger);
            this.project.DutManager.DataTypeList.CollectionChanged += this.DutListCollectionChanged;
            this.project.GlobalVarManager.GlobalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetListCollectionChanged;
            // One handler serves all three POU lists; it branches on each POU's PouType, not on
            // which list raised the change.
            this.project.PouManager.GetProgramPouList().CollectionChanged += this.PouListCollectionChanged;
            this.project.PouManager.GetFbPouList().CollectionChanged += this.PouListCollectionChanged;
            this.project.PouManager.GetFunctionPouList().CollectionChanged += this.PouListCollectionChanged;
            //类型名（数据类型/DUT,功能块/FB,函数/FUNCTION)变化后再改变变量的数据类型为此类型的变量
            this.TypeObjectModified += this.TryChangeVaribleDerivedType;
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// Forwards the project's sender and arguments unchanged, so subscribers see the project as
        /// sender.
        /// </summary>
        private void ProjectModifiedTrigger(object sender, ProjectModifiedEventArgs args)
        {
            if (ProjectModified != null)
                ProjectModified(sender, args);
        }
        #region 弱事件

        /// <summary>
        /// A null POU is ignored. Every variable reached here is tagged Scope.Local, including SFC
        /// action and transition variables.
        /// </summary>
        private void AttachWeakEventVariablesInPou(POU pou)
        {
            if (pou != null)
            {
                //变量
                var localVariableWorksheet = pou.PouInterface.GetVarWorkSheet();
                foreach (Variable variable in localVariableWorksheet.VariableWorkSheet)
                {
                    this.AttachWeakEventVariableBinding(variable, Scope.Local);
                }

                //若为SFC语言，还需要添加Action和transition的变量
                if (pou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC)
                {
                    //Action变量
                    foreach (Variable sfcActionInfo in pou.ActionManager.ActionVarList)
                    {
                        this.AttachWeakEventVariableBinding(sfcActionInfo, Scope.Local);
                    }
                    //Transition变量
                    foreach (Variable sfcTransInfo in pou.TransitionManager.TransVarList)
                    {
                        this.AttachWeakEventVariableBinding(sfcTransInfo, Scope.Local);
                    }
                }
            }
        }
        /// <summary>
        /// Makes two subscriptions per variable. Name changes route to VarNameChanged with the
        /// captured scope and variable. The lambda reaches the center only through its Listener
        /// argument and does not capture this. PropertyChanged is attached by event-name string and
        /// routes to Variable_PropertyChanged.
        /// </summary>
        private void AttachWeakEventVariableBinding(Variable variable, Scope scope)
        {
            GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(variable,
                    (source, eventHandler) => source.VariableNameChanged += eventHandler,
                    (source, eventHandler) => source.VariableNameChanged -= eventHandler,
                    this,
                    (Listener, sender, eventArgs) => { Listener.VarNameChanged(scope, variable, sender, eventArgs); });

            PelreLin.DranoVel.UIFramework.UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(variable,
                                "PropertyChanged",
                                Variable_PropertyChanged);
        }
        /// <summary>
        /// Same bindings as AttachWeakEventVariableBinding, written inline with Scope.Global. A
        /// null worksheet is ignored.
        /// </summary>
        private void AttachWeakEventVariablesInGlobalVarWorkSheet(GlobalVarWorkSheet worksheet)
        {
            if (worksheet != null)
            {
                foreach (Variable variable in worksheet.VariableWorkSheet)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(variable,
                        (source, eventHandler) => source.VariableNameChanged += eventHandler,
                        (source, eventHandler) => source.VariableNameChanged -= eventHandler,
                        this,
                        (Listener, sender, eventArgs) => { Listener.VarNameChanged(Scope.Global, variable, sender, eventArgs); });

                    PelreLin.DranoVel.UIFramework.UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(variable,
                                    "PropertyChanged",
                                    Variable_PropertyChanged);
                }
            }
        }
        /// <summary>
        /// The sender is converted with as, so a sender that is not a Variable puts null into the
        /// arguments. PropertyName is copied so subscribers can tell which property changed.
        /// </summary>
        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            VariableModifiedEventArgs variablemodifiedeventargs = new VariableModifiedEventArgs(sender as Variable, e.PropertyName);
            if (VariableModified != null)
                VariableModified(sender, variablemodifiedeventargs);
        }
        /// <summary>
        /// Raised once for each variable removed from a local or global variable list. The removed
        /// variable is the sender, and no further arguments are passed.
        /// </summary>
        private void Variable_Deleted(object sender)
        {
            if (VariableDeleted != null)
                VariableDeleted(sender, EventArgs.Empty);
        }

        #endregion

        #region DUT CollectionChanged
        /// <summary>
        /// Handles only Add and Remove; Replace, Move and Reset raise nothing. DutModified carries
        /// the list as sender and the action, so subscribers can tell additions from removals.
        /// </summary>
        private void DutListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DataType dutInfo in e.NewItems)
                {
                    // Later renames of this DUT become TypeObjectModified with
                    // TypeObjectScope.Dut, and that event drives the derived-type update in
                    // TryChangeVaribleDerivedType.
                    GenericWeakEventHandler.Register<DataType, ProjectNotifyCenter, NameChangedEventArgs>(dutInfo,
                        (source, eventHandler) => source.DutNameChanged += eventHandler,
                        (source, eventHandler) => source.DutNameChanged -= eventHandler,
                        this,
                        (Listener, sender1, eventArgs) => { Listener.TypeObjectNameChanged(TypeObjectScope.Dut, sender1, eventArgs); });
                    DutModifiedEventArgs datatypeinfomodifiedeventargs = new DutModifiedEventArgs(dutInfo, e.Action);
                    if (DutModified != null)
                    {
                        DutModified(sender, datatypeinfomodifiedeventargs);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object o in e.OldItems)
                {
                    // The direct cast throws InvalidCastException if a removed item is not a
                    // DataType.
                    DutModifiedEventArgs datatypeinfomodifiedeventargs = new DutModifiedEventArgs((DataType)o, e.Action);
                    if (DutModified != null)
                    {
                        DutModified(sender,
                                     datatypeinfomodifiedeventargs);
                    }

                }
            }

        }
        #endregion

        #region 功能块CollectionChanged

        /// <summary>
        /// On Add, the POU's variables get bindings. Function blocks and functions also get a
        /// rename handler and raise FbModified or FunctionModified, and the center then subscribes
        /// to the POU's variable lists. Program POUs get variable bindings and list subscriptions
        /// but raise no event. Remove only unsubscribes. A Reset that carries OldItems raises the
        /// events and unsubscribes.
        /// </summary>
        private void PouListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU pou in e.NewItems)
                {
                    //将新增的POU里的variable的weakeventhandler注册
                    this.AttachWeakEventVariablesInPou(pou);

                    // FbModifiedEventArgs serves both function blocks and functions; which event
                    // is raised is what tells them apart.
                    if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        GenericWeakEventHandler.Register<POU, ProjectNotifyCenter, NameChangedEventArgs>(pou,
                            (source, eventHandler) => source.PouNameChanged += eventHandler,
                            (source, eventHandler) => source.PouNameChanged -= eventHandler,
                            this,
                            (Listener, sender1, eventArgs) => { Listener.TypeObjectNameChanged(TypeObjectScope.FunctionBlock, sender1, eventArgs); });

                        FbModifiedEventArgs functionblockmodifiedeventargs = new FbModifiedEventArgs(pou, e.Action);
                        if (FbModified != null)
                        {
                            FbModified(sender, functionblockmodifiedeventargs);
                        }
                    }
                    else if (pou.PouType == PouType.FUNCTION)
                    {
                        GenericWeakEventHandler.Register<POU, ProjectNotifyCenter, NameChangedEventArgs>(pou,
                        (source, eventHandler) => source.PouNameChanged += eventHandler,
                        (source, eventHandler) => source.PouNameChanged -= eventHandler,
                        this,
                        (Listener, sender1, eventArgs) => { Listener.TypeObjectNameChanged(TypeObjectScope.Function, sender1, eventArgs); });

                        FbModifiedEventArgs functionblockmodifiedeventargs = new FbModifiedEventArgs(pou, e.Action);
                        if (FunctionModified != null)
                        {
                            FunctionModified(sender, functionblockmodifiedeventargs);
                        }
                    }

                    //监听POU中的局部变量表和SFC语言的actionlist、transitionlist

                    pou.GetVarWorkSheet().VariableWorkSheet.CollectionChanged += LocalVarListCollectionChanged;
                    // Action and transition lists are watched only for POUs whose language is SFC
                    // when they are added. The unsubscription paths test CodeLanguage in the same
                    // way.
                    if (pou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC)
                    {
                        pou.ActionManager.ActionVarList.CollectionChanged += this.ActionList_CollectionChanged;
                        pou.TransitionManager.TransVarList.CollectionChanged += this.TransVarList_CollectionChanged;
                    }
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removal raises neither FbModified nor FunctionModified; it only detaches the
                // list handlers added on Add.
                foreach (POU pou in e.OldItems)
                {
                    pou.GetVarWorkSheet().VariableWorkSheet.CollectionChanged -= LocalVarListCollectionChanged;
                    if (pou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC)
                    {
                        pou.ActionManager.ActionVarList.CollectionChanged -= this.ActionList_CollectionChanged;
                        pou.TransitionManager.TransVarList.CollectionChanged -= this.TransVarList_CollectionChanged;
                    }
                }
            }
            //删除工程和删除pou时，通知UI层删除页面
            else if (e.Action == NotifyCollectionChangedAction.Reset && e.OldItems != null)
            {
                // Runs only when the Reset notification carries the removed POUs in OldItems, so a
                // bare Reset with null OldItems skips this loop. Subscribers receive
                // NotifyCollectionChangedAction.Reset as the action.
                foreach (POU pou in e.OldItems)
                {
                    if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        FbModifiedEventArgs functionblockmodifiedeventargs = new FbModifiedEventArgs(pou, e.Action);
                        if (FbModified != null)
                        {
                            FbModified(sender, functionblockmodifiedeventargs);
                        }
                    }
                    else if (pou.PouType == PouType.FUNCTION)
                    {
                        FbModifiedEventArgs functionblockmodifiedeventargs = new FbModifiedEventArgs(pou, e.Action);
                        if (FunctionModified != null)
                        {
                            FunctionModified(sender, functionblockmodifiedeventargs);
                        }
                    }

                    pou.GetVarWorkSheet().VariableWorkSheet.CollectionChanged -= LocalVarListCollectionChanged;
                    if (pou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.SFC)
                    {
                        pou.ActionManager.ActionVarList.CollectionChanged -= this.ActionList_CollectionChanged;
                        pou.TransitionManager.TransVarList.CollectionChanged -= this.TransVarList_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Handles Add only. Transition variables that are removed raise no VariableDeleted or
        /// VarAddRemove.
        /// </summary>
        private void TransVarList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable variable in e.NewItems)
                {
                    this.AttachWeakEventVariableBinding(variable, Scope.Local);
                }
            }
        }

        /// <summary>
        /// Handles Add only, like the transition list. New action variables get the same
        /// local-scope bindings as worksheet variables.
        /// </summary>
        private void ActionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable variable in e.NewItems)
                {
                    this.AttachWeakEventVariableBinding(variable, Scope.Local);
                }
            }
        }

        #endregion

        /// <summary>
        /// An added worksheet has its existing variables bound and its variable list watched, so
        /// variables added to it later are bound in GlobalVarListCollectionChanged. Removal only
        /// stops watching that list.
        /// </summary>
        private void GlobalVarWorkSheetListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GlobalVarWorkSheet globalVarWorkSheet in e.NewItems)
                {
                    this.AttachWeakEventVariablesInGlobalVarWorkSheet(globalVarWorkSheet);
                    globalVarWorkSheet.VariableWorkSheet.CollectionChanged += GlobalVarListCollectionChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GlobalVarWorkSheet oldItem in e.OldItems)
                {
                    oldItem.VariableWorkSheet.CollectionChanged -= GlobalVarListCollectionChanged;
                }
            }
        }

        #region 变量名变化

        /// <summary>
        /// Raises VarModified only when the variable's IsNeedRefactoringRename flag is set. The
        /// arguments carry the scope and the old and new names.
        /// </summary>
        private void VarNameChanged(Scope scope, Variable variable, object sender, NameChangedEventArgs e)
        {
            VarModifiedEventArgs varmodifiedeventargs = new VarModifiedEventArgs(scope, variable, e.OldItem, e.NewItem);
            if (variable.IsNeedRefactoringRename)
            {
                VarModified?.Invoke(sender, varmodifiedeventargs);
            }

            // The flag is cleared whether or not the event was raised, so setting it covers one
            // rename only. Example: with the flag true, renaming A to B raises VarModified with
            // old A and new B. A later rename from B to C raises nothing unless the flag is set
            // again.
            variable.IsNeedRefactoringRename = false;
        }
        #endregion

        #region 变量所属的“类型类型对象”名字变化后，自动修改变量的数据类型

        /// <summary>
        /// Converts a DUT, function block or function rename into TypeObjectModified, keeping the
        /// renamed object as sender. The scope comes from the lambda that was registered for that
        /// object.
        /// </summary>
        private void TypeObjectNameChanged(TypeObjectScope scope, object sender, NameChangedEventArgs e)
        {
            TypeObjectModifiedEventArgs eventargs = new TypeObjectModifiedEventArgs(scope, e.OldItem, e.NewItem);

            TypeObjectModified?.Invoke(sender, eventargs);
        }

        /// <summary>
        /// Passes the old and new type names to each global worksheet and to the local worksheet of
        /// each program, function and function-block POU. For example, renaming a function block
        /// from Motor to Pump calls ChangeVariableDerivedType("Motor", "Pump") on all of them. The
        /// DUT list itself is not walked.
        /// </summary>
        private void TryChangeVaribleDerivedType(object sender, TypeObjectModifiedEventArgs e)
        {
            //更新全局表
            foreach (GlobalVarWorkSheet varWorksheet in project.GlobalVarManager.GlobalVarWorkSheetList)
            {
                varWorksheet.ChangeVariableDerivedType(e.OldObjectName, e.NewObjectName);
            }

            //更新程序类型POU的局部表中的变量
            foreach (POU pouinfo in project.PouManager.GetProgramPouList())
            {
                pouinfo.GetVarWorkSheet().ChangeVariableDerivedType(e.OldObjectName, e.NewObjectName);
            }

            //更新函数类型POU的局部表中的变量
            foreach (POU pouinfo in project.PouManager.GetFunctionPouList())
            {
                pouinfo.GetVarWorkSheet().ChangeVariableDerivedType(e.OldObjectName, e.NewObjectName);
            }

            //更新功能块类型POU的局部表中的变量
            foreach (POU pouinfo in project.PouManager.GetFbPouList())
            {
                pouinfo.GetVarWorkSheet().ChangeVariableDerivedType(e.OldObjectName, e.NewObjectName);
            }
        }

        #endregion

        #region Collection changed
        /// <summary>
        /// Add binds each new local variable and then raises VarAddRemove. Remove raises
        /// VariableDeleted and then VarAddRemove. In both cases the arguments are built from the
        /// scope, the variable's VarWorkSheetName and the variable. Other collection actions raise
        /// nothing.
        /// </summary>
        private void LocalVarListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable variable in e.NewItems)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(variable,
                        (source, eventHandler) => source.VariableNameChanged += eventHandler,
                        (source, eventHandler) => source.VariableNameChanged -= eventHandler,
                        this,
                        (Listener, sender1, eventArgs) => { Listener.VarNameChanged(Scope.Local, variable, sender1, eventArgs); });

                    PelreLin.DranoVel.UIFramework.UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(variable,
                                    "PropertyChanged",
                                    Variable_PropertyChanged);
                    
                    // The sender here is the center itself, whereas the list handlers above
                    // forward the collection as sender.
                    VarAddRemove?.Invoke(this, new VarAddRemoveEventArgs(Scope.Local,variable.VarWorkSheetName, variable));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable variable in e.OldItems)
                {
                    // VariableDeleted fires before VarAddRemove for each removed variable, so its
                    // subscribers run first.
                    Variable_Deleted(variable);
                    VarAddRemove?.Invoke(this, new VarAddRemoveEventArgs(Scope.Local, variable.VarWorkSheetName, variable));
                }
            }
        }
        /// <summary>
        /// Global counterpart of LocalVarListCollectionChanged, with the same Add and Remove order
        /// but Scope.Global in both the name-change binding and VarAddRemove.
        /// </summary>
        private void GlobalVarListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable variable in e.NewItems)
                {
                    GenericWeakEventHandler.Register<Variable, ProjectNotifyCenter, NameChangedEventArgs>(variable,
                        (source, eventHandler) => source.VariableNameChanged += eventHandler,
                        (source, eventHandler) => source.VariableNameChanged -= eventHandler,
                        this,
                        (Listener, sender1, eventArgs) => { Listener.VarNameChanged(Scope.Global, variable, sender1, eventArgs); });

                    PelreLin.DranoVel.UIFramework.UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<PropertyChangedEventArgs>(variable,
                                    "PropertyChanged",
                                    Variable_PropertyChanged);
                    VarAddRemove?.Invoke(this, new VarAddRemoveEventArgs(Scope.Global, variable.VarWorkSheetName, variable));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable variable in e.OldItems)
                {
                    Variable_Deleted(variable);
                    VarAddRemove?.Invoke(this, new VarAddRemoveEventArgs(Scope.Global, variable.VarWorkSheetName, variable));
                }                
            }
        }
        #endregion
        #endregion
    }
}
