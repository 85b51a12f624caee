/*
 * Places the ports of an EtherCAT node description into nine fixed slots on the edges of a drawn
 * node shape, and tests which side a slot lies on. GetPosition reads the availability and MII or
 * EBus flags of PortA to PortD. It also counts the node's Ports entries that are not PseudoMII.
 * From these it returns one slot per port, or None for all four when no rule fits. The AnyLeft,
 * AnyBottom and AnyRight overloads then sort a single slot, or a collection of slots, by the side
 * of the shape it sits on. The class keeps no state, so its methods can be called in any order.
 */
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Every member is static and only reads its arguments, so calls from different places cannot
    /// affect each other.
    /// </summary>
    internal static class DiagramPortHelper
    {
        /// <summary>
        /// Nine edge slots, three per side: the left side runs upper to lower, the bottom runs left
        /// to right and the right side runs upper to lower. None marks a port that is not placed.
        /// </summary>
        public enum PortPosition
        {
            /// <summary>
            /// Zero is the default value of the enum, so an unset PortPosition reads as None and
            /// fails all three side tests.
            /// </summary>
            None = 0,
            Left_Upper = 1,
            Left_Center = 2,
            Left_Lower = 3,
            Bottom_Left = 4,
            Bottom_Center = 5,
            Bottom_Right = 6,
            Right_Upper = 7,
            Right_Center = 8,
            Right_Lower = 9
        }

        /// <summary>
        /// 判斷ConnectionPoint是否Left
        /// </summary>
        public static bool AnyLeft(PortPosition x)
        {
            // True only for the three Left_ members; None and every bottom or right slot give
            // false.
            return x == PortPosition.Left_Upper || x == PortPosition.Left_Center || x == PortPosition.Left_Lower;
        }
        /// <summary>
        /// 判斷ConnectionPoint是否有Left
        /// </summary>
        public static bool AnyLeft(ICollection<PortPosition> pos)
        {
            // True as soon as one element is a left slot. An empty collection gives false, and a
            // null collection makes Enumerable.Any throw ArgumentNullException.
            return pos.Any(x =>
                x == PortPosition.Left_Upper || x == PortPosition.Left_Center || x == PortPosition.Left_Lower);
        }
        /// <summary>
        /// 判斷ConnectionPoint是否Bottom
        /// </summary>
        public static bool AnyBottom(PortPosition x)
        {
            // Same test as the left variant, applied to the three Bottom_ members; GetPosition
            // hands these out only when three or four ports are drawn.
            return x == PortPosition.Bottom_Left || x == PortPosition.Bottom_Center || x == PortPosition.Bottom_Right;
        }
        /// <summary>
        /// 判斷ConnectionPoint是否有Bottom
        /// </summary>
        public static bool AnyBottom(ICollection<PortPosition> pos)
        {
            // Any stops at the first bottom slot it finds, so the order of the collection and any
            // duplicate entries do not change the result.
            return pos.Any(x =>
                x == PortPosition.Bottom_Left || x == PortPosition.Bottom_Center || x == PortPosition.Bottom_Right);
        }
        /// <summary>
        /// 判斷ConnectionPoint是否Right
        /// </summary>
        public static bool AnyRight(PortPosition x)
        {
            // GetPosition only ever hands out Right_Center on this side, but Right_Upper and
            // Right_Lower still count as right here.
            return x == PortPosition.Right_Upper || x == PortPosition.Right_Center || x == PortPosition.Right_Lower;
        }
        /// <summary>
        /// 判斷ConnectionPoint是否有Right
        /// </summary>
        public static bool AnyRight(ICollection<PortPosition> pos)
        {
            // Each slot belongs to exactly one side, so at most one of AnyLeft, AnyBottom and
            // AnyRight is true for a single value, while a collection can satisfy several.
            return pos.Any(x =>
                x == PortPosition.Right_Upper || x == PortPosition.Right_Center || x == PortPosition.Right_Lower);
        }

        /// <summary>
        /// 取得Port在ECAT節點中位置
        /// </summary>
        public static (PortPosition leftPos,
                       PortPosition bottomPos,
                       PortPosition rightPos,
                       PortPosition ethernetPortBankPos) GetPosition(NodeInfo_ECAT_Base nodeInfo)
        {
            // The four tuple elements are read by position, not by name: the first is PortA's
            // slot, then PortB's, PortC's and PortD's, as every return below shows, and a port
            // that is not drawn gets None. A null node gives None for all four instead of
            // throwing.
            if (nodeInfo == null)
            {
                return (PortPosition.None, PortPosition.None, PortPosition.None, PortPosition.None);
            }

            // PortA anchors every layout, so when PortA is unavailable no port gets a slot, even
            // if other ports are available.
            if (!nodeInfo.PortA.IsAvailable)
            {
                return (PortPosition.None, PortPosition.None, PortPosition.None, PortPosition.None);
            }

            // The branch is chosen from this count of Ports without PseudoMII entries, but the
            // slots are chosen from the PortA to PortD flags, so both must agree for a layout to
            // be found. The query is lazy, and each Count() below runs it again.
            var oWillDrawPort = nodeInfo.Ports.Where(x => x.PhysicsType != PhysicsType.PseudoMII);

            #region 1。只有1個port時，PortA置於左中
            // With one drawn port only PortA is placed, at Left_Center, and its MII or EBus flag
            // is not checked. Zero drawn ports matches no branch and ends in the all-None return.
            if (oWillDrawPort.Count() == 1)
            {
                return (PortPosition.Left_Center,
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.None);
            }
            #endregion //1。只有1個port時，PortA置於左中
            #region 2。只有2個port時，PortA置於左中，另一個port置於右中
            else if (oWillDrawPort.Count() == 2)
            {
                // B is tested before C and C before D, so the first available one takes
                // Right_Center. With B unavailable and C available, for example, the result is
                // (Left_Center, None, Right_Center, None). If none of the three is available, the
                // branch falls through to the all-None return.
                if (nodeInfo.PortB.IsAvailable)
                {
                    return (PortPosition.Left_Center,
                            PortPosition.Right_Center,
                            PortPosition.None,
                            PortPosition.None);
                }
                else if (nodeInfo.PortC.IsAvailable)
                {
                    return (PortPosition.Left_Center,
                            PortPosition.None,
                            PortPosition.Right_Center,
                            PortPosition.None);
                }
                else if (nodeInfo.PortD.IsAvailable)
                {
                    return (PortPosition.Left_Center,
                            PortPosition.None,
                            PortPosition.None,
                            PortPosition.Right_Center);
                }
            }
            #endregion //2。只有2個port時，PortA置於左中，另一個port置於右中
            #region 3。只有3個port時
            // 左上
            // 左下                  右中
            // 底左  底中     底右   ethernetportbank
            else if (oWillDrawPort.Count() == 3)
            {
                #region 未使用ePortD時
                // The three blocks decide which port is missing by testing D first, then C, then
                // B. If B, C and D all report available while only three ports are drawn, no block
                // runs and the result is all None. Inside each block the eight MII or EBus
                // combinations are tried in turn, and a port that is neither fails every test.
                if (!nodeInfo.PortD.IsAvailable)
                {
                    #region 1.a。Connector是MII + MII + MII，PortA置於左上，PortB置於左下，PortC置於右中
                    // When PortA is MII and another port is MII too (cases a to c), PortA goes to
                    // Left_Upper, the first MII port after it goes to Left_Lower and the remaining
                    // port goes to Right_Center.
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //1.a。Connector是MII + MII + MII，PortA置於左上，PortB置於左下，PortC置於右中

                    #region 2.b。Connector是MII + MII + EBus，PortA置於左上，PortB置於左下，PortC置於右中
                    // Gives the same result as all-MII, because only B being MII decides who takes
                    // Left_Lower; C's type does not matter here.
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //2.b。Connector是MII + MII + EBus，PortA置於左上，PortB置於左下，PortC置於右中

                    #region 3.c。Connector是MII + EBus + MII，PortA置於左上，PortB置於右中，PortC置於左下
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII))
                    {
                        // C is the first MII after PortA, so it takes Left_Lower and B moves to
                        // Right_Center: (Left_Upper, Right_Center, Left_Lower, None).
                        return (PortPosition.Left_Upper,
                                PortPosition.Right_Center,
                                PortPosition.Left_Lower,
                                PortPosition.None);
                    }
                    #endregion //3.c。Connector是MII + EBus + MII，PortA置於左上，PortB置於右中，PortC置於左下

                    #region 4.d。Connector是MII + EBus + EBus，PortA置於左中，PortB置於底中，PortC置於右中
                    // In the remaining cases PortA sits at Left_Center and the other two share
                    // Bottom_Center and Right_Center. If exactly one of them is MII it takes
                    // Bottom_Center; otherwise the earlier port does.
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //4.d。Connector是MII + EBus + EBus，PortA置於左中，PortB置於底中，PortC置於右中

                    #region 5.e。Connector是EBus + MII + MII，PortA置於左中，PortB置於底中，PortC置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //5.e。Connector是EBus + MII + MII，PortA置於左中，PortB置於底中，PortC置於右中

                    #region 6.f。Connector是EBus + MII + EBus，PortA置於左中，PortB置於底中，PortC置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //6.f。Connector是EBus + MII + EBus，PortA置於左中，PortB置於底中，PortC置於右中

                    #region 7.g。Connector是EBus + EBus + MII，PortA置於左中，PortB置於右中，PortC置於底中
                    // C is the lone MII among B and C, so it takes Bottom_Center and B goes right,
                    // giving (Left_Center, Right_Center, Bottom_Center, None).
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.None);
                    }
                    #endregion //7.g。Connector是EBus + EBus + MII，PortA置於左中，PortB置於右中，PortC置於底中

                    #region 8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortB置於底中，PortC置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center,
                                PortPosition.None);
                    }
                    #endregion //8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortB置於底中，PortC置於右中
                }
                #endregion //未使用ePortD時

                #region 使用ePortD時，但未使用ePortC時
                else if (!nodeInfo.PortC.IsAvailable)
                {
                    #region 1.a。Connector是MII + MII + MII，PortA置於左上，PortB置於左下，PortD置於右中
                    // The same eight rules apply with PortD in place of PortC, so PortD's slot
                    // lands in the fourth element and the third element stays None.
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a。Connector是MII + MII + MII，PortA置於左上，PortB置於左下，PortD置於右中

                    #region 2.b。Connector是MII + MII + EBus，PortA置於左上，PortB置於左下，PortD置於右中
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //2.b。Connector是MII + MII + EBus，PortA置於左上，PortB置於左下，PortD置於右中

                    #region 3.c。Connector是MII + EBus + MII，PortA置於左上，PortB置於右中，PortD置於左下
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        // The lone MII port D takes Left_Lower through the fourth element, while B
                        // moves to Right_Center.
                        return (PortPosition.Left_Upper,
                                PortPosition.Right_Center,
                                PortPosition.None,
                                PortPosition.Left_Lower);
                    }
                    #endregion //3.c。Connector是MII + EBus + MII，PortA置於左上，PortB置於右中，PortD置於左下

                    #region 4.d。Connector是MII + EBus + EBus，PortA置於左中，PortB置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //4.d。Connector是MII + EBus + EBus，PortA置於左中，PortB置於底中，PortD置於右中

                    #region 5.e。Connector是EBus + MII + MII，PortA置於左中，PortB置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //5.e。Connector是EBus + MII + MII，PortA置於左中，PortB置於底中，PortD置於右中

                    #region 6.f。Connector是EBus + MII + EBus，PortA置於左中，PortB置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //6.f。Connector是EBus + MII + EBus，PortA置於左中，PortB置於底中，PortD置於右中

                    #region 7.g。Connector是EBus + EBus + MII，PortA置於左中，PortB置於右中，PortD置於底中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        // PortD, the only MII port after PortA, drops to Bottom_Center and PortB
                        // goes right.
                        return (PortPosition.Left_Center,
                                PortPosition.Right_Center,
                                PortPosition.None,
                                PortPosition.Bottom_Center);
                    }
                    #endregion //7.g。Connector是EBus + EBus + MII，PortA置於左中，PortB置於右中，PortD置於底中

                    #region 8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortB置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Center,
                                PortPosition.None,
                                PortPosition.Right_Center);
                    }
                    #endregion //8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortB置於底中，PortD置於右中
                }
                #endregion //使用ePortD時，但未使用ePortC時

                #region 使用ePortD時，但未使用ePortB時
                else if (!nodeInfo.PortB.IsAvailable)
                {
                    #region 1.a。Connector是MII + MII + MII，PortA置於左上，PortC置於左下，PortD置於右中
                    // The same rules apply with PortC and PortD as the two ports after PortA, so
                    // the second element stays None.
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.None,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a。Connector是MII + MII + MII，PortA置於左上，PortC置於左下，PortD置於右中

                    #region 2.b。Connector是MII + MII + EBus，PortA置於左上，PortC置於左下，PortD置於右中
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.None,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center);
                    }
                    #endregion //2.b。Connector是MII + MII + EBus，PortA置於左上，PortC置於左下，PortD置於右中

                    #region 3.c。Connector是MII + EBus + MII，PortA置於左上，PortC置於右中，PortD置於左下
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        // For MII, EBus, MII with B missing, the result is (Left_Upper, None,
                        // Right_Center, Left_Lower).
                        return (PortPosition.Left_Upper,
                                PortPosition.None,
                                PortPosition.Right_Center,
                                PortPosition.Left_Lower);
                    }
                    #endregion //3.c。Connector是MII + EBus + MII，PortA置於左上，PortC置於右中，PortD置於左下

                    #region 4.d。Connector是MII + EBus + EBus，PortA置於左中，PortC置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.None,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //4.d。Connector是MII + EBus + EBus，PortA置於左中，PortC置於底中，PortD置於右中

                    #region 5.e。Connector是EBus + MII + MII，PortA置於左中，PortC置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.None,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //5.e。Connector是EBus + MII + MII，PortA置於左中，PortC置於底中，PortD置於右中

                    #region 6.f。Connector是EBus + MII + EBus，PortA置於左中，PortC置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.None,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //6.f。Connector是EBus + MII + EBus，PortA置於左中，PortC置於底中，PortD置於右中

                    #region 7.g。Connector是EBus + EBus + MII，PortA置於左中，PortC置於右中，PortD置於底中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.None,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Center);
                    }
                    #endregion //7.g。Connector是EBus + EBus + MII，PortA置於左中，PortC置於右中，PortD置於底中

                    #region 8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortC置於底中，PortD置於右中
                    if ((nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.None,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //8.h。Connector是EBus + EBus + EBus，PortA置於左中，PortC置於底中，PortD置於右中
                }
                #endregion //使用ePortD時，但未使用ePortB時
            }
            #endregion //3。只有3個port時
            #region 4。有4個port時
            else if (oWillDrawPort.Count() == 4)
            {
                #region 1.a。Connector是MII
                // With four drawn ports, IsAvailable is not checked. PortA's flag splits the
                // cases, and a PortA that is neither MII nor EBus yields all None, as does any of
                // B to D being neither. Each four-port result uses four distinct slots.
                if (nodeInfo.PortA.IsMII)
                {
                    #region 1.a.a。Connector是  MII + MII + MII + MII
                    // With PortA MII and at least one other MII (cases a to g), PortA takes
                    // Left_Upper and the first MII among B, C and D takes Left_Lower. Of the two
                    // left over, a lone MII takes Bottom_Center and the EBus port Right_Center;
                    // otherwise the earlier port takes Bottom_Center.
                    if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a.a。Connector是  MII + MII + MII + MII
                    #region 1.a.b。Connector是  MII + MII + MII + EBus
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a.b。Connector是  MII + MII + MII + EBus
                    #region 1.a.c。Connector是  MII + MII + EBus + MII
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Center);
                    }
                    #endregion //1.a.c。Connector是  MII + MII + EBus + MII
                    #region 1.a.d。Connector是  MII + MII + EBus + EBus
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Left_Lower,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a.d。Connector是  MII + MII + EBus + EBus
                    #region 1.a.e。Connector是  MII + EBus + MII + MII
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        // C is the first MII after A and goes to Left_Lower; of B and D, D is the
                        // lone MII, so the result is (Left_Upper, Right_Center, Left_Lower,
                        // Bottom_Center).
                        return (PortPosition.Left_Upper,
                                PortPosition.Right_Center,
                                PortPosition.Left_Lower,
                                PortPosition.Bottom_Center);
                    }
                    #endregion //1.a.e。Connector是  MII + EBus + MII + MII
                    #region 1.a.f。Connector是  MII + EBus + MII + EBus
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Bottom_Center,
                                PortPosition.Left_Lower,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a.f。Connector是  MII + EBus + MII + EBus
                    #region 1.a.g。Connector是  MII + EBus + EBus + MII
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Upper,
                                PortPosition.Bottom_Center,
                                PortPosition.Right_Center,
                                PortPosition.Left_Lower);
                    }
                    #endregion //1.a.g。Connector是  MII + EBus + EBus + MII
                    #region 1.a.h。Connector是  MII + EBus + EBus + EBus
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        // With no second MII port, PortA moves to Left_Center, and B, C and D take
                        // Bottom_Left, Bottom_Right and Right_Center in port order.
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.a.h。Connector是  MII + EBus + EBus + EBus
                }
                #endregion //1.a。Connector是MII
                #region 1.b。Connector是EBus
                else if (nodeInfo.PortA.IsEbus)
                {
                    #region 1.b.a。Connector是  EBus + MII + MII + MII
                    // With PortA on EBus, PortA always sits at Left_Center and B, C and D share
                    // Bottom_Left, Bottom_Right and Right_Center. Which port gets which slot
                    // depends on which of them are MII.
                    if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.b.a。Connector是  EBus + MII + MII + MII
                    #region 1.b.b。Connector是  EBus + MII + MII + EBus
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.b.b。Connector是  EBus + MII + MII + EBus
                    #region 1.b.c。Connector是  EBus + MII + EBus + MII
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        // B takes Bottom_Left, D takes Bottom_Right and C takes Right_Center,
                        // giving (Left_Center, Bottom_Left, Right_Center, Bottom_Right).
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Right);
                    }
                    #endregion //1.b.c。Connector是  EBus + MII + EBus + MII
                    #region 1.b.d。Connector是  EBus + MII + EBus + EBus
                    else if ((nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.b.d。Connector是  EBus + MII + EBus + EBus
                    #region 1.b.e。Connector是  EBus + EBus + MII + MII
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII))
                    {
                        // C and D, the only MII ports, fill both bottom slots and B goes to
                        // Right_Center.
                        return (PortPosition.Left_Center,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right);
                    }
                    #endregion //1.b.e。Connector是  EBus + EBus + MII + MII
                    #region 1.b.f。Connector是  EBus + EBus + MII + EBus
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus))
                    {
                        // PortB is placed at Bottom_Right and PortC, the only MII among B to D, at
                        // Bottom_Left.
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Right,
                                PortPosition.Bottom_Left,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.b.f。Connector是  EBus + EBus + MII + EBus
                    #region 1.b.g。Connector是  EBus + EBus + EBus + MII
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Right_Center,
                                PortPosition.Bottom_Right);
                    }
                    #endregion //1.b.g。Connector是  EBus + EBus + EBus + MII
                    #region 1.b.h。Connector是  EBus + EBus + EBus + EBus
                    else if ((nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus))
                    {
                        return (PortPosition.Left_Center,
                                PortPosition.Bottom_Left,
                                PortPosition.Bottom_Right,
                                PortPosition.Right_Center);
                    }
                    #endregion //1.b.h。Connector是  EBus + EBus + EBus + EBus
                }
                #endregion //1.b。Connector是EBus
            }
            #endregion //4。有4個port時
            // Reached when the drawn count is zero or above four, or when a count branch finds no
            // matching availability or MII/EBus combination; every port then gets None.
            return (PortPosition.None,
                    PortPosition.None,
                    PortPosition.None,
                    PortPosition.None);
        }
    }
}
