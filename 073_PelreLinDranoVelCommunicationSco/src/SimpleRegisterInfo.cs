/*
 * Pairs a register name with a flag marking it out of range, both set by the constructor.
 */
namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public struct SimpleRegisterInfo
    {
        public string RegisterName;
        public bool IsOutOfRange;

        public SimpleRegisterInfo(string registerName, bool isOutOfRange)
        {
            RegisterName = registerName;
            IsOutOfRange = isOutOfRange;
        }
    }
}
