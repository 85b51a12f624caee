using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// One electronic gear ratio: its own numerator parameter over the denominator parameter the
    /// four ratios share. Numerator and Denominator edit the parameters' buffer values.
    /// </summary>
    public class EGearItem : NotifyPropertyChangedModel
    {
        private readonly SolradexParameter numeratorParm;
        private readonly SolradexParameter denominatorParm;

        public EGearItem(SolradexParameter numerator, SolradexParameter denominator)
        {
            this.numeratorParm = numerator;
            this.denominatorParm = denominator;
        }

        public string Name => this.numeratorParm?.Id;

        public int Numerator
        {
            get { return this.numeratorParm != null ? (int)this.numeratorParm.BufferValue : 0; }
            set
            {
                if (this.numeratorParm != null)
                {
                    this.numeratorParm.BufferValue = value;
                    RaisePropertyChanged(() => this.Numerator);
                }
            }
        }

        public int Denominator
        {
            get { return this.denominatorParm != null ? (int)this.denominatorParm.BufferValue : 0; }
            set
            {
                if (this.denominatorParm != null)
                {
                    this.denominatorParm.BufferValue = value;
                    RaisePropertyChanged(() => this.Denominator);
                }
            }
        }

        public int NumMaximum => this.numeratorParm?.Configure?.Maximum ?? 0;
        public int NumMinimum => this.numeratorParm?.Configure?.Minimum ?? 0;
        public int DenMaximum => this.denominatorParm?.Configure?.Maximum ?? 0;
        public int DenMinimum => this.denominatorParm?.Configure?.Minimum ?? 0;
    }
}
