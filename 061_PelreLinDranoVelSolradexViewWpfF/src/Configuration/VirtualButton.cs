/*
 * Models a rectangular hit area from a base position and size that can be scaled separately on
 * each axis. ResetPoints recomputes the four corners whenever a scale changes, and IsBlockIn tests
 * a point against them. Each area also carries a Click action, a tool name and a collapsed,
 * semi-transparent black Border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    internal class VirtualButton
    {
        private Point point;
        private double width;
        private double height;

        /// <summary>
        /// Corners in clockwise order from P1: P2 shares P1's Y, P3 is opposite P1, and P4 shares
        /// P1's X.
        /// </summary>
        public Point P1 { get; private set; }
        public Point P2 { get; private set; }
        public Point P3 { get; private set; }
        public Point P4 { get; private set; }

        public double Width { get { return width * scaleW; } }
        public double Height { get { return height * scaleH; } }

        private double scaleW = 1;
        public double ScaleW
        {
            get { return scaleW; }
            set
            {
                if (scaleW != value)
                {
                    scaleW = value;
                    ResetPoints();
                }
            }
        }
        private double scaleH = 1;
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

        public Action Click { get; set; }
        public Border Border { get; }
        public string ToolName { get; protected set; }

        public VirtualButton(string toolName, Point point, double width, double height, double scaleW = 1, double scaleH = 1)
        {
            this.ToolName = toolName;
            this.point = point;
            this.width = width;
            this.height = height;

            // Runs before the scale setters because they recompute only when the value differs;
            // with the default scale of 1 they do nothing.
            ResetPoints();
            this.ScaleW = scaleW;
            this.ScaleH = scaleH;

            Border = new Border() { Background = new SolidColorBrush(Colors.Black), Opacity = 0.7, Visibility = Visibility.Collapsed };
        }

        public bool IsBlockIn(Point point)
        {
            bool result = false;

            // Bounds are strict, so a point lying exactly on an edge falls outside.
            if (point.X > P1.X && point.X < P2.X)
            {
                if (point.Y > P1.Y && point.Y < P3.Y)
                {
                    result = true;
                }
            }

            return result;
        }

        private void ResetPoints()
        {
            // Example: point (10,20), size 30x40, ScaleW 2 and ScaleH 1 give P1 (20,20), P2
            // (80,20), P3 (80,60) and P4 (20,60).
            P1 = new Point(point.X * ScaleW, point.Y * ScaleH);
            P2 = new Point(P1.X + Width, P1.Y);
            P3 = new Point(P1.X + Width, P1.Y + Height);
            P4 = new Point(P1.X, P1.Y + Height);
        }
    }
}
