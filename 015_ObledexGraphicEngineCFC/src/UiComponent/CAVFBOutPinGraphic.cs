/*
 * Represents the output pin of a function block, and binds its negation flag, comment source and
 * tooltip to the BlockOutVariable it was built from. The constructor passes that variable to the
 * CAVOutPinGraphic base and also keeps a typed reference to it. The overrides use that reference
 * to read block-specific fields such as ClassType, FormalParameter and PinComment. The tooltip is
 * built line by line from whichever of those fields are non-empty.
 */
using System;
using SolsaVel.Programming.CFC.GraphicObject;
using System.Linq;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.MultiLanguage;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.CFC.Command;
using PelreLin.DranoVel.Programming.Utility;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// FB 的 Out Pin
    /// </summary>
    internal class CAVFBOutPinGraphic : CAVOutPinGraphic
    {
        /// <summary>
        /// 输出
        /// </summary>
        private BlockOutVariable _blockVariable;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="blockVariable">block变量</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="gParam">编辑器参数</param>
        /// <param name="undoListAdd">增加撤销</param>
        /// <param name="canvas">画布</param>
        /// <param name="connectorPosition">连接器位置</param>
        internal CAVFBOutPinGraphic(BlockOutVariable blockVariable, int x, int y, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(blockVariable, x, y, gParam, undoListAdd, canvas, connectorPosition)
        {
            // Typed reference to the same object given to the base constructor, so the overrides
            // can use BlockOutVariable members without casting.
            _blockVariable = blockVariable;
        }

        /// <summary>
        /// 输出
        /// </summary>
        public BlockOutVariable BlockVariable => _blockVariable;
        /// <summary>
        /// 是否否定
        /// </summary>
        public override bool Negated
        {
            get
            {
                // The flag is read from the model variable, not from base class state.
                return _blockVariable.Negated;
            }
            set
            {
                if (_blockVariable != null)
                {
                    _blockVariable.Negated = value;
                }
                // The base setter also runs so the base's own state stays in step; when the
                // variable is null, only the base is updated.
                base.Negated = value;
            }
        }
        /// <summary>
        /// 获取注释集合
        /// </summary>
        /// <returns></returns>
        public override IGraphObjWithComment GetCommentList()
        {
            // The block variable itself is the comment source, so comments belong to the model
            // object rather than to this graphic.
            return _blockVariable;
        }
        /// <summary>
        /// 获得提示字符串
        /// </summary>
        /// <returns></returns>
        public override string GetToolTip()
        {
            string tips = string.Empty;
            string typeString = string.Empty;
            // Joins every TypeList entry with a comma, e.g. types A and B give "A, B"; an empty
            // list leaves typeString empty and the Type line is dropped.
            for (int i = 0; i < PinGraphicBase.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    typeString += ", ";
                }
                typeString += PinGraphicBase.TypeList.ElementAtOrDefault(i).ToString();
            }
            if (!string.IsNullOrEmpty(_blockVariable.ClassType))
            {
                CAVFBGraphic parent = Parent as CAVFBGraphic;
                // The Class line appears only when the parent is a CAVFBGraphic whose block has
                // instance names enabled; any other parent suppresses it.
                if (parent != null && parent.Block.IsEnableInstanceName)
                {
                    tips = tips + ResourceProgramminigEditor.Tips_Class + " " + _blockVariable.ClassType + "\n";
                }
            }
            // The lines come in the order Class, Type, Identifier (the formal parameter),
            // Identifier comment, and each is skipped when its value is null or empty.
            if (!string.IsNullOrEmpty(typeString))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Type + " " + typeString + "\n";
            }
            if (!string.IsNullOrEmpty(_blockVariable.FormalParameter))
            {
                tips = tips + ResourceProgramminigEditor.Tips_Identifier + " " + _blockVariable.FormalParameter + "\n";
            }
            if (!string.IsNullOrEmpty(_blockVariable.PinComment))
            {
                tips = tips + ResourceProgramminigEditor.Tips_IdentifierComment + " " + _blockVariable.PinComment + "\n";
            }
            // Trim removes the trailing newline of the last line, and the result is an empty
            // string when no line was added.
            return tips.Trim();
        }
    }
}
