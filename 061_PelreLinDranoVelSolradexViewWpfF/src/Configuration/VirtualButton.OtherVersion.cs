/*
 * Models a rectangular hit area with a tool name, a base position and size, and independent
 * horizontal and vertical scale factors. Changing either scale recomputes the four corner points,
 * and IsBlockIn tests a point against them. A collapsed, semi-transparent black Border and a Click
 * action are held for the caller to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    internal class VirtualButton
    {
        /// <summary>
        /// P1 to P4 run top-left, top-right, bottom-right and bottom-left, with Y growing downward.
        /// They are recomputed by ResetPoints whenever a scale changes.
        /// </summary>
        public Point P1 { get; private set; }

        public Point P2 { get; private set; }

        public Point P3 { get; private set; }

        public Point P4 { get; private set; }


        public double Width
        {
            // Scaled size: width 30 with ScaleW 2 gives 60.
            get { return width * scaleW; }
        }

        public double Height
        {
            get { return height * scaleH; }
        }

        public double ScaleW
        {
            get { return scaleW; }
            set
            {
                // An equal value returns early, so setting the current scale does not recompute
                // the corners.
                if (scaleW != value)
                {
                    scaleW = value;
                    ResetPoints();
                }
            }
        }

        public double ScaleH
        {
            get { return scaleH; }
            set
            {
                if (scaleH != value)
                {
                    scaleH = value;
                    ResetPoints();
                }
            }
        }

        private double scaleW = 1, scaleH = 1;

        public Action Click { get; set; }

        public Border Border { get; }

        public string ToolName { get; protected set; }


        public VirtualButton(string toolName, Point point, double width, double height, double scaleW = 1, double scaleH = 1)
        {
            ToolName = toolName;
            this.point = point;
            this.width = width;
            this.height = height;
            // This first call is required because the scale setters below recompute only when the
            // value differs from 1; with default scales, the corners would otherwise stay unset.
            ResetPoints();

            ScaleW = scaleW;
            ScaleH = scaleH;

            // The overlay starts collapsed; it is black at 0.7 opacity when shown.
            Border = new Border()
            {
                Background = new SolidColorBrush(Colors.Black),
                Opacity = 0.7,
                Visibility = Visibility.Collapsed
            };
        }

        public bool IsBlockIn(Point point)
        {
            bool pointIn = false;
            // The bounds are strict, so a point exactly on an edge counts as outside. Only P1, P2
            // and P3 are needed because the rectangle is axis-aligned, and the parameter shadows
            // the field of the same name.
            if (point.X > P1.X && point.X < P2.X && point.Y > P1.Y && point.Y < P3.Y)
            {
                pointIn = true;
            }

            return pointIn;
        }


        private void ResetPoints()
        {
            // Both the position and the size are scaled. For example, point (10,20), size 30 by
            // 40, ScaleW 2 and ScaleH 1 give P1 (20,20), P2 (80,20), P3 (80,60) and P4 (20,60).
            P1 = new Point(this.point.X * ScaleW, this.point.Y * ScaleH);
            P2 = new Point(P1.X + this.Width, P1.Y);
            P3 = new Point(P1.X + this.Width, P1.Y + this.Height);
            P4 = new Point(P1.X, P1.Y + this.Height);
        }

        /// <summary>
        /// These are the unscaled position and size given to the constructor. They are never
        /// changed afterwards, so rescaling always starts from them.
        /// </summary>
        private Point point;
        private double width, height;
    }
}
