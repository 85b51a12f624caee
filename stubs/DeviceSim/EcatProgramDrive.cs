// Stand-in for an AS/DVP-ES3 controller as its process manager (065) downloads the EtherCAT configuration to it:
// ProgramDrive's program transfer (the project as program 0x0402, the ENI as 0x0400), with 4229 giving the system
// data (CPU code, firmware, state at bytes 0, 2, 4 of 142) and 4224 setting the state (RUN 1, STOP 2).
namespace DeviceSim
{
    public class EcatProgramDrive : ProgramDrive
    {
        public EcatProgramDrive(int port = 0, byte unitId = 1) : base(port, unitId)
        {
        }

        /// <summary>0 stopped, 1 running.</summary>
        public ushort State { get; set; }

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length < 3 || body[1] != 0x42 || (body[2] != 0x29 && body[2] != 0x24))
                return base.Answer(body);
            var data = new byte[body[2] == 0x29 ? 142 : 0];
            if (body[2] == 0x29)
                data[5] = (byte)State;
            else if (body.Length > 6)
                State = (ushort)(body[6] == 1 ? 1 : 0);
            return Reply(body[2], data);
        }
    }
}
