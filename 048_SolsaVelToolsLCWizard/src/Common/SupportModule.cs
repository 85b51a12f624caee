namespace SolsaVel.Tools.LCWizard.Common
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// The support series of LC module
    /// </summary>
    internal enum SupportModule
    {
        /// <summary>
        /// The default 0 matches no supported module. The polling code throws NotSupportedException
        /// for anything but AS02LC_A.
        /// </summary>
        [Display(Name = "AS02LC-A")]
        AS02LC_A = 800,
    }
}
