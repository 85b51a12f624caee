/*
 * Keeps a working copy of a compile option's output style and shows it as three checked flags, one
 * per style, for option buttons to bind to.
 */
using SolsaVel.Common.Utility;
using PelreLin.Plc.Corner.Motion.ECam.Model;

namespace PelreLin.Plc.Corner.Motion.ECam.UI.DialogViewModel
{
    internal class ViewModel_CompileFormat : PropertyObservable
    {
        private CompileOption options;

        internal ViewModel_CompileFormat(CompileOption compileOps)
        {
            // The fresh CompileOption receives only the Output value, so choices made here are
            // read back through OutSyle rather than written into the caller's object.
            this.options = new CompileOption();
            this.options.Output = compileOps.Output;
        }

        public CompileOption.OutputStyle OutSyle
        {
            // Returns the current choice; for example, after TwoDimensionalPointArrayStyleChecked
            // is set true it yields TwoDimensionalPointArrayStyle.
            get { return this.options.Output; }
        }

        public bool PolynomialStyleChecked
        {
            get { return this.options.Output == CompileOption.OutputStyle.PolynomialStyle; }
            set
            {
                // A false value is ignored here and in the two setters below: only selecting a
                // style changes the choice, so clearing one flag never leaves the copy without a
                // style.
                if (value == true)
                {
                    this.options.Output = CompileOption.OutputStyle.PolynomialStyle;
                    this.OnPropertyChanged("PolynomialStyleChecked");
                }
            }
        }
        public bool OneDimensionalPointArrayStyleChecked
        {
            get { return this.options.Output == CompileOption.OutputStyle.OneDimensionalPointArrayStyle; }
            set
            {
                if (value == true)
                {
                    this.options.Output = CompileOption.OutputStyle.OneDimensionalPointArrayStyle;
                    this.OnPropertyChanged("OneDimensionalPointArrayStyleChecked");
                }
            }
        }
        public bool TwoDimensionalPointArrayStyleChecked
        {
            get { return this.options.Output == CompileOption.OutputStyle.TwoDimensionalPointArrayStyle; }
            set
            {
                if (value == true)
                {
                    this.options.Output = CompileOption.OutputStyle.TwoDimensionalPointArrayStyle;
                    this.OnPropertyChanged("TwoDimensionalPointArrayStyleChecked");
                }
            }
        }
    }
}
