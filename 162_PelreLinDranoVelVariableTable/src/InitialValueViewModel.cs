/*
 * Prepares a selected variable for initial-value editing. The constructor builds the variable's
 * child node tree and copies the stored initial value into each node's DefaultInitialValue,
 * recursing through arrays and structs. The single root node is exposed as the grid's item list.
 * The view binds the confirm, cancel and reset commands, and the view model raises Confirmed or
 * Cancel for whoever hosts the dialog. CreateNodeList must run before any values are copied,
 * because the array and struct helpers walk the ChildItems that it creates.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.InitialValue;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    public class InitialValueViewModel : ViewModelBase
    {
        public InitialValueViewModel(VariableModel selectVar)
        {
            this.initialValueList.Clear();
            var isInitialExpanded = true; //初始值及注释列中需要展开
            // Builds ChildItems with the nodes expanded. The array and struct steps below index
            // into these children, so this call has to come first.
            selectVar.CreateNodeList(isInitialExpanded);
            this.selectVar = selectVar;
            this.initialValueList.Add(selectVar);
            // The current InitialValue text becomes the starting default. The branches below
            // overwrite it only when the stored variable value has something to show.
            selectVar.DefaultInitialValue = selectVar.InitialValue.ToString();
            if (selectVar.Variable.InitialValue is SimpleValue)//单个值
            {
                //非数组
                if (!(selectVar.Variable.DataType is ArrayType))
                {
                    //枚举没有存储初值
                    if(selectVar.Variable.DataType is DerivedType)
                    {
                        // For a derived type, the default and the enum selection take the stored
                        // value only when an enum selection already exists and the stored value's
                        // text is non-empty.
                        if(!string.IsNullOrEmpty(selectVar.SelectedEnumInitialValue) && !string.IsNullOrEmpty(selectVar.Variable.InitialValue.ToString()))
                        {
                            selectVar.DefaultInitialValue = selectVar.Variable.InitialValue.ToString();
                            selectVar.SelectedEnumInitialValue = selectVar.Variable.InitialValue.ToString();
                        }
                    }
                    else
                    {
                        // For other non-array types, the stored text is copied only when it is
                        // non-empty; otherwise the earlier default stays.
                        if (!string.IsNullOrEmpty((selectVar.Variable.InitialValue as SimpleValue).Value))
                        {
                            selectVar.DefaultInitialValue = selectVar.Variable.InitialValue.ToString();
                        }
                    }
                }
            }
            else if (selectVar.Variable.InitialValue is ArrayValue)//数组
            {
                var arrayValue = selectVar.Variable.InitialValue as ArrayValue;
                this.SetArrayValueToNodeList(arrayValue);
            }
            else if (selectVar.Variable.InitialValue is StructValue)//结构体
            {
                var structValue = selectVar.Variable.InitialValue as StructValue;
                this.SetStructValueToNodeList(structValue, selectVar);
            }

            // The root is expanded after its values are set, so the grid shows its children at
            // once.
            selectVar.IsExpanded = true;
        }

        /// <summary>
        /// OnConfirm raises Confirmed with no arguments once PreCheckConfirm passes. OnCancel
        /// raises Cancel with this view model as the sender.
        /// </summary>
        public event Action Confirmed;

        public event EventHandler Cancel;

        private VariableModel selectVar;

        private ObservableCollection<VariableModel> initialValueList = new ObservableCollection<VariableModel>();
        public ObservableCollection<VariableModel> InitialValueList
        {
            get
            {
                return this.initialValueList;
            }
        }

        private object initialValueSelectRow;

        public object InitialValueSelectRow
        {
            get
            {
                return this.initialValueSelectRow;
            }
            set
            {
                this.SetProperty(ref this.initialValueSelectRow, value, () => this.InitialValueSelectRow);
            }
        }

        /// <summary>
        /// Bound to the grid's selected rows. ResetDefaultValueExecute casts each entry to
        /// VariableModel, and the reset command is enabled only while this collection holds at
        /// least one row.
        /// </summary>
        private ObservableCollection<object> initialValueSelectRows = new ObservableCollection<object>();

        public ObservableCollection<object> InitialValueSelectRows
        {
            get
            {
                return this.initialValueSelectRows;
            }
        }

        private ICommand confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is created on first read and then reused, so every binding shares
                // the same instance.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, this.CanConfirmExecute));
            }
        }

        private bool CanConfirmExecute()
        {
            return true;
        }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
            }
        }

        private ICommand resetDefaultValueCommand;
        public ICommand ResetDefaultValueCommand
        {
            get
            {
                return this.resetDefaultValueCommand ?? (this.resetDefaultValueCommand = DelegateCommandFactory.Create(this.ResetDefaultValueExecute, this.CanResetDefaultValueExecute));
            }
        }

        private bool isReturn;

        private bool CanResetDefaultValueExecute()
        {
            return this.initialValueSelectRows.Count > 0;
        }


        /// <summary>
        /// Returns an empty string for every data type, so a reset clears the default text of each
        /// selected row.
        /// </summary>
        public string SetDefaultInitialValue(BaseType dataType)
        {
            string defaultInitialValueString = string.Empty;

            return defaultInitialValueString;
        }

        public void OnConfirm()
        {
            if (!this.PreCheckConfirm())
            {
                return;
            }

            Action handler = this.Confirmed;
            if (handler != null)
            {
                handler();
            }
        }

        public void OnCancel()
        {
            EventHandler handler = this.Cancel;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Escape maps to cancel and Return maps to confirm. All other keys are ignored.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                this.OnConfirm();
            }
        }

        public void ResetDefaultValueExecute()
        {
            // Each selected row's default text is replaced by the result of
            // SetDefaultInitialValue. The row's enum selection is left unchanged.
            foreach (VariableModel variableModel in this.initialValueSelectRows)
            {
                variableModel.DefaultInitialValue = this.SetDefaultInitialValue(variableModel.Variable.DataType);
            }
        }

        /// <summary>
        /// 根据数组的BaseInitialValue列表设置对应节点的初始值
        /// </summary>
        /// <param name="arrayValue">数组初始值</param>
        private void SetArrayValueToNodeList(ArrayValue arrayValue)
        {
            // An empty array value changes nothing, so the nodes keep the defaults that
            // CreateNodeList produced.
            if (arrayValue.ArrayValueList.Count > 0)
            {
                var i = 0;
                bool isSetStruct = false;
                int arrayValueListCount = arrayValue.ArrayValueList.Count;
                int currentVarChildCount = this.selectVar.ChildItems.Count();
                // When there are fewer stored values than child nodes, a stored struct is applied
                // to every child, while simple values fill the children in order. For example, 2
                // simple values and 5 children set children 0 and 1 from the values, and children
                // 2 to 4 are reset below.
                if (arrayValueListCount < currentVarChildCount)//对于复杂的数组只有想一个子结构体赋初值，此时应该将所有子结构体全部赋值
                {
                    foreach (var item in arrayValue.ArrayValueList)
                    {
                        if (item is StructValue)
                        {
                            var structValue = item as StructValue;
                            foreach (var varModel in this.selectVar.ChildItems)
                            {
                                this.SetStructValueToNodeList(structValue, varModel);
                            }
                            isSetStruct = true;
                        }
                        else
                        {
                            // i counts only simple values, so it is always the index of the next
                            // child to fill.
                            this.selectVar.ChildItems.ElementAt(i).DefaultInitialValue = item.ToString();
                            if (this.selectVar.ChildItems.ElementAt(i).EnumInitialValueList.Count() > 0)
                            {
                                this.selectVar.ChildItems.ElementAt(i).SelectedEnumInitialValue = item.ToString();
                            }
                            i++;
                        }
                    }

                    // Children left without a stored value get the reset default and, if they
                    // offer enum choices, the first choice. This step is skipped once any struct
                    // has been applied to all children.
                    if (!isSetStruct)
                    {
                        for (int j = i; j < this.selectVar.ChildItems.Count(); j++)
                        {
                            this.selectVar.ChildItems.ElementAt(j).DefaultInitialValue = this.SetDefaultInitialValue(this.selectVar.ChildItems.ElementAt(j).Variable.DataType);
                            if (this.selectVar.ChildItems.ElementAt(j).EnumInitialValueList.Count() > 0)
                            {
                                this.selectVar.ChildItems.ElementAt(j).SelectedEnumInitialValue = this.selectVar.ChildItems.ElementAt(j).EnumInitialValueList.First();
                            }
                        }
                    }
                }
                else
                {
                    // When there are at least as many values as children, values pair with
                    // children by position, and values past the last child are ignored. For
                    // example, 6 values and 4 children set only children 0 to 3.
                    foreach (var item in arrayValue.ArrayValueList)
                    {
                        if (item is StructValue)
                        {
                            var structValue = item as StructValue;
                            if (i < currentVarChildCount)
                            {
                                this.SetStructValueToNodeList(structValue, this.selectVar.ChildItems.ElementAt(i));
                            }
                        }
                        else
                        {
                            if (i < currentVarChildCount)
                            {
                                // ArrayValueList[i] is the same element as item here, because i
                                // advances once per item.
                                var arrayItemValue = arrayValue.ArrayValueList[i];
                                this.selectVar.ChildItems.ElementAt(i).DefaultInitialValue = arrayItemValue.ToString();
                                if (this.selectVar.ChildItems.ElementAt(i).EnumInitialValueList.Count() > 0)
                                {
                                    this.selectVar.ChildItems.ElementAt(i).SelectedEnumInitialValue = arrayItemValue.ToString();
                                }
                            }
                        }
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// 根据结构体的BaseInitialValue列表设置对应节点的初始值
        /// </summary>
        /// <param name="structValue">结构体初始值</param>
        /// <param name="varModel">当前变量</param>
        private void SetStructValueToNodeList(StructValue structValue, VariableModel varModel)
        {
            // A null struct value, or one with no member values, leaves the node unchanged.
            if (structValue != null)
            {
                //说明当前变量有非基础变量结构体初值设置
                if (structValue.StructValueList?.Any() == true)
                {
                    this.SetStructValue(structValue, varModel);
                }
            }
        }

        private void SetStructValue(StructValue structValue, VariableModel varModel)
        {
            // Each child is matched to a member value by name, ignoring case. A child with no
            // matching member keeps its current values.
            foreach (var variable in varModel.ChildItems)//遍历子节点值，更接当前子节点对应的初值值列表中的值
            {
                var structMemberValue = structValue.StructValueList.FirstOrDefault(x => x.Member.Equals(variable.Name, StringComparison.InvariantCultureIgnoreCase));

                if (structMemberValue != null)
                {
                    //递归
                    if (structMemberValue.MemberValue is StructValue)
                    {
                        // A nested struct member is applied to the matching child node by calling
                        // SetStructValue on that child, so structs of any depth are walked.
                        var structMemberValueItem = structMemberValue.MemberValue as StructValue;
                        this.SetStructValue(structMemberValueItem, variable);
                    }
                    else if(structMemberValue.MemberValue is ArrayValue)
                    {
                        // Array members are copied by position only when the element count equals
                        // the child count, and only their simple elements are copied. If the
                        // lengths differ, no element changes.
                        var structMemberValueItem = structMemberValue.MemberValue as ArrayValue;
                        //数组的子元素个数和初始值一致
                        if (variable.ChildItems.Count() == structMemberValueItem.ArrayValueList.Count())
                        {
                            for(int i = 0; i < variable.ChildItems.Count();i++)
                            {
                                if(structMemberValueItem.ArrayValueList[i] is SimpleValue)
                                {
                                    var item = (structMemberValueItem.ArrayValueList[i] as SimpleValue);
                                    variable.ChildItems[i].DefaultInitialValue = item.ToString();
                                    variable.ChildItems[i].InitialValue = item.DeepCopy();
                                }
                            }
                        }
                    }
                    else
                    {
                        // A scalar member sets both the display text and InitialValue.
                        // InitialValue gets the result of DeepCopy on the stored value.
                        if (structMemberValue.MemberValue is SimpleValue)
                        {
                            var structMemberValueItem = (structMemberValue.MemberValue as SimpleValue);
                            variable.DefaultInitialValue = structMemberValueItem.ToString();
                            variable.InitialValue = structMemberValueItem.DeepCopy();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always returns true, so OnConfirm raises Confirmed every time it is called.
        /// </summary>
        private bool PreCheckConfirm()
        {
            return true;
        }
    }
}
