/*
 * Holds per-series ranges as nested enums whose Min and Max members give the bounds.
 */
namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    public static class SolradexRigidHoldingRange
    {
        /// <summary>
        /// SOLRADEX-A2
        /// </summary>
        public enum A2
        {
            /// <summary>
            /// A2 and B2 allow 0 to 20, while A3 and B3 pin both ends at 1.
            /// </summary>
            Min = 0,
            Max = 20
        }

        /// <summary>
        /// SOLRADEX-A3
        /// </summary>
        public enum A3
        {
            Min = 1,
            Max = 1
        }

        /// <summary>
        /// SOLRADEX-B2
        /// </summary>
        public enum B2
        {
            Min = 0,
            Max = 20
        }

        /// <summary>
        /// SOLRADEX-B3
        /// </summary>
        public enum B3
        {
            Min = 1,
            Max = 1
        }
    }
}
