/*
 * Extends the AS diagnosis row so that its description is text supplied by the caller rather than
 * a lookup in the error text file; the AS controller uses it to report function card mismatches.
 * The base constructor still runs, so the language file is loaded even though this row never reads
 * it. ErrorCode keeps the same 16# hex format.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using System.ComponentModel.DataAnnotations;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        internal class VM_DdfDiagnosisAsCustomMessage : VM_DdfDiagnosisAs
        {
            private string _description;

            internal VM_DdfDiagnosisAsCustomMessage(NodeInfoShell nodeInfoShell, System.Nullable<System.Guid> nodeId, int bId, int sId, string name, AsErrorLogItem errorLogItem, string description)
                : base(nodeInfoShell, nodeId, bId, sId, name, errorLogItem)
            {
                _description = description;
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ErrorCode))]
            public override string ErrorCode
            {
                get
                {
                    return "16#" + _errorLogItem.ErrorCode.ToString("X4");
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
            public override string Description
            {
                get
                {
                    return _description;
                }
            }
        }
    }
}
