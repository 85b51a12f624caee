/*
 * Maps an EtherCAT node's ports A to D onto fixed positions around its diagram shape, and tests
 * which side a position lies on. GetPosition first rejects a missing node or an unavailable port
 * A. It then counts the node's ports whose PhysicsType is not EBUS, and for one to four such ports
 * picks a layout from which of B, C and D are available and whether each is flagged IsMII or
 * IsEbus. Any case it does not cover yields None in all four slots. The AnyLeft, AnyBottom and
 * AnyRight overloads classify one position or a collection of them by side.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using EtherCAT = SolsaVel.Network.EtherCAT;
using System.Linq;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Stateless: every member is static and depends only on its arguments.
    /// </summary>
    internal static class DiagramPortHelper
    {
        /// <summary>
        /// Sides of a node shape where a port can be drawn, each split into three spots; None means
        /// the port gets no position.
        /// </summary>
        public enum PortPosition
        {
            None,
            /// <summary>
            /// Left_Upper and Left_Lower always appear together in GetPosition results: port A on
            /// top and one other MII-flagged port below it.
            /// </summary>
            Left_Upper,
            Left_Center,
            Left_Lower,
            /// <summary>
            /// Bottom_Left and Bottom_Right are produced only by four-port layouts, and always
            /// together.
            /// </summary>
            Bottom_Left,
            Bottom_Center,
            Bottom_Right,
            /// <summary>
            /// GetPosition never returns Right_Upper or Right_Lower, but AnyRight still recognizes
            /// them.
            /// </summary>
            Right_Upper,
            Right_Center,
            Right_Lower
        }


        /// <summary>
        /// 取 ECAT 站台的 Port 位置
        /// </summary>
        public static
            (
             PortPosition portType_1,
             PortPosition portType_2,
             PortPosition portType_3,
             PortPosition portType_4
             )
            GetPosition(NodeInfo_ECAT_Base nodeInfo)
        {
            // Each tuple slot belongs to one port in the order A, B, C, D; the branches below put
            // None in the slot of whichever port is unavailable. A null node yields four None
            // values rather than an exception.
            if (nodeInfo == null)
            {
                return (
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.None
                        );
            }

            // Port A anchors every layout, so a node whose port A is not available gets no
            // positions at all, even if B, C or D are available.
            if (nodeInfo.PortA.IsAvailable == false)
            {
                return (
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.None
                       );
            }


            // Only ports whose PhysicsType is not EBUS are counted, and this count picks the
            // branch below. The query is deferred, so each Count() call in the else-if chain
            // enumerates Ports again.
            var portEcatEnumerable = nodeInfo.Ports.Where(x => x.PhysicsType != PhysicsType.EBUS);

            // With one counted port only slot A is filled, at Left_Center, whichever port was
            // counted.
            if (portEcatEnumerable.Count() == 1)
            {
                return (
                       PortPosition.Left_Center,
                       PortPosition.None,
                       PortPosition.None,
                       PortPosition.None
                       );
            }
            else if (portEcatEnumerable.Count() == 2)
            {


                // With two counted ports A stays at Left_Center and the first available of B, C,
                // D, checked in that order, goes to Right_Center; e.g. B unavailable and C
                // available gives (Left_Center, None, Right_Center, None). If none of the three is
                // available the chain ends and the final all-None return applies.
                if (nodeInfo.PortB.IsAvailable)
                {
                    return (
                        PortPosition.Left_Center,
                        PortPosition.Right_Center,
                        PortPosition.None,
                        PortPosition.None
                        );
                }
                else if (nodeInfo.PortC.IsAvailable)
                {
                    return (
                        PortPosition.Left_Center,
                        PortPosition.None,
                        PortPosition.Right_Center,
                        PortPosition.None
                        );
                }
                else if (nodeInfo.PortD.IsAvailable)
                {
                    return (
                        PortPosition.Left_Center,
                        PortPosition.None,
                        PortPosition.None,
                        PortPosition.Right_Center
                        );
                }
            }
            else if (portEcatEnumerable.Count() == 3)
            {
                // With three counted ports the missing one is found by testing D, then C, then B
                // for unavailability; if all three report available, no branch runs and the result
                // is all None. Each branch then lists the eight IsMII/IsEbus combinations of the
                // three present ports, and a port matching neither flag also falls through to all
                // None.
                if (nodeInfo.PortD.IsAvailable == false)
                {
                    // When A and the second present port are both MII they stack on the left as
                    // Upper and Lower, and the third port goes to Right_Center whatever its own
                    // flag.
                    if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII)
                    {
                        // Here the MII partner is C, so C takes Left_Lower and B moves to
                        // Right_Center.
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Right_Center,
                            PortPosition.Left_Lower,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus)
                    {
                        // In every remaining combination A sits at Left_Center, the second present
                        // port at Bottom_Center and the third at Right_Center, with one exception
                        // below.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII)
                    {
                        // The exception: when A and the second port are both Ebus and the third is
                        // MII, the second and third swap, giving Right_Center to B and
                        // Bottom_Center to C.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Right_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.None
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center,
                            PortPosition.None
                            );
                    }
                }
                else if (nodeInfo.PortC.IsAvailable == false)
                {
                    // Same table as the D-missing branch, with D in C's role as the third present
                    // port; e.g. A MII, B Ebus, D MII puts D at Left_Lower and B at Right_Center.
                    if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.None,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.None,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                             PortPosition.Right_Center,
                            PortPosition.None,
                            PortPosition.Left_Lower
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.None,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Center,
                            PortPosition.None,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                             PortPosition.Bottom_Center,
                            PortPosition.None,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Center,
                              PortPosition.Right_Center,
                            PortPosition.None,
                             PortPosition.Bottom_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortB.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                              PortPosition.Bottom_Center,
                            PortPosition.None,
                             PortPosition.Right_Center
                            );
                    }
                }
                else if (nodeInfo.PortB.IsAvailable == false)
                {
                    // Same table again, with C and D as the second and third present ports; slot B
                    // stays None.
                    if (nodeInfo.PortA.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.None,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center
                           );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.None,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.None,
                            PortPosition.Right_Center,
                             PortPosition.Left_Lower
                            );
                    }
                    else if (nodeInfo.PortA.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.None,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.None,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                             PortPosition.None,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        // The swap case of this table: C takes Right_Center and D Bottom_Center.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.None,
                             PortPosition.Right_Center,
                              PortPosition.Bottom_Center
                            );
                    }
                    else if (nodeInfo.PortA.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.None,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                }

            }
            else if (portEcatEnumerable.Count() == 4)
            {
                // With four counted ports the layout depends first on A's flag; if A is neither
                // MII nor Ebus, neither branch runs and the result is all None.
                if (nodeInfo.PortA.IsMII)
                {
                    // A is MII: the first of B, C, D that is MII joins A on the left as
                    // Left_Lower, and the other two share Bottom_Center and Right_Center.
                    if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        // With B at Left_Lower, D goes to Bottom_Center only in this case, where C
                        // is Ebus and D is MII; the other B-partner cases put C at the bottom and
                        // D on the right.
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center,
                            PortPosition.Bottom_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Left_Lower,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        // C is the first MII port, so it pairs with A on the left, B takes
                        // Right_Center and D drops to Bottom_Center.
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Right_Center,
                            PortPosition.Left_Lower,
                            PortPosition.Bottom_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        // C is again A's partner, but with D Ebus, B goes to the bottom and D to
                        // the right.
                        return (
                            PortPosition.Left_Upper,
                            PortPosition.Bottom_Center,
                            PortPosition.Left_Lower,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        // Only D is MII, so D becomes Left_Lower, with B at Bottom_Center and C at
                        // Right_Center.
                        return (
                         PortPosition.Left_Upper,
                            PortPosition.Bottom_Center,
                            PortPosition.Right_Center,
                            PortPosition.Left_Lower
                         );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        // With no MII partner for A, A sits alone at Left_Center and the bottom
                        // edge splits between B at Bottom_Left and C at Bottom_Right.
                        return (
                            PortPosition.Left_Center,
                             PortPosition.Bottom_Left,
                             PortPosition.Bottom_Right,
                            PortPosition.Right_Center
                         );
                    }
                }
                else if (nodeInfo.PortA.IsEbus)
                {
                    // A is Ebus: A is always Left_Center and no left pairing happens; B, C, D
                    // spread over Bottom_Left, Bottom_Right and Right_Center, in that order unless
                    // a case below differs.
                    if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Bottom_Right,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Bottom_Right,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        // C is Ebus and D MII, so C takes Right_Center and D moves to
                        // Bottom_Right.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Right_Center,
                            PortPosition.Bottom_Right
                            );
                    }
                    else if (nodeInfo.PortB.IsMII && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Bottom_Right,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsMII)
                    {
                        // B is the only Ebus port among B, C, D, so B goes right and C and D fill
                        // the bottom from left to right.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Right_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Bottom_Right
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsMII && nodeInfo.PortD.IsEbus)
                    {
                        // Here B and C swap the bottom spots: C is Bottom_Left and B is
                        // Bottom_Right, while D stays at Right_Center.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Right,
                            PortPosition.Bottom_Left,
                            PortPosition.Right_Center
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsMII)
                    {
                        // As in the B MII, C Ebus, D MII case, C takes Right_Center and D
                        // Bottom_Right.
                        return (
                            PortPosition.Left_Center,
                            PortPosition.Bottom_Left,
                            PortPosition.Right_Center,
                            PortPosition.Bottom_Right
                            );
                    }
                    else if (nodeInfo.PortB.IsEbus && nodeInfo.PortC.IsEbus && nodeInfo.PortD.IsEbus)
                    {
                        return (
                           PortPosition.Left_Center,
                           PortPosition.Bottom_Left,
                           PortPosition.Bottom_Right,
                           PortPosition.Right_Center
                           );
                    }
                }
            }

            // Reached for every case the branches do not cover: a count of zero or above four, two
            // counted ports with none of B, C, D available, three counted ports with B, C, D all
            // available, or flag combinations that match no listed case.
            return (
               PortPosition.None,
               PortPosition.None,
               PortPosition.None,
               PortPosition.None
               );
        }


        /// <summary>
        /// True for any of the three left-edge positions; None and the other sides give false.
        /// </summary>
        public static bool AnyLeft(PortPosition x)
        {
            return x == PortPosition.Left_Upper ||
                x == PortPosition.Left_Center ||
                x == PortPosition.Left_Lower;
        }
        /// <summary>
        /// Collection form of AnyLeft: true if at least one element is on the left edge, false for
        /// an empty collection; Enumerable.Any throws ArgumentNullException if pos is null.
        /// </summary>
        public static bool AnyLeft(ICollection<PortPosition> pos)
        {
            return pos.Any(x => x == PortPosition.Left_Upper ||
                x == PortPosition.Left_Center ||
                x == PortPosition.Left_Lower);
        }

        /// <summary>
        /// True for Bottom_Left, Bottom_Center or Bottom_Right; None gives false.
        /// </summary>
        public static bool AnyBottom(PortPosition x)
        {
            return x == PortPosition.Bottom_Left ||
               x == PortPosition.Bottom_Center ||
               x == PortPosition.Bottom_Right;
        }
        /// <summary>
        /// Collection form of AnyBottom; an empty collection gives false.
        /// </summary>
        public static bool AnyBottom(ICollection<PortPosition> pos)
        {
            return pos.Any(x => x == PortPosition.Bottom_Left ||
               x == PortPosition.Bottom_Center ||
               x == PortPosition.Bottom_Right);
        }

        /// <summary>
        /// Includes Right_Upper and Right_Lower, which GetPosition never returns.
        /// </summary>
        public static bool AnyRight(PortPosition x)
        {
            return x == PortPosition.Right_Upper ||
                x == PortPosition.Right_Center ||
                x == PortPosition.Right_Lower;
        }
        /// <summary>
        /// Collection form of AnyRight; true if any element lies on the right edge.
        /// </summary>
        public static bool AnyRight(ICollection<PortPosition> pos)
        {
            return pos.Any(x => x == PortPosition.Right_Upper ||
                x == PortPosition.Right_Center ||
                x == PortPosition.Right_Lower);
        }
    }
}
