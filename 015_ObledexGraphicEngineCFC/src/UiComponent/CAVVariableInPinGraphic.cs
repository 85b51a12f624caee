/*
 * Input pin whose model is an OutVariable. Negation reads and writes go straight to that variable,
 * and the tooltip lists class, identifier, comments, type and address details. The pin also
 * mirrors the variable's ConnectorCommentList. InitialComment adds the existing comments and
 * subscribes to list changes. From then on, the handler adds or removes comment graphics and
 * records an undo entry per item, with its index, whenever undo recording is allowed. Dispose
 * unsubscribes before the base cleanup.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Specialized;
using System.Linq;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// 变量输入端口
    /// </summary>
    internal class CAVVariableInPinGraphic : CAVInPinGraphic
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="outVariable">输出变量</param>
        /// <param name="top">横坐标</param>
        /// <param name="left">纵坐标</param>
        /// <param name="gParam">编辑器参数</param>
        /// <param name="undoListAdd">增加撤销</param>
        /// <param name="canvas">画布</param>
        /// <param name="connectorPosition">连接器位置</param>
        internal CAVVariableInPinGraphic(OutVariable outVariable, int top, int left, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(outVariable, top, left, gParam, undoListAdd, canvas, connectorPosition)
        {
            // The same object is also passed to the base constructor.
            OutVariable = outVariable;
        }

        /// <summary>
        /// 输入端口
        /// </summary>
        public OutVariable OutVariable { get; }
        /// <summary>
        /// 是否否定
        /// </summary>
        public override bool Negated
        {
            get
            {
                return OutVariable.Negated;
            }
            set
            {
                // Unlike CAVFBOutPinGraphic, the base setter is not called, so only the variable
                // holds the flag.
                OutVariable.Negated = value;
            }
        }
        /// <summary>
        /// 获得提示字符串
        /// </summary>
        /// <returns></returns>
        public override string GetToolTip()
        {
            string tips = string.Empty;
            // The tooltip is empty when the expression is still the default variable string.
            if (VariableExpressionDefaultStr.IsDefaultVariableString(OutVariable.Expression))
            {
                return tips;
            }
            string typeString = string.Empty;
            // Joins every TypeList entry with a comma, e.g. A and B give "A, B"; an empty list
            // means no Type line.
            for (int i = 0; i < PinGraphicBase.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    typeString += ", ";
                }
                typeString += PinGraphicBase.TypeList.ElementAtOrDefault(i).ToString();
            }
            // The lines come in the order Class, Identifier (the expression), Identifier comment,
            // Type, Address, Address comment, and each empty field is skipped.
            if (!string.IsNullOrEmpty(OutVariable.ClassName))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Class + " " + OutVariable.ClassName + "\n";
            }
            if (!string.IsNullOrEmpty(OutVariable.Expression))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Identifier + " " + OutVariable.Expression + "\n";
            }
            if (!string.IsNullOrEmpty(OutVariable.SymbolComment))
            {
                tips = tips + ResourceProgramminigEditor.Tips_IdentifierComment + " " + OutVariable.SymbolComment + "\n";
            }
            if (!string.IsNullOrEmpty(typeString))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Type + " " + typeString + "\n";
            }
            if (!string.IsNullOrEmpty(OutVariable.DevName))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Address + " " + OutVariable.DevName + "\n";
            }
            if (!string.IsNullOrEmpty(OutVariable.DevComment))
            {
                tips = tips + ResourceProgramminigEditor.Tips_AddressComment + " " + OutVariable.DevComment + "\n";
            }
            // Trim removes the final newline and returns an empty string when no field applied.
            return tips.Trim();
        }
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            if (OutVariable != null)
            {
                // Detaches the handler attached in InitialComment, so the list stops calling into
                // a disposed pin.
                OutVariable.ConnectorCommentList.CollectionChanged -= ConnectorCommentList_CollectionChanged;
            }
            base.Dispose();
        }
        /// <summary>
        /// 初始化注释
        /// </summary>
        protected override void InitialComment()
        {
            // The type test checks the model kind and gives a typed reference; a model of another
            // type gets no comments and no subscription.
            if (PinGraphicBase is OutVariable commentedPinGraphicObject)
            {
                foreach (Comment item in commentedPinGraphicObject.ConnectorCommentList)
                {
                    // The initial load passes false, while the change handler passes true for live
                    // additions.
                    AddComment(item, false);
                }
                // Subscribing after the loop keeps the comments already present from going through
                // the handler, so no undo entries are recorded for them.
                commentedPinGraphicObject.ConnectorCommentList.CollectionChanged += ConnectorCommentList_CollectionChanged;
            }
        }
        /// <summary>
        /// 链接注释列表变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectorCommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Without the variable there is no list to record undo entries against, so the event
            // is dropped.
            if (OutVariable == null)
            {
                return;
            }
            // Only Add and Remove are handled; Replace, Move and Reset fall through both branches
            // and change nothing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Indexes count up from NewStartingIndex, e.g. three comments inserted at 3 are
                // recorded at 3, 4 and 5, so each undo entry refers to its own slot.
                int index = e.NewStartingIndex;
                foreach (Comment item2 in e.NewItems)
                {
                    AddComment(item2, true);
                    // When recording is not allowed, the comment graphic still changes but no undo
                    // entry is made.
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoAddItem<Comment>(OutVariable.ConnectorCommentList, item2, index));
                    }
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removals count from OldStartingIndex in the same way, e.g. two items removed
                // from 2 are recorded at 2 and 3.
                int index = e.OldStartingIndex;
                foreach (Comment item2 in e.OldItems)
                {
                    RemoveComment(item2);
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(OutVariable.ConnectorCommentList, item2, index));
                    }
                    index++;
                }
            }
        }
    }
}
