/*
 * Keeps an int buffer and a string array of the same length. Both are reallocated together
 * whenever the length is set, and LengthChanged is raised after each reallocation. The length
 * setter is private, so in this class only the constructor sets it. The constructor runs before
 * anyone can subscribe, so that first allocation raises no event. The event goes through
 * InvokeHelper when it reports support, and is raised directly otherwise.
 */
using System;
using PelreLin.DranoVel.Threading;

namespace PelreLin.DranoVel.Solradex.Buffer
{
    public abstract class ArrayData
    {
        private int arrayLength;

        public event EventHandler LengthChanged;

        public virtual int ArrayLength
        {
            get { return arrayLength; }
            // Setting the current length again is skipped only once the buffer exists, so the
            // first assignment of 0 from the constructor still allocates empty arrays. Every
            // accepted change replaces both arrays, and their old contents are lost.
            private set
            {
                if (value == arrayLength && array != null)
                    return;
                // A negative length is clamped to zero: for example, -5 gives empty arrays and
                // ArrayLength 0.
                if (value < 0)
                {
                    arrayLength = 0;
                    array = new int[0];
                    comment = new string[0];
                }
                else
                {
                    arrayLength = value;
                    array = new int[arrayLength];
                    comment = new string[arrayLength];
                }
                OnLengthChanged();
            }
        }

        private int[] array;
        public virtual int[] Array
        {
            get { return array; }
        }

        private string[] comment;
        public virtual string[] Comment
        {
            get { return comment; }
        }

        public ArrayData(int arrayLength)
        {
            ArrayLength = arrayLength;
        }

        /// <summary>
        /// Callback handed to InvokeHelper.Invoke. It has no null check of its own and relies on
        /// the check in the parameterless overload made before dispatch.
        /// </summary>
        private void OnLengthChanged(object o)
        {
            LengthChanged(this, null);
        }

        protected virtual void OnLengthChanged()
        {
            // With no subscribers nothing is dispatched at all, which is the case during
            // construction.
            if (LengthChanged != null)
            {
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke(OnLengthChanged, null, false);
                }
                else
                {
                    LengthChanged(this, null);
                }
            }
        }

    }
}
