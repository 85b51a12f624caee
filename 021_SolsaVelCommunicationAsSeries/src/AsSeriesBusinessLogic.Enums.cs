using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Language;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        #region enums
        /// <summary>
        /// Kinds of log entry; the members take the implicit values 0, 1 and 2 in declaration
        /// order.
        /// </summary>
        private enum LogType
        {
            ERROR_LOG = 0,
            DOWNLOAD_LOG,
            /// <summary>
            /// Adding a member before this one shifts its implicit value.
            /// </summary>
            PLC_STATUS_LOG
        }

        /// <summary>
        /// Each model keeps an explicit number, so reordering or inserting members does not change
        /// existing values.
        /// </summary>
        public enum BusinessLogicType
        {
            /// <summary>
            /// AS300
            /// </summary>
            As300 = 0,
            /// <summary>
            /// AS200
            /// </summary>
            As200 = 1,
            /// <summary>
            /// AS100
            /// </summary>
            As100 = 2,
            As524cVariant = 3,
            As00ScmFEN02 = 4,
            /// <summary>
            /// EtherCAT master reached through the controller (AS EtherCAT communication)
            /// </summary>
            ConnectToIPC = 5,
            /// <summary>
            /// program, parameter and I/O transfer (DVP50MC EtherCAT communication)
            /// </summary>
            ProgramAndParameterAndIO = 6
        }
        #endregion
        /// <summary>
        /// Always sets the output to null and returns false, so callers must handle the no-data
        /// path.
        /// </summary>
        internal static bool TryGetProjectData(out byte[] projectData1)
        {
            projectData1 = null;
            return false;
        }
    }
}
