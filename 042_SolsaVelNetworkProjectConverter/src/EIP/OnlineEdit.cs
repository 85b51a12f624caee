/*
 * Holds one online-edit entry, a support flag and a byte index, as stored per offset in
 * ModuleInfo.OnlineEditDic.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    internal class OnlineEdit
    {
        /// <summary>
        /// 該模式index是否 supported onlineEdit.
        /// </summary>
        public bool onlineEdit { get; set; }
        public byte index { get; set; }
        public OnlineEdit() { }
    }
}
