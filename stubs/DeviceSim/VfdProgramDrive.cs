// Stand-in for a drive with a built-in controller (C2000 Plus, CH2000) as the drive's process manager (070)
// downloads its cams: as ProgramDrive, and 4221 of area FFFF reads the controller label (area, words,
// then the words of the label, blank here), which 070 reads before it compares the program ID.
namespace DeviceSim
{
    public class VfdProgramDrive : ProgramDrive
    {
        protected override byte[] Answer(byte[] body)
        {
            if (body.Length < 13 || body[1] != 0x42 || body[2] != 0x21 || body[5] != 0xFF || body[6] != 0xFF)
                return base.Answer(body);
            int words = body[11] << 8 | body[12], length = 4 + words * 2;
            var reply = new byte[5 + length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = 0x21;
            reply[3] = (byte)(length >> 8);
            reply[4] = (byte)length;
            reply[5] = 0xFF;
            reply[6] = 0xFF;
            reply[7] = (byte)(words >> 8);
            reply[8] = (byte)words;
            return reply;
        }
    }
}
