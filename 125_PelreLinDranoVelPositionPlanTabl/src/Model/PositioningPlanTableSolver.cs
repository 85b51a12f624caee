/*
 * Turns the rows of a positioning plan table into plot points on an XY oscilloscope: single-axis
 * and multi-axis rows become speed-versus-pulse-position profiles, and paired two-axis rows become
 * straight segments or arcs in the pulse plane. DecidedDrawingAlgorithm picks the walker for the
 * table type and the rows to start from. Each walker draws one row into the next free channel,
 * stores where that row ended, looks up the row's NextStep in all four row lists, and then calls
 * itself or the other two-axis walker to continue the chain. Shared fields carry the chain between
 * calls: per-axis end positions and speeds, a common XY start for two-axis rows, four match flags,
 * the running channel counter, and the item numbers already drawn. IsBuild marks on the rows keep
 * the show-all loops from restarting a chain already drawn, and ClearIsBuild resets them at the
 * end of every DecidedDrawingAlgorithm branch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Common.Core;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using static PelreLin.DranoVel.Common.Core.AllDefinations;
using Math = System.Math;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PositioningPlanTableSolver
    {
        private double M_PI = Math.PI;

        /// <summary>
        /// Multiplier from radians to degrees; GetTrueAngleInCoordinateSpace applies it to the
        /// Math.Acos result so that arc angles are handled in degrees.
        /// </summary>
        private readonly double Radio2Degree = 180 / Math.PI;

        /// <summary>
        /// Multiplier from degrees to radians, used when the arc walker turns its 10-degree step
        /// angles back into points with Math.Cos and Math.Sin.
        /// </summary>
        private readonly double Degree2Radio = Math.PI / 180;

        private int MaxShowItem = 200;

        /// <summary>
        /// Number of speed sections per ramp. The section arrays are sized one larger because index
        /// 0 is left unfilled and sections run from 1 to this value. Each non-empty ramp list
        /// therefore gets this many section points plus one closing (0, objFrequency) entry, 21
        /// entries in all.
        /// </summary>
        private static int MAXACCSECNUM = 20;

        /// <summary>
        /// Index of the next oscilloscope channel to fill. Every drawn row, including a zero-length
        /// arc that gets no points, takes the channel at this index and then increments it, so rows
        /// land in channels in the order they are drawn. Only the constructor sets it to 0.
        /// </summary>
        private int chanelCount;

        /// <summary>
        /// Source of the four row lists (AxisList, AxisListMuti, DoubleAxisList,
        /// DoubleAxisCircleList) and of the conversion from user units to pulse strings.
        /// </summary>
        private PositionPlanTableManager P_OWMgr;

        /// <summary>
        /// Target plot; each drawn row writes its points into one XyPointSequence taken from
        /// GetChannel at the current channel index.
        /// </summary>
        private XyOscilloscope P_SimCanvas;

        private int InputMode;

        private int BeginID;

        private bool IsViewAll;

        /// <summary>
        /// Count of rows handled by the single-axis and two-axis walkers; the multi-axis walkers
        /// leave it unchanged.
        /// </summary>
        private uint ShowItemCount;

        /// <summary>
        /// Start of the move being drawn. The single-axis and multi-axis walkers load it from
        /// AxisBeginPosX/AxisBeginPosY for the row's axis, and for multi-axis rows the Y part is a
        /// carried start speed. The two-axis walkers instead keep it as the shared XY start point
        /// of the path, update it after each segment or arc, and reset it to 0 when a chain ends.
        /// </summary>
        private int BeginPosX;

        private int BeginPosY;

        /// <summary>
        /// Set when the latest NextStep lookup matched a row in the respective list. The four flags
        /// are fields, so a value set during one call is still set in later calls until the
        /// two-axis walkers clear all four at their start. The walkers read them to decide whether
        /// to recurse and into which walker.
        /// </summary>
        private bool isSingleAxis;

        private bool isSingleAxisMuti;

        private bool isDoubleAxis;

        private bool isDoubleAxisCircle;

        /// <summary>
        /// Set to 0 by the constructor. The walker methods take a parameter with the same name,
        /// which hides this field, so their itemIndex = i assignments change the parameter and not
        /// this field.
        /// </summary>
        private int itemIndex;

        /// <summary>
        /// Per-axis end pulse position of the last drawn row, indexed by (int)AxisNum, so axis
        /// values from 0 to 5 fit. The single-axis and multi-axis walkers read it as the start of
        /// the next row on that axis and set it to 0 when a chain ends.
        /// </summary>
        private int[] AxisBeginPosX = new int[6];

        /// <summary>
        /// Per-axis companion of AxisBeginPosX. Single-axis rows store 0 here. Multi-axis rows
        /// store the speed their drawn curve ended at, and the next multi-axis row on that axis
        /// uses that speed as its start speed.
        /// </summary>
        private int[] AxisBeginPosY = new int[6];

        /// <summary>
        /// Item numbers already drawn in the current chain. The walkers check this list before
        /// drawing a row and return when the row is already listed, which ends loops in NextStep
        /// chains. DecidedDrawingAlgorithm clears it before each chain it starts.
        /// </summary>
        private List<int> positionItems = new List<int>();

        /// <summary>
        /// Stores the manager, the plot and the view flags. It then starts with every axis at pulse
        /// 0 and speed 0, the channel counter at 0, and no NextStep match. For modes 1 to 4,
        /// DecidedDrawingAlgorithm overwrites the IsViewAll value given here on every call.
        /// </summary>
        public PositioningPlanTableSolver(PositionPlanTableManager p_OWMgr, XyOscilloscope p_SimCanvas,
            int inputMode, int beginID, bool isViewAll)
        {
            this.P_OWMgr = p_OWMgr;
            this.P_SimCanvas = p_SimCanvas;
            this.InputMode = inputMode;
            this.BeginID = beginID;
            this.IsViewAll = isViewAll;
            this.ShowItemCount = 0;
            this.BeginPosX = 0;
            this.BeginPosY = 0;

            for (int i = 0; i < 6; i++)
            {
                AxisBeginPosX[i] = 0;
                AxisBeginPosY[i] = 0;
            }

            this.chanelCount = 0;

            this.isSingleAxis = false;
            this.isSingleAxisMuti = false;
            this.isDoubleAxis = false;
            this.isDoubleAxisCircle = false;
            this.itemIndex = 0;
        }

        /// <summary>
        /// Finds the arc center for the chord from pStart to pEnd, given a signed offset of the
        /// center from the chord's middle point along the chord's normal. The sign of the offset
        /// chooses the side and its magnitude gives the distance. Both results are written through
        /// ref, and the method returns false only when a step throws. The circle walker negates the
        /// offset for a non-zero Direction, so the same offset then gives the center on the other
        /// side.
        /// </summary>
        public bool Get2DCircleCenterByCenterOffset(int centerOffset, Vector pStart, Vector pEnd, ref Vector pCenter, ref float radius)
        {
            try
            {
                // calculate middle point.
                Vector pMid = VectorExtension.MidPoint(pStart, pEnd);
                // With a zero offset no normal is needed: the center is the middle point, and the
                // radius is its distance to pEnd.
                if (centerOffset == 0)
                {
                    // 中心点等于中点
                    pCenter = pMid;
                    radius = (float)(pEnd - pMid).Length;
                    return true;
                }

                // The normal comes from the chord direction pEnd - pStart and is scaled to unit
                // length, so that |centerOffset| becomes the center's distance from the middle
                // point in pulses. The circle walker skips chords shorter than about 0.03 pulses
                // before calling, so a zero chord does not reach this step from there.
                Vector newNormalVec = VectorExtension.TurnLeft((pEnd - pStart));
                newNormalVec.Normalize();

                // find our centerPos.
                if (centerOffset >= 0)
                {
                    // A positive offset uses the reverse of the TurnLeft vector and a negative one
                    // uses it as is; the magnitude is applied separately on the next step.
                    newNormalVec *= -1;
                }

                // The radius is measured from pStart, so pStart always lies on the circle. pEnd
                // lies on it too as long as the normal is perpendicular to the chord.
                pCenter = pMid + Math.Abs(centerOffset) * newNormalVec;
                radius = (float)(pStart - pCenter).Length;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines the true angle (in degree) of vector in coordinate space
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        public float GetTrueAngleInCoordinateSpace(Vector vec)
        {
            // Returns the direction of vec in degrees, from -180 to 180. Math.Acos(X / Length)
            // gives the unsigned angle from the +X axis (0 to 180). Vector.Multiply with (0, 1) is
            // the dot product, which equals vec.Y, and a negative Y flips the sign so that angles
            // below the X axis come out negative. Examples: (1, 0) gives 0, (0, -2) gives -90, and
            // (-1, 0) gives 180 because Y = 0 keeps the positive sign. A zero vector divides 0 by
            // 0 and yields NaN.
            int tempCoefficient = 1;
            if (Vector.Multiply(vec, new Vector(0, 1)) < 0)
            {
                tempCoefficient = -1;
            }

            return (float)(Radio2Degree * Math.Acos(vec.X / vec.Length) * tempCoefficient);
        }

        /// <summary>
        /// 根据所需的速度参数表生成 1 轴加减速的速度曲线的各段速度的Pulse数
        /// </summary>
        /// <param name="objFrequency">目标速度</param>
        /// <param name="startStopFrequency">底速</param>
        /// <param name="accTime">加速时间</param>
        /// <param name="secFrequency">各加减速段速度间隔</param>
        /// <param name="dealAccPoints">加速点集合</param>
        public static void GenSingleAxisAccSectionInDeal(uint objFrequency, uint startStopFrequency, uint accTime,
            uint secFrequency, List<Vector> dealAccPoints)
        {
            // Builds the acceleration ramp as (pulse count, frequency) points appended to
            // dealAccPoints. A zero accTime, or a start-stop frequency above the target, leaves
            // the list untouched, and the caller reads an empty list as "no acceleration ramp".
            if (accTime == 0)
            {
                return;
            }

            if (startStopFrequency <= objFrequency)
            {
                // Section i runs at startStopFrequency + (i - 1) * secFrequency, for i from 1 to
                // MAXACCSECNUM. Its pulse count is ceil(frequency * ceil(accTime / 2) * 0.0001),
                // so the count grows in proportion to the section's frequency.
                SectionInfo[] secInfo = new SectionInfo[MAXACCSECNUM + 1];
                uint tempAccTimeHalf = 0;
                float tempRealTime = 0;

                // Half of accTime, rounded up: accTime 201 gives 101 and accTime 1 gives 1, so the
                // half is at least 1 for any accTime that gets past the zero check.
                tempAccTimeHalf = Convert.ToUInt32(Math.Ceiling((float)accTime * 0.5f));
                for (int i = 1; i <= MAXACCSECNUM; i++)
                {
                    if (i == 1)
                    {
                        secInfo[i].Frequency = startStopFrequency;
                    }
                    else
                    {
                        secInfo[i].Frequency = Convert.ToUInt32(startStopFrequency + (i - 1) * secFrequency);
                    }

                    // Example: startStopFrequency 150 and accTime 200 (half 100). Section 1 gives
                    // 150 * 100 * 0.0001 = 1.5, and the ceiling makes PauseNo 2. OutputTime is
                    // then 2 / 150 * 10000 = 133.3, converted to 133. Because of the ceiling,
                    // every section with a non-zero frequency gets at least one pulse.
                    secInfo[i].PauseNo = Convert.ToUInt32(Math.Ceiling((float)secInfo[i].Frequency * (float)tempAccTimeHalf * 0.0001));
                    secInfo[i].OutputTime = Convert.ToUInt32(((float)secInfo[i].PauseNo / (float)secInfo[i].Frequency) * 10000);

                    //实际输出加速时间for debug
                    tempRealTime = tempRealTime + (float)secInfo[i].OutputTime;
                    // Points are appended in ascending section order, so dealAccPoints[0] is the
                    // start-stop section and dealAccPoints[19] is the last ramp section.
                    dealAccPoints.Add(new Vector((float)secInfo[i].PauseNo, (float)secInfo[i].Frequency));
                }

                // Closing entry with pulse count 0 at the target frequency.
                // GenSingleAxisPointsInDeal ends its walk on reaching this last index and draws
                // the plateau at objFrequency from there; the zero pulse count means it adds no
                // distance.
                dealAccPoints.Add(new Vector(0, (float)objFrequency));
            }
        }

        /// <summary>
        /// 根据所需的速度参数表生成 1 轴加减速的速度曲线的各段速度的Pulse数
        /// </summary>
        /// <param name="objFrequency">目标速度</param>
        /// <param name="startStopFrequency">底速</param>
        /// <param name="decTime">减速时间</param>
        /// <param name="secFrequency">各段速度间隔</param>
        /// <param name="dealDePoints">减速点集合</param>
        public static void GenSingleAxisDecSectionInDeal(uint objFrequency, uint startStopFrequency, uint decTime,
            uint secFrequency, List<Vector> dealDePoints)
        {
            // Builds the deceleration ramp with the same layout as the acceleration ramp, but
            // counted down from the target. Section i runs at objFrequency - secFrequency *
            // (MAXACCSECNUM - i + 1). Sections whose step would reach or pass zero get frequency
            // 0, and therefore pulse count 0 and output time 0.
            if (decTime == 0)
            {
                return;
            }

            SectionInfo[] secInfo = new SectionInfo[MAXACCSECNUM + 1];
            uint tempDecTimeHalf = 0;
            float tempRealTime = 0;

            // Half of decTime, rounded up; here it is computed before the frequency check, but a
            // start-stop frequency above objFrequency still leaves dealDePoints untouched.
            tempDecTimeHalf = Convert.ToUInt32(Math.Ceiling((float)decTime * 0.5f));
            if (startStopFrequency <= objFrequency)
            {
                // The loop runs from the highest section down and inserts each point at the front,
                // so the finished list is in ascending frequency order like the acceleration list:
                // index 0 holds section 1 and index 19 holds section MAXACCSECNUM. Example:
                // objFrequency 1000 and secFrequency 45 give 955 at index 19, 910 at index 18 and
                // 100 at index 0.
                for (int i = MAXACCSECNUM; i >= 1; i--)
                {
                    if (i == MAXACCSECNUM)
                    {
                        secInfo[i].Frequency = objFrequency - secFrequency;
                    }
                    else if ((long)secFrequency * (MAXACCSECNUM - i + 1) < objFrequency)
                    {
                        secInfo[i].Frequency = Convert.ToUInt32(objFrequency - secFrequency * (MAXACCSECNUM - i + 1));
                    }
                    else
                    {
                        secInfo[i].Frequency = 0;
                    }

                    secInfo[i].PauseNo = Convert.ToUInt32(Math.Ceiling((float)secInfo[i].Frequency * (float)tempDecTimeHalf * 0.0001));
                    if (secInfo[i].Frequency == 0)
                    {
                        secInfo[i].OutputTime = 0;
                    }
                    else
                    {
                        secInfo[i].OutputTime = Convert.ToUInt32(((float)secInfo[i].PauseNo / (float)secInfo[i].Frequency) * 10000);
                    }

                    //实际输出加速时间for debug
                    tempRealTime = tempRealTime + (float)secInfo[i].OutputTime;
                    dealDePoints.Insert(0, new Vector((float)secInfo[i].PauseNo, (float)secInfo[i].Frequency));
                }

                // Appended after the loop, so unlike the section points it stays at the end, at
                // index MAXACCSECNUM, where the caller's walk treats it as the plateau entry.
                dealDePoints.Add(new Vector(0, (float)objFrequency));
            }
        }

        /// <summary>
        /// 绘制单轴速度的各点Pulse数
        /// </summary>
        /// <param name="startPulseNo">起始点Pulse的绝对数</param>
        /// <param name="objPulseNo">目的点Pulse的绝对数</param>
        /// <param name="objFrequency">目的速度</param>
        /// <param name="startStopFrequency">底速</param>
        /// <param name="accTime">加速时间</param>
        /// <param name="decTime">减速时间</param>
        /// <param name="drawSection"></param>
        public static void GenSingleAxisPointsInDeal(int startPulseNo, int objPulseNo, uint objFrequency,
            uint startStopFrequency, uint accTime, uint decTime, XyPointSequence drawSection)
        {
            // Draws one single-axis move as a velocity-versus-position polyline. X is the absolute
            // pulse position and Y the frequency, negated for moves toward smaller positions. A
            // move of zero length appends nothing.
            if (objPulseNo == startPulseNo)
            {
                return;
            }

            // Both direction values carry the same sign: +1 for moves toward larger positions and
            // -1 otherwise. Ramp offsets are multiplied by pulseNoDir and speeds by frequencyDir,
            // so a reverse move is drawn mirrored below the X axis.
            int pulseNoDir = (objPulseNo - startPulseNo) > 0 ? 1 : -1;

            float frequencyDir = 1;
            if (objPulseNo < startPulseNo)
            {
                frequencyDir = -1;
            }

            // When there is no speed change to show, or no ramp time at all, the move is drawn as
            // a rectangle: up from 0 to objFrequency at the start, flat to the target, then back
            // to 0. Example: start 0, target 1000 and objFrequency 500 give (0,0), (0,500),
            // (1000,500), (1000,0).
            if (objFrequency == startStopFrequency || (accTime == 0 && decTime == 0))
            {
                // plot absolute 1-axis current command report.
                Vector vX0 = new Vector(startPulseNo, 0);
                drawSection.Append(vX0);
                Vector vX1 = new Vector(startPulseNo, objFrequency * frequencyDir);
                drawSection.Append(vX1);
                Vector vX2 = new Vector(objPulseNo, objFrequency * frequencyDir);
                drawSection.Append(vX2);
                Vector vX3 = new Vector(objPulseNo, 0);
                drawSection.Append(vX3);
                return;
            }

            //取得加减速的分段数据
            int numberAccDe = 0;
            List<Vector> dealAccPoints = new List<Vector>();
            List<Vector> dealDePoints = new List<Vector>();

            // Step between sections. With a zero start-stop frequency the step is objFrequency /
            // 21 rounded up, and it also becomes the first section's frequency, so the 20 ramp
            // sections reach 20/21 of the target: objFrequency 2100 gives a step of 100 and
            // sections at 100 to 2000. Otherwise the step is (objFrequency - startStopFrequency) /
            // 20 rounded up: 1000 and 100 give 45.
            if (startStopFrequency == 0)
            {
                numberAccDe = Convert.ToInt32(Math.Ceiling((double)objFrequency / 21));
                GenSingleAxisAccSectionInDeal(objFrequency, (uint)numberAccDe, accTime, (uint)numberAccDe, dealAccPoints);
                GenSingleAxisDecSectionInDeal(objFrequency, (uint)numberAccDe, decTime, (uint)numberAccDe, dealDePoints);
            }
            else
            {
                numberAccDe = Convert.ToInt32(Math.Ceiling((double)(objFrequency - startStopFrequency) / 20));
                GenSingleAxisAccSectionInDeal(objFrequency, startStopFrequency, accTime, (uint)numberAccDe,
                    dealAccPoints);
                GenSingleAxisDecSectionInDeal(objFrequency, startStopFrequency, decTime, (uint)numberAccDe,
                    dealDePoints);
            }

            //总的脉冲数
            int realPulseNumber = Math.Abs(objPulseNo - startPulseNo);
            bool isSetSectionNode = false;
            uint numAccSection = Convert.ToUInt32(dealAccPoints.Count);
            uint numDeSection = Convert.ToUInt32(dealDePoints.Count);

            //已输出的总脉冲数
            int outputAccPulseNo = 0;
            int outputDePulseNo = 0;
            int outputAccTotulPulseNo = 0;
            int outputDeTotulPulseNo = 0;
            uint outputTotulPulseNo = 0;
            int f = 1;

            // Both ramps exist. The loop takes section f of each ramp together, starting at f = 1
            // so that the start-stop section at index 0 adds no pulses. It sums their pulse counts
            // until the total would pass the move length or the closing entry is reached. When a
            // start-stop frequency exceeds the target, both lists stay empty and none of the three
            // branches appends anything.
            if ((numAccSection != 0) && (numDeSection != 0))
            {
                if (objFrequency == startStopFrequency)
                {
                    drawSection.Append(new Vector(startPulseNo, 0));
                }

                // The curve starts at the start-stop speed at the start position; after the loop
                // the same speed is placed at objPulseNo to close the profile.
                drawSection.Append(new Vector(startPulseNo, startStopFrequency * frequencyDir));

                while (!isSetSectionNode)
                {
                    if (f < numAccSection)
                    {
                        outputAccPulseNo = Convert.ToInt32(dealAccPoints[f].X);
                    }

                    if (f < numDeSection)
                    {
                        outputDePulseNo = Convert.ToInt32(dealDePoints[f].X);
                    }

                    outputAccTotulPulseNo = outputAccTotulPulseNo + Convert.ToInt32(dealAccPoints[f].X);
                    outputDeTotulPulseNo = outputDeTotulPulseNo + Convert.ToInt32(dealDePoints[f].X);
                    outputTotulPulseNo = Convert.ToUInt32(outputAccTotulPulseNo + outputDeTotulPulseNo);

                    // Overshoot: both ramps cannot finish within the move. Section f is removed
                    // from both totals, and a flat top is drawn at the speed of acceleration
                    // section f, from the end of the shortened acceleration ramp to the start of
                    // the shortened deceleration ramp. Example: a 10-pulse move with acceleration
                    // pulses 1, 2, 3 and deceleration pulses 2, 2, 3 for f = 1..3 gives totals 3,
                    // 7, 13. At f = 3 the totals fall back to 3 and 4, and the flat top runs from
                    // start+3 to target-4.
                    if (outputTotulPulseNo > realPulseNumber)
                    {
                        isSetSectionNode = true;
                        outputAccTotulPulseNo = outputAccTotulPulseNo - Convert.ToInt32(dealAccPoints[f].X);
                        outputDeTotulPulseNo = outputDeTotulPulseNo - Convert.ToInt32(dealDePoints[f].X);

                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        Vector vX2 = new Vector(objPulseNo - outputDeTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX2);

                        f--;
                        break;
                    }
                    else if (outputTotulPulseNo == realPulseNumber)
                    {
                        isSetSectionNode = true;
                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        break;
                    }
                    else if (f == numAccSection - 1)
                    {
                        // Reached the closing (0, objFrequency) entry with distance left over: the
                        // profile gets a full plateau at objFrequency between the two ramps'
                        // summed lengths.
                        isSetSectionNode = true;
                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            objFrequency * frequencyDir);
                        drawSection.Append(vX1);
                        Vector vX2 = new Vector(objPulseNo - outputDeTotulPulseNo * pulseNoDir,
                            objFrequency * frequencyDir);
                        drawSection.Append(vX2);
                        break;
                    }

                    f++;
                }

                drawSection.Append(new Vector(objPulseNo, startStopFrequency * frequencyDir));
                if (objFrequency == startStopFrequency)
                {
                    drawSection.Append(new Vector(objPulseNo, 0));
                }
            }
            else if ((numAccSection != 0) && (numDeSection == 0)) //App only acc
            {
                // Only the acceleration list is filled, which happens when decTime is 0 and
                // accTime is not. The same summing runs over the acceleration sections alone, and
                // the slowdown is drawn as a vertical drop wherever the walk ends.
                drawSection.Append(new Vector(startPulseNo, startStopFrequency * frequencyDir));

                while (!isSetSectionNode)
                {
                    // In practice one of the three branches below ends the loop. The last branch
                    // fires at the closing entry, index Count - 1, before f can grow further.
                    if (f > dealAccPoints.Count)
                    {
                        break;
                    }

                    outputAccTotulPulseNo = outputAccTotulPulseNo + Convert.ToInt32(dealAccPoints[f].X);
                    outputTotulPulseNo = outputTotulPulseNo + (uint)dealAccPoints[f].X;
                    if (outputTotulPulseNo > realPulseNumber)
                    {
                        isSetSectionNode = true;
                        outputAccTotulPulseNo = outputAccTotulPulseNo - Convert.ToInt32(dealAccPoints[f].X);

                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        break;
                    }
                    else if (outputTotulPulseNo == realPulseNumber)
                    {
                        isSetSectionNode = true;
                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        break;
                    }
                    else if (f == (numAccSection - 1))
                    {
                        // At the closing entry the speed is objFrequency, so the curve stays flat
                        // at that speed from the end of the ramp to the target position.
                        isSetSectionNode = true;
                        Vector vX1 = new Vector(startPulseNo + outputAccTotulPulseNo * pulseNoDir,
                            (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        Vector vX2 = new Vector(objPulseNo, (float)dealAccPoints[f].Y * frequencyDir);
                        drawSection.Append(vX2);
                        break;
                    }

                    f++;
                }

                // If the walk ended at a non-zero speed, a vertical drop back to the start-stop
                // speed is added at the same position. (int)vX.Y truncates, so speeds with
                // magnitude below 1 count as zero.
                if (drawSection.Count > 0)
                {
                    Vector vX = drawSection.GetVector(drawSection.Count - 1);
                    if (Math.Abs((int)vX.Y) > 0.1)
                    {
                        drawSection.Append(new Vector(vX.X, startStopFrequency * frequencyDir));
                    }
                }
            }
            else if ((numAccSection == 0) && (numDeSection != 0)) //App only dec
            {
                // Only the deceleration list is filled (accTime 0, decTime not). Sections are
                // summed from the slow end, f = 1 upward, and the ramp is laid back from
                // objPulseNo. The exact-fit and closing-entry cases draw the jump to objFrequency
                // at the start position; the overshoot case starts directly at the shortened
                // ramp's first point.
                while (!isSetSectionNode)
                {
                    if (f > dealDePoints.Count)
                    {
                        break;
                    }

                    outputDeTotulPulseNo = outputDeTotulPulseNo + Convert.ToInt32(dealDePoints[f].X);
                    outputTotulPulseNo = outputTotulPulseNo + (uint)dealDePoints[f].X;
                    if (outputTotulPulseNo > realPulseNumber)
                    {
                        // Overshoot: section f is dropped from the total and the ramp starts at
                        // objPulseNo minus the remaining deceleration pulses, at section f's
                        // speed, then falls to the start-stop speed at the target.
                        isSetSectionNode = true;
                        outputDeTotulPulseNo = outputDeTotulPulseNo - Convert.ToInt32(dealDePoints[f].X);

                        Vector vX1 = new Vector(objPulseNo - outputDeTotulPulseNo * pulseNoDir,
                            (float)dealDePoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        Vector vX2 = new Vector(objPulseNo, startStopFrequency * frequencyDir);
                        drawSection.Append(vX2);
                        break;
                    }
                    else if (outputTotulPulseNo == realPulseNumber)
                    {
                        isSetSectionNode = true;

                        drawSection.Append(new Vector(startPulseNo, (float)objFrequency * frequencyDir));
                        drawSection.Append(new Vector(objPulseNo, startStopFrequency * frequencyDir));
                        break;
                    }
                    else if (f == (numDeSection - 1))
                    {
                        isSetSectionNode = true;
                        drawSection.Append(new Vector(startPulseNo, (float)objFrequency * frequencyDir));
                        Vector vX1 = new Vector((float)objPulseNo - outputDeTotulPulseNo * pulseNoDir,
                            dealDePoints[f].Y * frequencyDir);
                        drawSection.Append(vX1);
                        break;
                    }

                    f++;
                }

                drawSection.Append(new Vector((float)objPulseNo, startStopFrequency * frequencyDir));
                if (drawSection.Count > 0)
                {
                    // If the first drawn point is not at zero speed, a point at the start-stop
                    // speed is inserted at its X in front of it, which draws a vertical rise up to
                    // the first point.
                    Vector vX = drawSection.GetVector(0);
                    if (Math.Abs((int)vX.Y) > 0.1)
                    {
                        drawSection.Insert(0, new Vector(vX.X, startStopFrequency * frequencyDir));
                    }
                }
            }
        }

        /// <summary>
        /// 绘制单轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        public void SingleAxisItemPointsByRecursive(int itemIndex)
        {
            // Draws one single-axis row and follows its NextStep chain. Any exception inside ends
            // the walk silently through the empty catch, for example an index outside a list or a
            // pulse string that does not convert.
            try
            {
                SingleAxis tItem = this.P_OWMgr.PositionItem.AxisList[itemIndex];

                // Visited guard: a chain that leads back to a row already drawn in this chain
                // stops here.
                if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                {
                    return;
                }

                positionItems.Add(tItem.ItemNumber);
                // IsBuild marks the row so that the show-all loop in DecidedDrawingAlgorithm does
                // not start a new chain from it.
                tItem.IsBuild = true;

                // The move starts where the previous row on the same axis ended; (int)AxisNum
                // indexes the six-entry arrays.
                BeginPosX = AxisBeginPosX[(int)tItem.AxisNum];
                BeginPosY = AxisBeginPosY[(int)tItem.AxisNum];

                AddressMode tItemAddMode = tItem.AddressModeChoies;
                string tPulse = string.Empty;
                // Absolute modes convert the numeric GoalPosition to pulses, and all other modes
                // convert GoalPositionStringSimValue. The first argument to the manager is AxisNum
                // + 1. The result comes back as a string in tPulse and is parsed with
                // Convert.ToInt32 below.
                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPosition.ToString(), ref tPulse);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPositionStringSimValue, ref tPulse);
                }

                int objPulseNo = Convert.ToInt32(tPulse);
                uint objFrequency = Convert.ToUInt32(tItem.GoalVelocity);
                uint startStopFrequency = Convert.ToUInt32(tItem.InitialVelocity);
                uint accTime = Convert.ToUInt32(tItem.AccelerationTime);
                uint decTime = Convert.ToUInt32(tItem.DecelerationTime);

                // In the speed and velocity-plus-time address modes, a non-null simulated goal
                // velocity string replaces GoalVelocity. Only the velocity-plus-time modes also
                // take the simulated acceleration and deceleration times.
                if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                    || (tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                {
                    if (tItem.GoalVelocityStringSimValue != null)
                    {
                        objFrequency = Convert.ToUInt32(tItem.GoalVelocityStringSimValue);
                    }
                }

                if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                {
                    if (tItem.AccelerationTimeStringSimValue != null)
                    {
                        accTime = Convert.ToUInt32(tItem.AccelerationTimeStringSimValue);
                    }

                    if (tItem.DecelerationTimeStringSimValue != null)
                    {
                        decTime = Convert.ToUInt32(tItem.DecelerationTimeStringSimValue);
                    }
                }

                // For these two address modes the converted value is an offset from the axis's
                // current position: a goal of 500 pulses with the axis at 1200 targets 1700.
                if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                    || (tItemAddMode == AddressMode.RelativePositionAddress))
                {
                    objPulseNo = objPulseNo + BeginPosX;
                }

                // Each row takes the next free channel. The channel is named after the item
                // number, and the sequence description holds the axis.
                XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                chanelCount++;
                drawSection.Description = tItem.AxisNum.ToString();

                GenSingleAxisPointsInDeal(BeginPosX, objPulseNo, objFrequency, startStopFrequency, accTime, decTime,
                    drawSection);

                // The end position becomes the next start for this axis. Y stays 0 because
                // single-axis rows carry no speed over.
                AxisBeginPosX[(int)tItem.AxisNum] = objPulseNo;
                AxisBeginPosY[(int)tItem.AxisNum] = 0;

                ShowItemCount++;

                ActionEnd tItemAfterAction = tItem.AfterAction;
                string tItemNextStep = tItem.NextStep.ToString();
                // The chain ends on Jump_To_Single_Axis, or on Continue with NextStep 0. The axis
                // start is reset to 0 so that a later chain on this axis begins at the origin.
                if ((tItemAfterAction == ActionEnd.Jump_To_Single_Axis)
                    || (tItemAfterAction == ActionEnd.Continue && tItemNextStep == "0"))
                {
                    AxisBeginPosX[(int)tItem.AxisNum] = 0;
                    AxisBeginPosY[(int)tItem.AxisNum] = 0;
                    return;
                }

                // NextStep is looked up in all four lists in turn. Each match sets that list's
                // flag and the index, and because the lists are checked in order, a number found
                // in several lists leaves the index from the last of them. With no match the index
                // stays on the current row, so a recursive call would return at the visited guard.
                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                SingleAxis nextItem = this.P_OWMgr.PositionItem.AxisList[itemIndex];
                if (nextItem == null)
                {
                    return;
                }

                // In show-all mode the walk continues only while no multi-axis or two-axis flag is
                // set. In focus mode it continues only when isSingleAxis is set. The flags are not
                // cleared in this method, so a flag set earlier still counts here.
                if (IsViewAll)
                {
                    if (isSingleAxisMuti || isDoubleAxis || isDoubleAxisCircle)
                    {
                        return;
                    }
                    SingleAxisItemPointsByRecursive(itemIndex);
                }
                else
                {
                    if (isSingleAxis == false)
                    {
                        return;
                    }
                    SingleAxisItemPointsByRecursive(itemIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绘制单轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        /// <param name="axis"></param>
        public void SingleAxisItemPointsByRecursive(int itemIndex, Axis axis)
        {
            try
            {
                // Same walk as the one-argument overload, limited to axis. Rows on other axes are
                // neither drawn nor recorded in positionItems, but their NextStep is still
                // followed, so a chain that switches axes keeps being walked. The walk continues
                // only while isSingleAxis is set.
                SingleAxis tItem = this.P_OWMgr.PositionItem.AxisList[itemIndex];

                if (tItem.AxisNum == axis)
                {
                    if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                    {
                        return;
                    }

                    positionItems.Add(tItem.ItemNumber);
                    tItem.IsBuild = true;

                    BeginPosX = AxisBeginPosX[(int)tItem.AxisNum];
                    BeginPosY = AxisBeginPosY[(int)tItem.AxisNum];

                    AddressMode tItemAddMode = tItem.AddressModeChoies;
                    string tPulse = string.Empty;
                    if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                        || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                    {
                        this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                            tItem.GoalPosition.ToString(), ref tPulse);
                    }
                    else
                    {
                        this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                            tItem.GoalPositionStringSimValue, ref tPulse);
                    }

                    int objPulseNo = Convert.ToInt32(tPulse);
                    uint objFrequency = Convert.ToUInt32(tItem.GoalVelocity);
                    uint startStopFrequency = Convert.ToUInt32(tItem.InitialVelocity);
                    uint accTime = Convert.ToUInt32(tItem.AccelerationTime);
                    uint decTime = Convert.ToUInt32(tItem.DecelerationTime);

                    if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                        || (tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        if (tItem.GoalVelocityStringSimValue != null)
                        {
                            objFrequency = Convert.ToUInt32(tItem.GoalVelocityStringSimValue);
                        }
                    }

                    if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        if (tItem.AccelerationTimeStringSimValue != null)
                        {
                            accTime = Convert.ToUInt32(tItem.AccelerationTimeStringSimValue);
                        }

                        if (tItem.DecelerationTimeStringSimValue != null)
                        {
                            decTime = Convert.ToUInt32(tItem.DecelerationTimeStringSimValue);
                        }
                    }

                    if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                        || (tItemAddMode == AddressMode.RelativePositionAddress))
                    {
                        objPulseNo = objPulseNo + BeginPosX;
                    }

                    XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                    P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                    chanelCount++;
                    drawSection.Description = tItem.AxisNum.ToString();

                    GenSingleAxisPointsInDeal(BeginPosX, objPulseNo, objFrequency, startStopFrequency, accTime,
                        decTime, drawSection);

                    AxisBeginPosX[(int)tItem.AxisNum] = objPulseNo;
                    AxisBeginPosY[(int)tItem.AxisNum] = 0;
                }

                // Counted for every row the walk passes, whether or not the row matched axis and
                // was drawn.
                ShowItemCount++;

                ActionEnd tItemAfterAction = tItem.AfterAction;
                string tItemNextStep = tItem.NextStep.ToString();
                // The reset uses this row's own axis, which differs from the filtered axis when
                // the row was only passed through.
                if ((tItemAfterAction == ActionEnd.Jump_To_Single_Axis) || (tItemAfterAction == ActionEnd.Continue && tItemNextStep == "0"))
                {
                    AxisBeginPosX[(int)tItem.AxisNum] = 0;
                    AxisBeginPosY[(int)tItem.AxisNum] = 0;
                    return;
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                SingleAxis nextItem = this.P_OWMgr.PositionItem.AxisList[itemIndex];
                if (nextItem == null)
                {
                    return;
                }

                if (isSingleAxis == false)
                {
                    return;
                }
                SingleAxisItemPointsByRecursive(itemIndex, axis);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The generate single multi axis points.
        /// </summary>
        /// <param name="startPulseNo">起始点位置</param>
        /// <param name="ObjPulseNo">目标位置</param>
        /// <param name="startFrequency">启动停止速度</param>
        /// <param name="objFrequency">目标速度</param>
        /// <param name="intervalFrequency">加减速中间速度间隔</param>
        /// <param name="intervalTime">加减速中间支间隔时间</param>
        /// <param name="drawSection">输出点</param>
        public void GenSingleMultiAxisPoints(int startPulseNo, int ObjPulseNo, uint startFrequency, uint objFrequency,
            uint intervalFrequency, uint intervalTime, bool isContinuous, XyPointSequence drawSection)
        {
            // Draws one multi-axis move as a speed-versus-position polyline. The speed ramps
            // linearly from startFrequency toward objFrequency and is then held to the target.
            // There is no deceleration ramp. Unless isContinuous is set or the target speed is 0,
            // the curve drops to 0 at the target; otherwise it ends at its reached speed, which
            // the caller stores as the next row's start speed. A zero-length move appends nothing.
            if (ObjPulseNo == startPulseNo)
            {
                return;
            }

            // frequencyDirector says whether the ramp speeds up (+1) or slows down (-1).
            // pulseDirector gives the move direction and is also the sign applied to every plotted
            // speed.
            int frequencyDirector = objFrequency >= startFrequency ? 1 : -1;
            int pulseDirector = ObjPulseNo >= startPulseNo ? 1 : -1;
            // The incoming intervalFrequency is replaced. It becomes the speed change per step,
            // |objFrequency - startFrequency| / intervalTime with integer division, and each step
            // then counts as one time unit. Example: start 0, target 1000 and intervalTime 100
            // give 10 per step; an intervalTime of 0 gives 0, which means no ramp.
            if (intervalTime == 0)
            {
                intervalFrequency = 0;
            }
            else
            {
                intervalFrequency = Convert.ToUInt32(Math.Abs((int)(objFrequency - startFrequency)) / intervalTime);
            }

            intervalTime = 1;
            //plot first point.
            drawSection.Append(new Vector(startPulseNo, startFrequency * pulseDirector));

            // No ramp to draw, because the speeds are equal or the step is 0. A target speed of 0
            // leaves the sequence empty. Otherwise the curve is rebuilt from scratch: the start
            // speed at the start position when the step is 0, a jump to objFrequency there, flat
            // to the target, and a drop to 0 when startFrequency is not 0 and the move is not
            // continuous.
            if ((startFrequency == objFrequency)
                || (intervalFrequency == 0)
                || (intervalTime == 0))
            {
                if (objFrequency == 0)
                {
                    drawSection.Clear();
                    return;
                }

                drawSection.Clear();

                if (intervalFrequency == 0 || intervalTime == 0)
                {
                    drawSection.Append(new Vector(startPulseNo, startFrequency * pulseDirector));
                }

                drawSection.Append(new Vector(startPulseNo, objFrequency * pulseDirector));

                drawSection.Append(new Vector(ObjPulseNo, objFrequency * pulseDirector));

                if ((startFrequency != 0) && (isContinuous == false))
                {
                    drawSection.Append(new Vector(ObjPulseNo, 0));
                }

                objFrequency = drawSection.GetVector(drawSection.Count - 1).Y >= 0 ? Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y) : Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y * -1);
                return;
            }

            if (frequencyDirector > 0)
            {
                // One step would already reach the target speed, so the ramp is skipped and the
                // whole move is drawn at objFrequency. Example: start 990, target 1000 and
                // intervalTime 1 give a step of 10, and 990 + 10 >= 1000.
                if ((startFrequency + intervalFrequency) >= objFrequency)
                {
                    drawSection.Clear();
                    drawSection.Append(new Vector(startPulseNo, objFrequency * pulseDirector));
                    drawSection.Append(new Vector(ObjPulseNo, objFrequency * pulseDirector));
                    if ((startFrequency != 0) && (isContinuous == false))
                    {
                        drawSection.Append(new Vector(ObjPulseNo, 0));
                    }

                    objFrequency = drawSection.GetVector(drawSection.Count - 1).Y >= 0 ? Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y) : Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y * -1);
                    return;
                }
            }
            else
            {
                // The slowing counterpart: start 1000, target 990 and a step of 10 give 990 <=
                // 990, so the move is drawn flat at 990.
                if ((startFrequency - intervalFrequency) <= objFrequency)
                {
                    drawSection.Clear();
                    drawSection.Append(new Vector(startPulseNo, objFrequency * pulseDirector));
                    drawSection.Append(new Vector(ObjPulseNo, objFrequency * pulseDirector));
                    if ((startFrequency != 0) && (isContinuous == false))
                    {
                        drawSection.Append(new Vector(ObjPulseNo, 0));
                    }

                    objFrequency = drawSection.GetVector(drawSection.Count - 1).Y >= 0 ? Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y) : Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y * -1);
                    return;
                }
            }

            // Steps q = 1, 2, ... move the speed by q * intervalFrequency and advance the position
            // by ceil(speed * 0.001) pulses, which is at least 1 pulse for any positive speed.
            // Each candidate step is checked against the target speed, the target position and
            // zero speed. A failed check rolls back to the previous step held in the temp values,
            // while a passed target speed when speeding up is clamped to objFrequency instead.
            // Example: start 0 and step 10 give speeds 10, 20, 30 at positions start+1, +2, +3.
            int accPulseNo = startPulseNo;
            int tempAccPulseNo = accPulseNo;
            int currentFrequency = Convert.ToInt32(startFrequency);
            int tempCurrentFrequency = currentFrequency;
            int q = 1;
            bool isFind = false;
            while (!isFind)
            {
                currentFrequency = Convert.ToInt32(startFrequency + (q * intervalFrequency) * frequencyDirector);
                accPulseNo = Convert.ToInt32(accPulseNo + (Math.Ceiling(currentFrequency * intervalTime * 0.001)) * pulseDirector);

                if (frequencyDirector > 0)
                {
                    if (currentFrequency > objFrequency)
                    {
                        currentFrequency = Convert.ToInt32(objFrequency);
                        accPulseNo = Convert.ToInt32(tempAccPulseNo + (Math.Ceiling(currentFrequency * intervalTime * 0.001) * pulseDirector));
                        isFind = true;
                    }
                }
                else
                {
                    if (currentFrequency < objFrequency)
                    {
                        accPulseNo = tempAccPulseNo;
                        currentFrequency = tempCurrentFrequency;
                        isFind = true;
                    }
                }

                // Landing exactly on the target speed ends the ramp without a rollback.
                if (currentFrequency == objFrequency)
                {
                    isFind = true;
                }

                // Passing the target position rolls back to the previous step, so the ramp ends at
                // the last point that still lies within the move.
                if (pulseDirector > 0)
                {
                    if (accPulseNo > ObjPulseNo)
                    {
                        accPulseNo = tempAccPulseNo;
                        currentFrequency = tempCurrentFrequency;
                        isFind = true;
                    }
                }
                else
                {
                    if (accPulseNo < ObjPulseNo)
                    {
                        accPulseNo = tempAccPulseNo;
                        currentFrequency = tempCurrentFrequency;
                        isFind = true;
                    }
                }

                // A step that reaches zero speed is also rolled back, so the ramp ends at the last
                // non-zero speed it reached.
                if (currentFrequency == 0)
                {
                    accPulseNo = tempAccPulseNo;
                    currentFrequency = tempCurrentFrequency;
                    isFind = true;
                }

                tempAccPulseNo = accPulseNo;
                tempCurrentFrequency = currentFrequency;
                q += 1;
            }

            // End of the ramp, followed by a flat segment at the reached speed to the target
            // position when the ramp ended short of it.
            Vector v1 = new Vector(accPulseNo, currentFrequency * pulseDirector);
            drawSection.Append(v1);

            if (accPulseNo != ObjPulseNo)
            {
                if (objFrequency == 0)
                {
                    Vector v2 = new Vector(ObjPulseNo, currentFrequency * pulseDirector);
                    drawSection.Append(v2);
                }
                else
                {
                    Vector v2 = new Vector(ObjPulseNo, currentFrequency * pulseDirector);
                    drawSection.Append(v2);
                }
            }

            // A non-continuous move with a non-zero target speed ends with a drop to 0 at the
            // target, so the next row on this axis starts from speed 0.
            if ((isContinuous == false) && (objFrequency != 0))
            {
                drawSection.Append(new Vector(ObjPulseNo, 0));
            }

            objFrequency = drawSection.GetVector(drawSection.Count - 1).Y >= 0 ? Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y) : Convert.ToUInt32(drawSection.GetVector(drawSection.Count - 1).Y * -1);
        }

        /// <summary>
        /// 绘制多轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        public void SingleAxisMutiItemPointsByRecursive(int itemIndex)
        {
            // Draws one multi-axis row and follows its NextStep chain. Unlike single-axis rows,
            // each row starts at the speed where the previous row on the same axis ended.
            // Exceptions end the walk silently.
            try
            {
                SingleAxisMutiProcess tItem = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];

                if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                {
                    return;
                }

                positionItems.Add(tItem.ItemNumber);

                // Here BeginPosY is the start speed carried in AxisBeginPosY, and it is passed to
                // GenSingleMultiAxisPoints as startFrequency.
                BeginPosX = AxisBeginPosX[(int)tItem.AxisNum];
                BeginPosY = AxisBeginPosY[(int)tItem.AxisNum];

                tItem.IsBuild = true;
                AddressMode tItemAddMode = tItem.AddressModeChoies;

                string tPulse = string.Empty;
                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPosition.ToString(), ref tPulse);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPositionStringSimValue, ref tPulse);
                }

                int objPulseNo = Convert.ToInt32(tPulse);
                int objFrequency = Convert.ToInt32(tItem.GoalVelocity);
                // AccelerationDecelerationTime becomes the ramp length in steps (intervalTime);
                // the simulated string replaces it only in the velocity-plus-time modes.
                uint accDecTime = Convert.ToUInt32(tItem.AccelerationDecelerationTime);

                if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                    || (tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                {
                    if (tItem.GoalVelocityStringSimValue != null)
                    {
                        objFrequency = Convert.ToInt32(tItem.GoalVelocityStringSimValue);
                    }
                }

                if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                    || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                {
                    if (tItem.AccelerationDecelerationTimeStringSimValue != null)
                    {
                        accDecTime = Convert.ToUInt32(tItem.AccelerationDecelerationTimeStringSimValue);
                    }
                }

                // Passed in the intervalFrequency slot, which GenSingleMultiAxisPoints recomputes
                // before using it.
                uint startStopFrequency = Convert.ToUInt32(1);
                if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                    || (tItemAddMode == AddressMode.RelativePositionAddress))
                {
                    objPulseNo = objPulseNo + BeginPosX;
                }

                // A Continue row whose next step is a multi-axis row on the same axis is drawn as
                // continuous: no drop to 0 at the target, so the next row starts at the reached
                // speed. If NextStep matches no multi-axis row, the index stays on this row, whose
                // axis matches itself, so the row also counts as continuous.
                bool isContinuous = false;
                ActionEnd tItemAfterAction = tItem.AfterAction;
                string tItemNextStep = tItem.NextStep.ToString();
                if (tItemAfterAction == ActionEnd.Continue)
                {
                    for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                    {
                        if (this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber == tItem.NextStep)
                        {
                            // This lookup also sets isSingleAxisMuti, which the recursion check at
                            // the end reads.
                            isSingleAxisMuti = true;
                            itemIndex = i;
                            break;
                        }
                    }

                    SingleAxisMutiProcess nextItemMuti = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];
                    if ((nextItemMuti != null) && (tItem.AxisNum == nextItemMuti.AxisNum))
                    {
                        isContinuous = true;
                    }
                }

                XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                drawSection.Description = tItem.AxisNum.ToString();
                chanelCount++;
                // 绘制多轴命令曲线
                GenSingleMultiAxisPoints(BeginPosX, objPulseNo, (uint)BeginPosY, (uint)objFrequency, startStopFrequency, accDecTime, isContinuous,
                    drawSection);

                AxisBeginPosX[(int)tItem.AxisNum] = objPulseNo;
                // Stores the speed the drawn curve ended at: 0 after a drop, the held speed for a
                // continuous move, or objFrequency when nothing was drawn. Example: a continuous
                // row ending at 800 makes the next row on this axis ramp from 800.
                AxisBeginPosY[(int)tItem.AxisNum] = drawSection.Count > 0 ? (int)Math.Abs(drawSection.GetVector(drawSection.Count - 1).Y) : objFrequency;

                // End of chain: both the position and the carried speed of this axis return to 0.
                if ((tItemAfterAction == ActionEnd.Jump_To_Single_Axis)
                    || (tItemAfterAction == ActionEnd.Continue && tItemNextStep == "0"))
                {
                    AxisBeginPosX[(int)tItem.AxisNum] = 0;
                    AxisBeginPosY[(int)tItem.AxisNum] = 0;
                    return;
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                // Both show-all and focus mode continue only when isSingleAxisMuti is set; the
                // next row is always read from AxisListMuti at the found index.
                SingleAxisMutiProcess nextItem = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];
                if (nextItem == null)
                {
                    return;
                }

                if (IsViewAll)
                {
                    if (isSingleAxisMuti == false)
                    {
                        return;
                    }
                    SingleAxisMutiItemPointsByRecursive(itemIndex);
                }
                else
                {
                    if (isSingleAxisMuti == false)
                    {
                        return;
                    }
                    SingleAxisMutiItemPointsByRecursive(itemIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绘制多轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        /// <param name="axis"></param>
        public void SingleAxisMutiItemPointsByRecursive(int itemIndex, Axis axis)
        {
            try
            {
                // Same walk as the one-argument multi-axis overload, limited to axis. Only rows on
                // axis are drawn and recorded; rows on other axes are passed through, and their
                // NextStep still drives the walk.
                SingleAxisMutiProcess tItem = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];

                if (tItem.AxisNum == axis)
                {
                    if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                    {
                        return;
                    }

                    positionItems.Add(tItem.ItemNumber);

                    BeginPosX = AxisBeginPosX[(int)tItem.AxisNum];
                    BeginPosY = AxisBeginPosY[(int)tItem.AxisNum];

                    tItem.IsBuild = true;
                    AddressMode tItemAddMode = tItem.AddressModeChoies;

                    string tPulse = string.Empty;
                    if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                        || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                    {
                        this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                            tItem.GoalPosition.ToString(), ref tPulse);
                    }
                    else
                    {
                        this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                            tItem.GoalPositionStringSimValue, ref tPulse);
                    }

                    int objPulseNo = Convert.ToInt32(tPulse);
                    int objFrequency = Convert.ToInt32(tItem.GoalVelocity);
                    uint accDecTime = Convert.ToUInt32(tItem.AccelerationDecelerationTime);

                    if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                        || (tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        if (tItem.GoalVelocityStringSimValue != null)
                        {
                            objFrequency = Convert.ToInt32(tItem.GoalVelocityStringSimValue);
                        }
                    }

                    if ((tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time)
                        || (tItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        if (tItem.AccelerationDecelerationTimeStringSimValue != null)
                        {
                            accDecTime = Convert.ToUInt32(tItem.AccelerationDecelerationTimeStringSimValue);
                        }
                    }

                    uint startStopFrequency = Convert.ToUInt32(1);
                    if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                        || (tItemAddMode == AddressMode.RelativePositionAddress))
                    {
                        objPulseNo = objPulseNo + BeginPosX;
                    }

                    bool isContinuous = false;
                    ActionEnd tItemAfterAction = tItem.AfterAction;
                    string tItemNextStep = tItem.NextStep.ToString();
                    if (tItemAfterAction == ActionEnd.Continue)
                    {
                        for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                        {
                            if (this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber == tItem.NextStep)
                            {
                                isSingleAxisMuti = true;
                                itemIndex = i;
                                break;
                            }
                        }

                        SingleAxisMutiProcess nextItemMuti = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];
                        if ((nextItemMuti != null) && (tItem.AxisNum == nextItemMuti.AxisNum))
                        {
                            isContinuous = true;
                        }
                    }

                    XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                    P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                    drawSection.Description = tItem.AxisNum.ToString();
                    chanelCount++;
                    GenSingleMultiAxisPoints(BeginPosX, objPulseNo, (uint)BeginPosY, (uint)objFrequency,
                        startStopFrequency,
                        accDecTime, isContinuous, drawSection);

                    AxisBeginPosX[(int)tItem.AxisNum] = objPulseNo;
                    AxisBeginPosY[(int)tItem.AxisNum] = drawSection.Count > 0 ? (int)Math.Abs(drawSection.GetVector(drawSection.Count - 1).Y) : objFrequency;
                }

                // Read again outside the axis filter, so that rows on other axes also end or
                // continue the chain.
                ActionEnd tItemAfterAction1 = tItem.AfterAction;
                string tItemNextStep1 = tItem.NextStep.ToString();
                if ((tItemAfterAction1 == ActionEnd.Jump_To_Single_Axis)
                    || (tItemAfterAction1 == ActionEnd.Continue && tItemNextStep1 == "0"))
                {
                    // The reset uses this row's own axis, which may differ from the filtered axis.
                    AxisBeginPosX[(int)tItem.AxisNum] = 0;
                    AxisBeginPosY[(int)tItem.AxisNum] = 0;
                    return;
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep1) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep1) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep1) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep1) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                SingleAxisMutiProcess nextItem = this.P_OWMgr.PositionItem.AxisListMuti[itemIndex];
                if (nextItem == null)
                {
                    return;
                }

                if (isSingleAxisMuti == false)
                {
                    return;
                }
                SingleAxisMutiItemPointsByRecursive(itemIndex, axis);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 绘制双轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        public void DoubleAxisItemPointsByRecursive(int itemIndex)
        {
            try
            {
                // Draws one straight two-axis segment. The four match flags are cleared first, so
                // only this row's NextStep lookup decides what follows.
                isSingleAxis = false;
                isSingleAxisMuti = false;
                isDoubleAxis = false;
                isDoubleAxisCircle = false;

                // Rows in DoubleAxisList come in pairs: itemIndex holds the first axis and the
                // address mode, and itemIndex + 1 holds the second axis. Both goals are converted
                // with the first row's mode.
                DoubleAxis tItem = this.P_OWMgr.PositionItem.DoubleAxisList[itemIndex];

                if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                {
                    return;
                }

                positionItems.Add(tItem.ItemNumber);
                tItem.IsBuild = true;

                AddressMode tItemAddMode = tItem.AddressModeChoies;

                int objPulseNo1 = 0;
                int objPulseNo2 = 0;
                string tPulse1 = string.Empty;

                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPosition.ToString(), ref tPulse1);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPositionStringSimValue, ref tPulse1);
                }

                objPulseNo1 = Convert.ToInt32(tPulse1);

                // The partner row is marked built as well, so the show-all loop does not start a
                // chain from it; it is not added to positionItems.
                DoubleAxis nextItem = this.P_OWMgr.PositionItem.DoubleAxisList[itemIndex + 1];
                nextItem.IsBuild = true;
                string tPulse2 = string.Empty;

                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(nextItem.AxisNum) + 1,
                        nextItem.GoalPosition.ToString(), ref tPulse2);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(nextItem.AxisNum) + 1,
                        nextItem.GoalPositionStringSimValue, ref tPulse2);
                }

                objPulseNo2 = Convert.ToInt32(tPulse2);

                // Relative address modes add the shared XY start to both goals. That start is
                // BeginPosX/BeginPosY, not the per-axis arrays used by single-axis rows.
                if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                    || (tItemAddMode == AddressMode.RelativePositionAddress))
                {
                    objPulseNo1 = objPulseNo1 + BeginPosX;
                    objPulseNo2 = objPulseNo2 + Convert.ToInt32(BeginPosY);
                }

                // The segment is two points, from the current XY start to the target in pulses, on
                // one channel whose description is "first axis,second axis".
                XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                chanelCount++;
                drawSection.Description = tItem.AxisNum.ToString() + "," + nextItem.AxisNum.ToString();
                drawSection.Append(new Vector(BeginPosX, BeginPosY));
                drawSection.Append(new Vector(objPulseNo1, objPulseNo2));

                // The end becomes the start of the next two-axis segment or arc.
                BeginPosX = objPulseNo1;
                BeginPosY = objPulseNo2;

                ShowItemCount++;

                ActionEnd tItemAfterAction = tItem.AfterAction;
                string tItemNextStep = tItem.NextStep.ToString();
                // End of chain: the shared XY start returns to the origin.
                if ((tItemAfterAction == ActionEnd.Jump_To_Single_Axis)
                    || (tItemAfterAction == ActionEnd.Continue && tItemNextStep == "0"))
                {
                    BeginPosX = 0;
                    BeginPosY = 0;
                    return;
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                // A NextStep that leads to a single-axis or multi-axis row ends the two-axis walk.
                if (isSingleAxis || isSingleAxisMuti)
                {
                    return;
                }

                // In show-all mode a following arc is drawn only when its row pair uses the same
                // two axes in the same order; otherwise the XY start is reset for the next chain.
                if (IsViewAll && isDoubleAxisCircle)
                {
                    DoubleAxisCircle nextCircle1 = P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex];
                    DoubleAxisCircle nextCircle2 = P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex + 1];
                    if ((tItem.AxisNum == nextCircle1.AxisNum) && (nextItem.AxisNum == nextCircle2.AxisNum))
                    {
                        DoubleAxisCircleItemPointsByRecursive(itemIndex);
                    }
                    else
                    {
                        BeginPosX = 0;
                        BeginPosY = 0;
                    }

                    return;
                }

                // Otherwise the index is read from the line list. Show-all mode requires both axes
                // to match and then calls the line walker on a line match, or the arc walker with
                // the same index otherwise. A mismatch in show-all mode resets the XY start. Focus
                // mode continues with a line when the first axis matches.
                DoubleAxis nextItem1 = P_OWMgr.PositionItem.DoubleAxisList[itemIndex];
                DoubleAxis nextItem2 = P_OWMgr.PositionItem.DoubleAxisList[itemIndex + 1];
                if (nextItem1 == null)
                {
                    return;
                }

                if (IsViewAll)
                {
                    if ((tItem.AxisNum == nextItem1.AxisNum) && (nextItem.AxisNum == nextItem2.AxisNum))
                    {
                        if (isDoubleAxis)
                        {
                            DoubleAxisItemPointsByRecursive(itemIndex);
                        }
                        else
                        {
                            DoubleAxisCircleItemPointsByRecursive(itemIndex);
                        }
                    }
                    else
                    {
                        BeginPosX = 0;
                        BeginPosY = 0;
                    }
                }
                else
                {
                    if (tItem.AxisNum != nextItem1.AxisNum)
                    {
                        return;
                    }

                    DoubleAxisItemPointsByRecursive(itemIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool IsFindNextStep(string nextStep)
        {
            // True when any arc row's item number, in string form, equals nextStep; the loop scans
            // the whole list even after a match.
            bool isFind = false;
            foreach (DoubleAxisCircle circleProcess in P_OWMgr.PositionItem.DoubleAxisCircleList)
            {
                if (circleProcess.ItemNumber.ToString() == nextStep)
                {
                    isFind = true;
                }
            }

            return isFind;
        }

        /// <summary>
        /// 绘制双轴启动停止单元的位置命令曲线，由递归函数组成
        /// </summary>
        /// <param name="itemIndex">输出一项的索引</param>
        public void DoubleAxisCircleItemPointsByRecursive(int itemIndex)
        {
            try
            {
                // Draws one two-axis arc from the current XY start to the pair's goal. The first
                // row of the pair supplies the address mode, Direction and CircleOffset, and the
                // second row supplies the second axis goal. The flags are cleared first, as in the
                // line walker.
                isSingleAxis = false;
                isSingleAxisMuti = false;
                isDoubleAxis = false;
                isDoubleAxisCircle = false;
                DoubleAxisCircle tItem = this.P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex];
                if (positionItems.Where(x => x == tItem.ItemNumber).Any())
                {
                    return;
                }

                positionItems.Add(tItem.ItemNumber);
                tItem.IsBuild = true;

                AddressMode tItemAddMode = tItem.AddressModeChoies;

                int objPulseNo1 = 0;
                int objPulseNo2 = 0;
                string tPulse1 = string.Empty;

                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPosition.ToString(), ref tPulse1);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(tItem.AxisNum) + 1,
                        tItem.GoalPositionStringSimValue, ref tPulse1);
                }

                objPulseNo1 = Convert.ToInt32(tPulse1);

                // Direction 0 draws the arc with falling angles. Any other value negates the
                // offset and draws it with rising angles.
                uint tCirDirIs = (uint)tItem.Direction;
                uint tItemCenterOffset = (uint)tItem.CircleOffset;
                DoubleAxisCircle nextItem = P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex + 1];
                nextItem.IsBuild = true;
                string tPulse2 = string.Empty;
                if (tItem.AddressModeChoies == AddressMode.AbsolutePosition
                    || tItem.AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(nextItem.AxisNum) + 1,
                        nextItem.GoalPosition.ToString(), ref tPulse2);
                }
                else
                {
                    this.P_OWMgr.GetPulseValueTransferFormUserUnit(Convert.ToInt32(nextItem.AxisNum) + 1,
                        nextItem.GoalPositionStringSimValue, ref tPulse2);
                }

                objPulseNo2 = Convert.ToInt32(tPulse2);

                if ((tItemAddMode == AddressMode.AbsolutePositionAddress)
                    || (tItemAddMode == AddressMode.RelativePositionAddress))
                {
                    objPulseNo1 = objPulseNo1 + BeginPosX;
                    objPulseNo2 = objPulseNo2 + BeginPosY;
                }

                Vector end = new Vector(objPulseNo1, objPulseNo2);
                Vector start = new Vector(BeginPosX, BeginPosY);
                Vector diff = start - end;

                // Jump command case, or same start/end points case, can't calculate circle center point.
                // So, treat circle as a simple point.
                if (diff.LengthSquared < 0.001)
                {
                    // The row still takes and names a channel, but no points are added, and the
                    // walk then goes on from the target like any other row.
                    XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                    P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                    drawSection.Description = tItem.AxisNum.ToString() + "," + nextItem.AxisNum.ToString();
                    chanelCount++;
                }
                else
                {
                    // Calculate center point of the circle.
                    Vector center = new Vector(0, 0);
                    float R = 0;
                    if (tCirDirIs == 0)
                    {
                        // A failed center calculation ends the walk without updating the XY start.
                        if (!Get2DCircleCenterByCenterOffset((int)tItemCenterOffset, start, end, ref center, ref R))
                        {
                            return;
                        }

                        float startAngle = 0;
                        float endAngle = 0;
                        // Start and end angles are measured around the center. For falling angles
                        // the start is raised by 360 when it is below the end, so the loop always
                        // walks down from start to end. Example: start 30 and end 90 become 390
                        // down to 90, which is 31 points at 10-degree steps, followed by the exact
                        // end point.
                        startAngle = GetTrueAngleInCoordinateSpace(start - center);
                        endAngle = GetTrueAngleInCoordinateSpace(end - center);
                        if (startAngle < endAngle)
                        {
                            startAngle = startAngle + 360;
                        }

                        const float StepAngle = 10;
                        XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                        P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                        chanelCount++;
                        // Arc points do not increase in X, so the sequence is told to accept
                        // unsorted data.
                        drawSection.AcceptsUnsortedData = true;
                        drawSection.Description = tItem.AxisNum.ToString() + "," + nextItem.AxisNum.ToString();

                        for (float tempAngle = startAngle; tempAngle >= endAngle; tempAngle -= StepAngle)
                        {
                            Vector vec = center + (double)R * new Vector(Math.Cos(Degree2Radio * tempAngle),
                                                             Math.Sin(Degree2Radio * tempAngle));
                            drawSection.Append(vec);

                            // When the next step would pass endAngle, the exact end point is
                            // appended, so the arc ends on the target even when the span is not a
                            // multiple of 10 degrees.
                            if ((tempAngle - StepAngle) < endAngle)
                            {
                                drawSection.Append(end);
                            }
                        }
                    }
                    else
                    {
                        // The other direction takes the center from the negated offset and walks
                        // the angles upward, raising the end by 360 when it is below the start.
                        // Example: start 170 and end -170 become 170 up to 190, with points at
                        // 170, 180 and 190, then the end point.
                        if (false == Get2DCircleCenterByCenterOffset((int)tItemCenterOffset * (-1), start, end, ref center, ref R))
                        {
                            return;
                        }

                        float startAngle = 0;
                        float endAngle = 0;
                        startAngle = GetTrueAngleInCoordinateSpace(start - center);
                        endAngle = GetTrueAngleInCoordinateSpace(end - center);
                        if (endAngle < startAngle)
                        {
                            endAngle = endAngle + 360;
                        }

                        const float StepAngle = 10;
                        XyPointSequence drawSection = P_SimCanvas.GetChannel(chanelCount).Sequence as XyPointSequence;
                        P_SimCanvas.GetChannel(chanelCount).Name = tItem.ItemNumber.ToString();
                        chanelCount++;
                        drawSection.AcceptsUnsortedData = true;
                        drawSection.Description = tItem.AxisNum.ToString() + "," + nextItem.AxisNum.ToString();

                        for (float tempAngle = startAngle; tempAngle <= endAngle; tempAngle += StepAngle)
                        {
                            Vector vec = center + (double)R * new Vector(Math.Cos(Degree2Radio * tempAngle),
                                                             Math.Sin(Degree2Radio * tempAngle));
                            drawSection.Append(vec);

                            if (((tempAngle + StepAngle) > endAngle))
                            {
                                drawSection.Append(end);
                            }
                        }
                    }
                }

                // The arc's end becomes the next XY start.
                BeginPosX = objPulseNo1;
                BeginPosY = objPulseNo2;

                ShowItemCount++;
                ActionEnd tItemAfterAction = tItem.AfterAction;
                string tItemNextStep = tItem.NextStep.ToString();
                if ((tItemAfterAction == ActionEnd.Jump_To_Single_Axis)
                    || (tItemAfterAction == ActionEnd.Continue && tItemNextStep == "0"))
                {
                    BeginPosX = 0;
                    BeginPosY = 0;
                    return;
                }

                // In focus mode, a Continue step that is not an arc row ends the walk here.
                if ((tItemAfterAction == ActionEnd.Continue) && (IsViewAll == false))
                {
                    if (IsFindNextStep(tItemNextStep) == false)
                    {
                        return;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisList[i].ItemNumber)
                    {
                        isSingleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.AxisListMuti[i].ItemNumber)
                    {
                        isSingleAxisMuti = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisList[i].ItemNumber)
                    {
                        isDoubleAxis = true;
                        itemIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                {
                    if (Convert.ToInt32(tItemNextStep) == this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].ItemNumber)
                    {
                        isDoubleAxisCircle = true;
                        itemIndex = i;
                        break;
                    }
                }

                // As in the line walker, a step into a single-axis or multi-axis row ends the
                // two-axis walk.
                if (isSingleAxis || isSingleAxisMuti)
                {
                    return;
                }

                // In show-all mode, a following line with no arc match is drawn only when its pair
                // has the same two axes; otherwise the XY start is reset.
                if (IsViewAll && isDoubleAxis && !isDoubleAxisCircle)
                {
                    DoubleAxis nextLine1 = P_OWMgr.PositionItem.DoubleAxisList[itemIndex];
                    DoubleAxis nextLine2 = P_OWMgr.PositionItem.DoubleAxisList[itemIndex + 1];
                    if ((tItem.AxisNum == nextLine1.AxisNum) && (nextItem.AxisNum == nextLine2.AxisNum))
                    {
                        DoubleAxisItemPointsByRecursive(itemIndex);
                    }
                    else
                    {
                        BeginPosX = 0;
                        BeginPosY = 0;
                    }

                    return;
                }

                // Otherwise the index is read from the arc list. Show-all mode requires both axes
                // to match and picks the line or arc walker by isDoubleAxis. Focus mode continues
                // with another arc when the first axis matches.
                DoubleAxisCircle nextItem1 = P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex];
                DoubleAxisCircle nextItem2 = P_OWMgr.PositionItem.DoubleAxisCircleList[itemIndex + 1];
                if (nextItem1 == null)
                {
                    return;
                }

                if (IsViewAll)
                {
                    if ((tItem.AxisNum == nextItem1.AxisNum) && (nextItem.AxisNum == nextItem2.AxisNum))
                    {
                        if (isDoubleAxis)
                        {
                            DoubleAxisItemPointsByRecursive(itemIndex);
                        }
                        else
                        {
                            DoubleAxisCircleItemPointsByRecursive(itemIndex);
                        }
                    }
                    else
                    {
                        BeginPosX = 0;
                        BeginPosY = 0;
                    }
                }
                else
                {
                    if (tItem.AxisNum != nextItem1.AxisNum)
                    {
                        return;
                    }

                    DoubleAxisCircleItemPointsByRecursive(itemIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 确定绘制那种命令类型
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="showAll"></param>
        /// <param name="focus"></param>
        /// <param name="isDisplayAllAxis"></param>
        /// <param name="axis"></param>
        public void DecidedDrawingAlgorithm(int mode, bool showAll, int focus, bool isDisplayAllAxis, Axis axis)
        {
            // mode picks the table type: 1 single-axis, 2 multi-axis, 3 two-axis lines, 4 two-axis
            // arcs; any other value draws nothing. showAll draws every chain, otherwise only the
            // chain that starts at row focus. For single-axis and multi-axis tables, a false
            // isDisplayAllAxis limits drawing to rows on axis.
            switch (mode)
            {
                case 1: // Single Axis Positioning Plan
                    {
                        if (showAll)
                        {
                            IsViewAll = true;
                            if (isDisplayAllAxis)
                            {
                                // Each row not yet drawn by an earlier chain starts a new chain.
                                // positionItems is cleared for each chain, while IsBuild stays set
                                // across chains until ClearIsBuild.
                                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                                {
                                    if (this.P_OWMgr.PositionItem.AxisList[i].IsBuild == false)
                                    {
                                        positionItems.Clear();
                                        SingleAxisItemPointsByRecursive(i);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisList.Count; i++)
                                {
                                    if ((this.P_OWMgr.PositionItem.AxisList[i].AxisNum == axis) &&
                                        (this.P_OWMgr.PositionItem.AxisList[i].IsBuild == false))
                                    {
                                        positionItems.Clear();
                                        SingleAxisItemPointsByRecursive(i, axis);
                                    }
                                }
                            }

                            ClearIsBuild();
                        }
                        else
                        {
                            IsViewAll = false;
                            if (isDisplayAllAxis)
                            {
                                positionItems.Clear();
                                SingleAxisItemPointsByRecursive(focus);
                                // The focus row's IsBuild is cleared right after its chain;
                                // ClearIsBuild below then clears every row.
                                this.P_OWMgr.PositionItem.AxisList[focus].IsBuild = false;
                            }
                            else
                            {
                                if (this.P_OWMgr.PositionItem.AxisList[focus].AxisNum == axis)
                                {
                                    positionItems.Clear();
                                    SingleAxisItemPointsByRecursive(focus, axis);
                                    this.P_OWMgr.PositionItem.AxisList[focus].IsBuild = false;
                                }
                            }

                            ClearIsBuild();
                        }
                    }

                    break;
                case 2: // Multi-Axis Positioning Plan
                    {
                        if (showAll)
                        {
                            IsViewAll = true;
                            if (isDisplayAllAxis)
                            {
                                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                                {
                                    if (this.P_OWMgr.PositionItem.AxisListMuti[i].IsBuild == false)
                                    {
                                        positionItems.Clear();
                                        SingleAxisMutiItemPointsByRecursive(i);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < this.P_OWMgr.PositionItem.AxisListMuti.Count; i++)
                                {
                                    if ((this.P_OWMgr.PositionItem.AxisListMuti[i].IsBuild == false) &&
                                        (this.P_OWMgr.PositionItem.AxisListMuti[i].AxisNum == axis))
                                    {
                                        positionItems.Clear();
                                        SingleAxisMutiItemPointsByRecursive(i, axis);
                                    }
                                }
                            }

                            ClearIsBuild();
                        }
                        else
                        {
                            IsViewAll = false;
                            if (isDisplayAllAxis)
                            {
                                positionItems.Clear();
                                SingleAxisMutiItemPointsByRecursive(focus);
                                this.P_OWMgr.PositionItem.AxisListMuti[focus].IsBuild = false;
                            }
                            else
                            {
                                if (this.P_OWMgr.PositionItem.AxisListMuti[focus].AxisNum == axis)
                                {
                                    positionItems.Clear();
                                    SingleAxisMutiItemPointsByRecursive(focus, axis);
                                    this.P_OWMgr.PositionItem.AxisListMuti[focus].IsBuild = false;
                                }
                            }

                            ClearIsBuild();
                        }
                    }

                    break;
                case 3: // double path positioning plan
                    {
                        if (showAll)
                        {
                            IsViewAll = true;
                            // Modes 3 and 4 draw the same in show-all mode: all line chains first,
                            // then every arc chain that was not reached from a line.
                            for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                            {
                                if (this.P_OWMgr.PositionItem.DoubleAxisList[i].IsBuild == false)
                                {
                                    positionItems.Clear();
                                    DoubleAxisItemPointsByRecursive(i);
                                }
                            }

                            for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                            {
                                if (this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].IsBuild == false)
                                {
                                    positionItems.Clear();
                                    DoubleAxisCircleItemPointsByRecursive(i);
                                }
                            }

                            ClearIsBuild();
                        }
                        else
                        {
                            IsViewAll = false;
                            // Rows are stored in pairs, so an odd focus, which is the second axis
                            // row of a pair, moves to the pair's first row: focus 5 draws the pair
                            // that starts at 4.
                            if (focus % 2 == 0)
                            {
                                positionItems.Clear();
                                DoubleAxisItemPointsByRecursive(focus);
                            }
                            else
                            {
                                positionItems.Clear();
                                DoubleAxisItemPointsByRecursive(focus - 1);
                            }

                            // Clears the line row at the focus index, not at the pair start;
                            // ClearIsBuild then clears all rows anyway.
                            this.P_OWMgr.PositionItem.DoubleAxisList[focus].IsBuild = false;
                            ClearIsBuild();
                        }
                    }

                    break;
                case 4: // Double path positioning plan
                    {
                        if (showAll)
                        {
                            IsViewAll = true;
                            for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisList.Count; i++)
                            {
                                if (this.P_OWMgr.PositionItem.DoubleAxisList[i].IsBuild == false)
                                {
                                    positionItems.Clear();
                                    DoubleAxisItemPointsByRecursive(i);
                                }
                            }

                            for (int i = 0; i < this.P_OWMgr.PositionItem.DoubleAxisCircleList.Count; i++)
                            {
                                if (this.P_OWMgr.PositionItem.DoubleAxisCircleList[i].IsBuild == false)
                                {
                                    positionItems.Clear();
                                    DoubleAxisCircleItemPointsByRecursive(i);
                                }
                            }

                            ClearIsBuild();
                        }
                        else
                        {
                            IsViewAll = false;
                            // Same pairing rule for arc rows: an odd focus starts the arc walk
                            // from the row before it.
                            if (focus % 2 == 0)
                            {
                                positionItems.Clear();
                                DoubleAxisCircleItemPointsByRecursive(focus);
                            }
                            else
                            {
                                positionItems.Clear();
                                DoubleAxisCircleItemPointsByRecursive(focus - 1);
                            }

                            this.P_OWMgr.PositionItem.DoubleAxisCircleList[focus].IsBuild = false;
                            ClearIsBuild();
                        }
                    }

                    break;
            }
        }

        private void ClearIsBuild()
        {
            // Resets IsBuild on every row of all four lists, so the next DecidedDrawingAlgorithm
            // call can start chains from any row.
            foreach (SingleAxis tItem in this.P_OWMgr.PositionItem.AxisList)
            {
                tItem.IsBuild = false;
            }

            foreach (SingleAxisMutiProcess tItem in this.P_OWMgr.PositionItem.AxisListMuti)
            {
                tItem.IsBuild = false;
            }

            foreach (DoubleAxis tItem in this.P_OWMgr.PositionItem.DoubleAxisList)
            {
                tItem.IsBuild = false;
            }

            foreach (DoubleAxisCircle tItem in this.P_OWMgr.PositionItem.DoubleAxisCircleList)
            {
                tItem.IsBuild = false;
            }
        }
    }
}
