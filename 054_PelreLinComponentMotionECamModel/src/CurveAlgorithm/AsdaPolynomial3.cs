using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 3-order ODM Polynomial Curve
    /// </summary>
    public class AsdaPolynomial3 : ICoefficientsNPoint, ICurve
    {
        private List<Vector> cPoints;
        //y values with two virtual keypoints before the first and three after the last keypoint
        private double[] o_hPos;
        //y offset of multi-sectioned curve 
        private double o_offset;
        //equidistant delta x
        private double o_deltaX;
        //equidistant T for 3 order odm polynomial
        private double EquidistantT = 100;

        public AsdaPolynomial3()
        {
            // This curve needs at least six key points, or GetY, GetdY and GetddY return 0.
            this.CurveProp = new Curves.CurveProperties()
            {
                MinmumOfKeyPointNumber = 6,
                IsAutoCalculateVelocity = true,
                IsAutoCalculateAcceleration = true,
                IsAutoCalculateJerk = true,
                IsSymmtryCanEdit = false,
            };
        }

        public Curves.CurveProperties CurveProp { get; }

        /// <summary>
        /// Calculate all coefficients set in this n-points curve
        /// </summary>
        /// <param name="points">n-points,n<=721</param>
        public void CalculateCoefficients(IEnumerable<Vector> points)
        {
            //step0:read x and y into lists
            var nPointsCount = points.Count();
            // Checked before ToList so an empty input fails with its own message.
            if (nPointsCount == 0) throw new Exception("point number is 0");
            this.cPoints = points.ToList();
            var listY = points.Select(x => x.Y).ToList();
            var listX = points.Select(x => x.X).ToList();

            //check point number
            if (nPointsCount < 5 || nPointsCount > 721)
            {
                // The lower bound of five keeps listY[3] and listY[nPointsCount - 3] within range.
                throw new Exception("point number is out of range (5~721)");
            }

            //step1:calculate y offset
            this.o_offset = listY.Last() - listY.First();

            //step2;calculate equidistant dx value
            this.o_deltaX = ((listX.Max() - listX.Min()) / (EquidistantT * (nPointsCount - 1)));

            //calculate o_hPos
            /**
             *  Given n-points=[p1,p2,p3,p4,...,pn-2,pn-1,pn]
             *  Add the virtual keypoints into the sequence, 
             *  then it becomes to 
             *  
             *  [v1,v2,p1,...,pn,vn+1,vn+2,vn+3]
             *    Get virtual point by the way as follows:
             *    v1=pn-2-offset,
             *    v2=pn-1-offset,
             *    vn+1=p2+offset,
             *    vn+2=p3+offset,
             *    vn+3=p4+offset
             *    
             *  Be aware: 
             *  1)the virtual points are y only, no x
             *  2)listY = [p1,p2,p3,p4,...,pn-2,pn-1,pn]
             */
            this.o_hPos = new double[nPointsCount + 5];
            // The first two virtual points repeat values from the end of the list, shifted down by
            // the total rise.
            this.o_hPos[0] = listY[nPointsCount - 3] - o_offset;
            this.o_hPos[1] = listY[nPointsCount - 2] - o_offset;
            for (int i = 0; i < nPointsCount; i++)
            {
                o_hPos[i + 2] = listY[i];
            }
            // The last three virtual points repeat the values at indices 1 to 3, shifted up by the
            // total rise.
            this.o_hPos[nPointsCount + 2] = listY[1] + o_offset;
            this.o_hPos[nPointsCount + 3] = listY[2] + o_offset;
            this.o_hPos[nPointsCount + 4] = listY[3] + o_offset;
        }

        /// <summary>
        /// Get y value
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetY(double x)
        {
            //step0: sanity check
            if (this.cPoints == null || this.cPoints.Count < this.CurveProp.MinmumOfKeyPointNumber) return 0;

            //step1:get close kp index on given x
            var preClosedIndex = GetPreClosedIndex(x);
            // The index found here also selects six entries of o_hPos; the first key point k maps
            // to o_hPos[k + 2].
            var preKp = this.cPoints[preClosedIndex];

            //step2:calculate y point
            //take six consecutive values of o_hPos starting at the pre closed index
            double Phk_1 = o_hPos[preClosedIndex];
            // Reading up to preClosedIndex + 5 stays in range, because the index is at most n - 1
            // and the array holds n + 5 values.
            double Phk = o_hPos[preClosedIndex + 1];
            double Phkplus1 = o_hPos[preClosedIndex + 2];
            double Phkpula2 = o_hPos[preClosedIndex + 3];
            double Phkpula3 = o_hPos[preClosedIndex + 4];
            double Phkpula4 = o_hPos[preClosedIndex + 5];

            //last keypoint
            if (x == cPoints.Last().X) return Phkplus1;

            //calculate the 3-order ODM polynomial
            double Hk_dif = Phkpula2 - Phkplus1;
            // Both ends of the segment get slopes blended from central differences of width 2T and
            // 4T.
            double Hk_dif_dot = ((Phkpula2 - Phk) / (2 * EquidistantT)) * 1.5 - ((Phkpula3 - Phk_1) / (4 * EquidistantT)) * 0.5;
            double Hkplus1_dif_dot = ((Phkpula3 - Phkplus1) / (2 * EquidistantT)) * 1.5 - ((Phkpula4 - Phk) / (4 * EquidistantT)) * 0.5;
            double Hk_dif_2dot = ((Hk_dif_dot + Hkplus1_dif_dot) - 2 * Hk_dif / EquidistantT) * 3 / (Math.Pow(EquidistantT, 2));
            double Hk_dif_1dot = 6 * (Hk_dif) / (Math.Pow(EquidistantT, 2)) - 4 * (Hk_dif_dot) / EquidistantT - 2 * (Hkplus1_dif_dot) / EquidistantT;
            double Hk_dif_0dot = Hk_dif_dot;
            // The local coordinate in units of o_deltaX; for example, key points 0 to 500 with n =
            // 6 give o_deltaX = 500 / (100 * 5) = 1.
            double PkPlus1_X = ((x - preKp.X) / o_deltaX);

            return Hk_dif_2dot / 3 * (Math.Pow(PkPlus1_X, 3)) + Hk_dif_1dot / 2 * (Math.Pow(PkPlus1_X, 2)) + Hk_dif_0dot * PkPlus1_X + Phkplus1;
        }

        /// <summary>
        /// Get dy value
        /// </summary>
        public double GetdY(double x)
        {
            //step0: sanity check
            if (this.cPoints == null || this.cPoints.Count < this.CurveProp.MinmumOfKeyPointNumber) return 0;

            //step1:get close kp index on given x
            var preClosedIndex = GetPreClosedIndex(x);
            // Uses the same index and o_hPos window as GetY.
            var preKp = this.cPoints[preClosedIndex];

            //step2:calculate velocity point
            //take six consecutive values of o_hPos starting at the pre closed index
            double Phk_1 = o_hPos[preClosedIndex];
            double Phk = o_hPos[preClosedIndex + 1];
            double Phkplus1 = o_hPos[preClosedIndex + 2];
            double Phkpula2 = o_hPos[preClosedIndex + 3];
            double Phkpula3 = o_hPos[preClosedIndex + 4];
            double Phkpula4 = o_hPos[preClosedIndex + 5];

            //calculate the 3-order ODM polynomial
            double Hk_dif = Phkpula2 - Phkplus1;
            double Hk_dif_dot = ((Phkpula2 - Phk) / (2 * EquidistantT)) * 1.5 - ((Phkpula3 - Phk_1) / (4 * EquidistantT)) * 0.5;
            double Hkplus1_dif_dot = ((Phkpula3 - Phkplus1) / (2 * EquidistantT)) * 1.5 - ((Phkpula4 - Phk) / (4 * EquidistantT)) * 0.5;
            double Hk_dif_2dot = ((Hk_dif_dot + Hkplus1_dif_dot) - 2 * Hk_dif / EquidistantT) * 3 / (Math.Pow(EquidistantT, 2));
            double Hk_dif_1dot = 6 * (Hk_dif) / (Math.Pow(EquidistantT, 2)) - 4 * (Hk_dif_dot) / EquidistantT - 2 * (Hkplus1_dif_dot) / EquidistantT;
            double Hk_dif_0dot = Hk_dif_dot;

            //last keypoint
            if (x == cPoints.Last().X) return Hk_dif_0dot;

            // Same scaled local coordinate as in GetY.
            double PkPlus1_X = ((x - preKp.X) / o_deltaX);

            return Hk_dif_2dot * Math.Pow(PkPlus1_X, 2) + Hk_dif_1dot * PkPlus1_X + Hk_dif_0dot;
        }

        /// <summary>
        /// Get ddy value
        /// </summary>
        public double GetddY(double x)
        {
            //step0: sanity check
            if (this.cPoints == null || this.cPoints.Count < this.CurveProp.MinmumOfKeyPointNumber) return 0;

            //step1:get close kp index on given x
            var preClosedIndex = GetPreClosedIndex(x);
            var preKp = this.cPoints[preClosedIndex];

            //step2:calculate acceleration point
            //take six consecutive values of o_hPos starting at the pre closed index
            double Phk_1 = o_hPos[preClosedIndex];
            double Phk = o_hPos[preClosedIndex + 1];
            double Phkplus1 = o_hPos[preClosedIndex + 2];
            double Phkpula2 = o_hPos[preClosedIndex + 3];
            double Phkpula3 = o_hPos[preClosedIndex + 4];
            double Phkpula4 = o_hPos[preClosedIndex + 5];

            //calculate the 3-order ODM polynomial
            double Hk_dif = Phkpula2 - Phkplus1;
            double Hk_dif_dot = ((Phkpula2 - Phk) / (2 * EquidistantT)) * 1.5 - ((Phkpula3 - Phk_1) / (4 * EquidistantT)) * 0.5;
            double Hkplus1_dif_dot = ((Phkpula3 - Phkplus1) / (2 * EquidistantT)) * 1.5 - ((Phkpula4 - Phk) / (4 * EquidistantT)) * 0.5;
            double Hk_dif_2dot = ((Hk_dif_dot + Hkplus1_dif_dot) - 2 * Hk_dif / EquidistantT) * 3 / (Math.Pow(EquidistantT, 2));
            double Hk_dif_1dot = 6 * (Hk_dif) / (Math.Pow(EquidistantT, 2)) - 4 * (Hk_dif_dot) / EquidistantT - 2 * (Hkplus1_dif_dot) / EquidistantT;

            //last keypoint
            if (x == cPoints.Last().X) return Hk_dif_1dot;

            // Same scaled local coordinate as in GetY.
            double PkPlus1_X = ((x - preKp.X) / o_deltaX);

            return 2 * Hk_dif_2dot * PkPlus1_X + Hk_dif_1dot;
        }

        /// <summary>
        /// Get jerk value
        /// </summary>
        public double GetJerk(double x)
        {
            return 0;
        }

        /// <summary>
        /// Query pre closed KeyPoint index of given aixs x value.
        /// </summary>
        /// <param name="x">Axis X</param>
        /// <returns>Pre closed Index</returns>
        private int GetPreClosedIndex(double x)
        {
            // Returns index 0 when there are too few key points; callers check the count before
            // calling.
            if (cPoints.Count < CurveProp.MinmumOfKeyPointNumber)
                return 0;

            for (int i = 0; i < cPoints.Count - 1; i++)
            {
                var preKPx = cPoints[i].X;
                var nextKPx = cPoints[i + 1].X;
                if (x >= preKPx && x < nextKPx) return i;
                // An x exactly on a key point maps to that point's index, including the last one.
                if (x == nextKPx) return i + 1;
            }

            // An x outside the key points falls back to the first segment.
            return 0;
        }
    }
}
