using System;
using System.Collections.Generic;

namespace EcEniEngine
{
    /// <summary>
    /// Supports the usage of the global progress bar. Use it like with using(var x = EcProgressBar.Create(100)){...}. Then each step just calls x.Update()
    /// </summary>
    public class EcProgressBar : IDisposable
    {
        private readonly int _level;


        private EcProgressBar(int max)
        {
            if (EcProgress.Current == null)
                return;
            if (Stack.Count == 0)
            {
                EcProgress.Current.UseProgress(0, 100);
            }
            Stack.Add(new Elem() { Max = max });
            _level = Stack.Count - 1;
        }


        /// <summary>
        /// Dispose of the progress bar, and clears the stack
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (EcProgress.Current == null)
                return;
            while (Stack.Count > _level)
                Stack.RemoveAt(Stack.Count - 1);
        }


        private static readonly List<Elem> Stack = new List<Elem>();

        private class Elem
        {
            public int Value { get; set; }
            public int Max { get; set; }
        }

        /// <summary>
        /// Creates a progress bar with the given maximal size
        /// </summary>
        /// <param name="max">The maximal size</param>
        /// <returns>The progress bar instance</returns>
        public static EcProgressBar Create(int max)
        {
            return new EcProgressBar(max);
        }

        /// <summary>
        /// Whether the progress bar has been stopped by the user
        /// </summary>
        /// <returns></returns>
        public static bool WasCancelPressed()
        {
            return EcProgress.Current != null && EcProgress.Current.CancelPressed();
        }

        /// <summary>
        /// Will notify the UI to wait for user input. Usually the UI will show a message and a cancel button
        /// </summary>
        public void EnableLongTimeNotification()
        {
            if (EcProgress.Current == null)
                return;
            EcProgress.Current.EnableLongTimeNotification();
        }


        private Elem GetStackElem()
        {
            //if this instance has not placed anything on the stack, then do nothing
            if (EcProgress.Current == null)
                return null;
            if (Stack.Count != _level + 1)
                return null;
            if (DraneZa.Logger.InternalError.Assert(Stack[Stack.Count - 1].Value <= Stack[Stack.Count - 1].Max, "EcProgressBar.Update(max > value)"))
                return null;
            return Stack[Stack.Count - 1];
        }


        /// <summary>
        /// Sets elements with an index less or equal to the given on to the value
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if cancel was pressed by the user</returns>
        public bool Set(int value)
        {
            var s = GetStackElem();
            if (s == null)
                return true;
            if (DraneZa.Logger.InternalError.Assert(s.Value <= value, "EcProgressBar.Set(last > value)"))
                return true;

            s.Value = value;
            double lastPosition = 0;
            for (int j = Stack.Count - 1; j >= 0; j--)
            {
                var elem = Stack[j];
                double start = 0;
                if (lastPosition > 0)
                {
                    double stepLen = (100 / (double)elem.Max);
                    start = stepLen / 100 * lastPosition;
                }
                double currPosition = ((100 / (double)elem.Max) * elem.Value);
                lastPosition = currPosition + start;
            }

            return EcProgress.Current.SetProgress((int)lastPosition);
        }

        /// <summary>
        /// Will increment the last step on the stack by 1. If the values rise the maximal, nothing will happen.
        /// </summary>
        /// <returns>True if cancel was pressed by the user</returns>
        public bool Update()
        {
            var s = GetStackElem();
            if (s == null)
                return true;
            return Set(s.Value + 1);
        }
    }
}
