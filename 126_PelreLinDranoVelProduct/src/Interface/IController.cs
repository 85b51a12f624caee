namespace PelreLin.DranoVel.Product.Interface
{
    /// <summary>
    /// A control instance is Compilable and Checkable.
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// Compiles the model.
        /// </summary>
        void Compile();

        /// <summary>
        /// Checks the code.
        /// </summary>
        void Check();

        /// <summary>
        /// Ends a compile or check that is already running; implementations must allow it to be
        /// called when none is running.
        /// </summary>
        void StopCompileCheck();
    }
}
