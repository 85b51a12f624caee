/*
 * Output pin whose model is an InVariable. It follows the same pattern as CAVVariableInPinGraphic:
 * negation is stored only on the variable, comment graphics mirror its ConnectorCommentList with
 * per-item undo entries, and Dispose unsubscribes before the base cleanup. Its tooltip adds label
 * detection: if any connected pin is a BlockVariable marked as a label pin, the tooltip shrinks to
 * a single label line. Otherwise it lists class, identifier, comments, type and address details.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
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
    /// 变量输出端口
    /// </summary>
    internal class CAVVariableOutPinGraphic : CAVOutPinGraphic
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="inVariable">输入变量</param>
        /// <param name="top">横坐标</param>
        /// <param name="left">纵坐标</param>
        /// <param name="gParam">编辑器参数</param>
        /// <param name="undoListAdd">增加撤销</param>
        /// <param name="canvas">画布</param>
        /// <param name="connectorPosition">连接器位置</param>
        internal CAVVariableOutPinGraphic(InVariable inVariable, int top, int left, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(inVariable, top, left, gParam, undoListAdd, canvas, connectorPosition)
        {
            // The same object is also passed to the base constructor.
            InVariable = inVariable;
        }

        /// <summary>
        /// 输入变量
        /// </summary>
        public InVariable InVariable { get; }
        /// <summary>
        /// 是否否定
        /// </summary>
        public override bool Negated
        {
            get
            {
                return InVariable.Negated;
            }
            set
            {
                // The base setter is not called, so the flag lives only on the InVariable.
                InVariable.Negated = value;
            }
        }
        /// <summary>
        /// 获得提示字符串
        /// </summary>
        /// <returns></returns>
        public override string GetToolTip()
        {
            string tips = string.Empty;
            // A pin whose expression is still the default variable string shows no tooltip at all.
            if (VariableExpressionDefaultStr.IsDefaultVariableString(InVariable.Expression))
            {
                return tips;
            }
            string typeString = string.Empty;
            // Joins every TypeList entry with a comma, e.g. A and B give "A, B"; an empty list
            // leaves typeString empty.
            for (int i = 0; i < PinGraphicBase.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    typeString += ", ";
                }
                typeString += PinGraphicBase.TypeList.ElementAtOrDefault(i).ToString();
            }

            //是不是Label
            bool isLabel = false;
            // The result becomes true if any connection is a BlockVariable with IsLabelPin set;
            // the loop keeps scanning after a match, which leaves the result unchanged.
            if (InVariable.ConnectionList.Count > 0)
            {
                foreach (IPinBase item in InVariable.ConnectionList)
                {
                    if (item is BlockVariable blockVariable && blockVariable.IsLabelPin)
                    {
                        isLabel = true;
                    }
                }
            }

            // A label shows only the label caption and its expression; class, type, address and
            // their comments are left out.
            if (isLabel)
            {
                tips = tips + ResourceProgramminigEditor.Tips_Label + " " + InVariable.Expression + "\n";
            }
            else
            {
                // The lines come in the order Class, Identifier, Identifier comment, Type,
                // Address, Address comment, and each null or empty field is skipped.
                if (!string.IsNullOrEmpty(InVariable.ClassName))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_Class + " " + InVariable.ClassName + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.Expression))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_Identifier + " " + InVariable.Expression + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.SymbolComment))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_IdentifierComment + " " + InVariable.SymbolComment + "\n";
                }
                if (!string.IsNullOrEmpty(typeString))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_Type + " " + typeString + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.DevName))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_Address + " " + InVariable.DevName + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.DevComment))
                {
                    tips = tips + ResourceProgramminigEditor.Tips_AddressComment + " " + InVariable.DevComment + "\n";
                }
            }

            // Trim removes the last newline, and the result is an empty string when nothing
            // applied.
            return tips.Trim();
        }
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            if (InVariable != null)
            {
                // Detaches the handler attached in InitialComment, so list changes no longer reach
                // this disposed pin.
                InVariable.ConnectorCommentList.CollectionChanged -= ConnectorCommentList_CollectionChanged;
            }
            base.Dispose();
        }
        /// <summary>
        /// 初始化注释
        /// </summary>
        protected override void InitialComment()
        {
            // A model that is not an InVariable gets no comment graphics and no subscription.
            if (PinGraphicBase is InVariable commentedPinGraphicObject)
            {
                foreach (Comment item in commentedPinGraphicObject.ConnectorCommentList)
                {
                    // The initial load passes false; the change handler passes true for live
                    // additions.
                    AddComment(item, false);
                }
                // Subscribing after the loop keeps the comments already present from producing
                // undo entries.
                commentedPinGraphicObject.ConnectorCommentList.CollectionChanged += ConnectorCommentList_CollectionChanged;
            }
        }

        /// <summary>
        /// 连接注释列表变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectorCommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Without the variable there is no list to record undo entries against, so the event
            // is ignored.
            if (InVariable == null)
            {
                return;
            }
            // Only Add and Remove are handled; Replace, Move and Reset actions change nothing
            // here.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Indexes count up from NewStartingIndex, e.g. two comments added at 0 are
                // recorded at 0 and 1, so undo can remove each from its own slot.
                int index = e.NewStartingIndex;
                foreach (Comment item2 in e.NewItems)
                {
                    AddComment(item2, true);
                    // When IsAllowedToAddUndo is false, the graphic still updates but nothing is
                    // recorded.
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoAddItem<Comment>(InVariable.ConnectorCommentList, item2, index));
                    }
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removed items are recorded from OldStartingIndex upward, e.g. two removed at 4
                // are recorded at 4 and 5.
                int index = e.OldStartingIndex;
                foreach (Comment item2 in e.OldItems)
                {
                    // The comment graphic is removed before the undo entry is recorded, matching
                    // the order used for additions.
                    RemoveComment(item2);
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(InVariable.ConnectorCommentList, item2, index));
                    }
                    index++;
                }
            }
        }
    }
}
