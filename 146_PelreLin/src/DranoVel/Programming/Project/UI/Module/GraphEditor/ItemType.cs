using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 图形项类型的枚举
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 步体
        /// </summary>
        Step,
        /// <summary>
        /// 跳变体
        /// </summary>
        Transition,
        /// <summary>
        /// 分歧线
        /// </summary>
        DiversionLine,
        /// <summary>
        /// 跳转体
        /// </summary>
        Jump,
        /// <summary>
        /// 步终结器
        /// </summary>
        Stop,
        /// <summary>
        /// 步动作
        /// </summary>
        Action,
        /// <summary>
        /// 域标注块
        /// </summary>
        Comment,
        // Kinds the SFC canvas tells apart beyond the element kinds above: divergence and
        // convergence lines and their branches, the connector objects of a diagram item, and the
        // step variants and action associations the monitor and context menu look at.
        Line,
        Diversion,
        Hybrid,
        Branch,
        SFCStep,
        SFCInitialState,
        InitialStep,
        ActionAssociation,
        StepObject,
        TransitionObject,
        JumpObject,
        JumpDestinationObject
    }
}
