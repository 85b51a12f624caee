/*
 * Machine code attached to a DDF user define through UserDefineId. RemoveDdf deletes it together
 * with that user define.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine_MachineCode
    {
        public int Id { get; set; }
        public int UserDefineId { get; set; }
        public string Code { get; set; }
        public MachineCodeType Type { get; set; }
    }
}
