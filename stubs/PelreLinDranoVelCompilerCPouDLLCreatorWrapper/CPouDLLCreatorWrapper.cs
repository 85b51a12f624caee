// Stand-in for the vendor's CPouDLLCreatorWrapper: the native library that builds the AS
// simulator's DLL from the C POU sources is not in the tree, so no DLL is built.
namespace PelreLinDranoVelCompilerCPouDLLCreatorWrapper
{
    public class CPouDLLCreatorWrapper
    {
        /// <summary>
        /// 0 when the DLL was built; the stand-in builds none and answers -1.
        /// </summary>
        public int CallCreateDLLForASSimulaotr(string infoFilePath, string outputPath, string compilerPath)
        {
            return -1;
        }
    }
}
