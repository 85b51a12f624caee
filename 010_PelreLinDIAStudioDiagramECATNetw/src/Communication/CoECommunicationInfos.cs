/*
 * Holds the outcome of a CoE exchange. The result flag, message and packages are set once in the
 * constructor, and the package list is exposed only as a read-only sequence. The cancellation flag
 * stays at its default until a caller sets it.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Communication
{
    using SolsaVel.Common.Utility;

    using System.Collections.Generic;

    public class CoECommunicationInfos
    {
        public CoECommunicationInfos(bool result,
                                     string message,
                                     List<CoEPackage> packages)
        {
            Result = result;
            Message = message;
            Packages = packages;
        }

        public ReferenceBool IsTaskCanceled { get; set; }

        public bool Result { get; }

        public string Message { get; }

        public IEnumerable<CoEPackage> Packages { get; }
    }
}
