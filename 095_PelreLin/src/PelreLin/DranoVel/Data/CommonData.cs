/*
 * Small shared helpers: counting the characters after a number's decimal point, a progress counter
 * that raises change and completion events, setting, toggling and testing single bits in int and
 * byte values, and random numbers from one shared Random. ProgressData keeps a current value and a
 * target and computes their ratio on every read; each change raises ValueChanged, then Completed
 * whenever the ratio is at least 1.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using PelreLin.DranoVel.Threading;

namespace PelreLin.DranoVel.Data
{
    public static class Variables
    {
        /// <summary>
        /// 小数をキープします
        /// </summary>
        public static int RoundOff(double value)
        {
            // The count includes the '.' itself: 1.25 prints as '1.25', the dot is at index 1 and
            // the length is 4, giving 3. Whole numbers give 0, as does a current culture that
            // prints the number without a '.'.
            var strValue = value.ToString();
            if (strValue.IndexOf('.') > 0)
            {
                return strValue.Length - strValue.IndexOf('.');
            }

            return 0;
        }
    }

    public class ProgressData
    {
        /// <summary>
        /// Starts at 1 so PrecentValue never divides by zero.
        /// </summary>
        int completeValue = 1;

        public ProgressData()
        {
        }

        public ProgressData(int completeValue)
        {
            this.CompleteValue = completeValue;
        }

        public int CompleteValue
        {
            get
            {
                return this.completeValue;
            }
            set
            {
                // Values below 1 become 1 to keep the divisor positive.
                this.completeValue = Math.Max(1, value);
                this.OnValueChanged();
                // Completed fires on every change while the ratio is at least 1, not only the
                // first time; with target 4, setting 4 and then 5 raises it twice.
                if (this.PrecentValue >= 1)
                {
                    this.OnCompleted();
                }
            }
        }

        int currentValue;

        public int CurrentValue
        {
            get
            {
                return this.currentValue;
            }
            set
            {
                this.currentValue = value;
                this.OnValueChanged();
                if (this.PrecentValue >= 1)
                {
                    this.OnCompleted();
                }
            }
        }

        public double PrecentValue
        {
            get
            {
                // Not clamped: 6 of 4 gives 1.5, and a negative current value gives a negative
                // ratio.
                return (double)this.currentValue / this.CompleteValue;
            }
        }

        public void Add(int incremental)
        {
            this.CurrentValue = this.currentValue + incremental;
        }

        public void Reset()
        {
            this.CurrentValue = 0;
        }

        public void Add()
        {
            this.CurrentValue = this.currentValue + 1;
        }

        /// <summary>
        /// Setting CurrentValue to the target raises ValueChanged and then Completed.
        /// </summary>
        public void ToComplete()
        {
            this.CurrentValue = this.completeValue;
        }

        public void OnValueChanged()
        {
            if (this.ValueChanged != null)
            { 
                // When InvokeHelper.IsSupported, the event is handed to InvokeHelper.Invoke with
                // the private overload below as callback instead of being raised here.
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(this.OnValueChanged), null, false);
                    return;
                }
                this.ValueChanged(this, null);
            }
        }

        public void OnCompleted()
        {
            if (this.Completed != null)
            {
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke(new System.Threading.SendOrPostCallback(this.OnCompleted), null, false);
                    return;
                }
                this.Completed(this, null);
            }
        }

        public event EventHandler ValueChanged;
        private void OnValueChanged(object o)
        {
            this.ValueChanged(this, null);
        }

        public event EventHandler Completed;
        private void OnCompleted(object o)
        {
            this.Completed(this, null);
        }
    }

    public sealed class Bit
    {

        /// <summary>
        /// Intの値を直接変更します。
        /// </summary>
        /// <param name="pInput">変更元</param>
        /// <param name="index">Index</param>
        /// <param name="pOn">値</param>
        public static int SetBit(int pInput, int index, bool pOn)
        {
            int temp = pInput;
            // Clears the bit, then adds it back when pOn, so SetBit(5, 1, true) turns 101 into
            // 111, which is 7; C# masks int shift counts to 0 through 31.
            temp &= ~(1 << index);
            if (pOn == true)
            {
                temp += 1 << index;
            }
            return temp;
        }

        /// <summary>
        /// Intの値を反転します
        /// </summary> 
        /// <param name="pInput">変更元</param>
        /// <param name="index">Index</param>
        public static int InverseBit(int pInput, int index)
        {
            // XOR flips only the chosen bit: InverseBit(6, 1) turns 110 into 100, which is 4.
            return pInput ^ (1 << index);
        }

        /// <summary>
        /// Intの値を取得します
        /// </summary> 
        /// <param name="pInput">変更元</param>
        /// <param name="index">Index</param>
        public static bool GetBit(int pInput, int index)
        {
            // GetBit(6, 2) shifts 110 right by 2 to get 1 and returns true.
            if (((pInput >> index) & 1) != 1) return false;
            else return true;
        }

        /// <summary>
        /// byteの値を直接変更します。
        /// </summary>
        /// <param name="pInput">変更元</param>
        /// <param name="index">Index</param>
        /// <param name="pOn">値</param>
        public static byte SetBit(byte pInput, int index, bool pOn)
        {
            byte temp = pInput;
            // Subtracting the bit from 0xff gives a mask that clears it within the byte:
            // SetBit(0x0F, 0, false) gives 0x0E.
            temp &= (byte)(0xff - (1 << index));
            if (pOn == true)
            {
                temp += (byte)(1 << index);
            }
            return temp;
        }
    }

    public static class RandomValue
    {
        /// <summary>
        /// One Random shared by every method below, created once when the class is first used.
        /// </summary>
        static System.Random rnd = new System.Random();

        public static int Rnd(int maxValue)
        {
            // The upper bound is exclusive: Rnd(6) gives 0 to 5.
            return rnd.Next(maxValue);
        }

        public static void Rnd(out int randomValue)
        {
            randomValue = rnd.Next();
        }

        public static int Rnd(int minValue, int maxValue)
        {
            return rnd.Next(minValue, maxValue);
        }

        public static double Rnd(double maxValue)
        {
            return rnd.NextDouble() * maxValue;
        }

        public static void Rnd(out double randomValue)
        {
            randomValue = rnd.NextDouble();
        }

        public static double Rnd(double minValue, double maxValue)
        {
            // Scales NextDouble's [0, 1) into [minValue, maxValue): Rnd(2.0, 4.0) with a draw of
            // 0.5 gives 3.0.
            return rnd.NextDouble() * (maxValue - minValue) + minValue;
        }
    }
}
