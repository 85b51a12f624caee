using System.Diagnostics;

namespace PelreLin.DranoVel.Programming.Model
{
    public class BLOCK
    {
        public Joint leftJoint;
        public Joint rightJoint;
        /// <summary>
        /// ljStartIndex and ljEndIndex are used as indices into leftJoint.branch by HasOnlyOnePart.
        /// </summary>
        public int ljStartIndex;
        public int ljEndIndex;
        public int rjStartIndex;
        public int rjEndIndex;

        public BLOCK()
        {
            leftJoint = null;
            rightJoint = null;
            ljStartIndex = 0;
            ljEndIndex = 0;
            rjStartIndex = 0;
            rjEndIndex = 0;
        }

        public BLOCK(Joint lj, Joint rj, int lsi, int lei, int rsi, int rei)
        {
            leftJoint = lj;
            rightJoint = rj;
            ljStartIndex = lsi;
            ljEndIndex = lei;
            rjStartIndex = rsi;
            rjEndIndex = rei;
        }

        /// <summary>
        /// Wraps one switch in a fresh pair of joints. The switch goes into the left joint's branch
        /// list and the right joint's merge list, and its prev and next are set to point back, so
        /// with all indices at 0 HasOnlyOnePart sees this single entry.
        /// </summary>
        public BLOCK(Switch pSwitch)
        {
            leftJoint = new Joint();
            rightJoint = new Joint();

            leftJoint.branch.Add(pSwitch);
            pSwitch.prev = leftJoint;
            rightJoint.merge.Add(pSwitch);
            pSwitch.next = rightJoint;

            ljStartIndex = 0;
            ljEndIndex = 0;
            rjStartIndex = 0;
            rjEndIndex = 0;
        }

        /// <summary>
        /// Same wiring as the switch constructor, applied to an instruction.
        /// </summary>
        public BLOCK(Inst pInst)
        {
            leftJoint = new Joint();
            rightJoint = new Joint();

            leftJoint.branch.Add(pInst);
            pInst.prev = leftJoint;
            rightJoint.merge.Add(pInst);
            pInst.next = rightJoint;

            ljStartIndex = 0;
            ljEndIndex = 0;
            rjStartIndex = 0;
            rjEndIndex = 0;
        }

        /// <summary>
        /// 该函数与DeletePointer的区别在于，Clear函数将Block中的变量都清空
        ///                                 DeletePointer只是解除与leftJoint和rightJoint的关系
        /// </summary>
        public void Clear()
        {
            leftJoint = null;
            rightJoint = null;
            // Clear sets the indices to -1, unlike the 0 the default constructor uses;
            // HasOnlyOnePart still returns false afterwards because the joints are null.
            ljStartIndex = -1;
            ljEndIndex = -1;
            rjStartIndex = -1;
            rjEndIndex = -1;
        }

        /// <summary>
        /// 该函数不删除它指向的Joint，只是在Block中删除指向它们的指针
        /// </summary>
        public void DeletePointer()
        {
            leftJoint = null;
            leftJoint = null;
            rightJoint = null;
            rightJoint = null;
        }

        /// <summary>
        /// 判断块中只有一个Part
        /// </summary>
        public bool HasOnlyOnePart()
        {
            // Returns true only when both joints exist, each index range covers a single position,
            // and that branch's next is the right joint. For example, a block built from one Inst
            // gives 0==0, 0==0 and next==rightJoint. The object casts force a reference
            // comparison.
            if (leftJoint != null && rightJoint != null)
                if (ljStartIndex == ljEndIndex && rjStartIndex == rjEndIndex)
                    if ((object)leftJoint.branch[ljStartIndex].next == (object)rightJoint)
                        return true;
            return false;
        }

        /// <summary>
        /// 复制
        /// </summary>
        public void Copy(BLOCK block)
        {
            // The joints are shared with the source block, not duplicated, so changes made to them
            // show through both blocks.
            leftJoint = block.leftJoint;
            rightJoint = block.rightJoint;
            ljStartIndex = block.ljStartIndex;
            ljEndIndex = block.ljEndIndex;
            rjStartIndex = block.rjStartIndex;
            rjEndIndex = block.rjEndIndex;
        }
    }
}
