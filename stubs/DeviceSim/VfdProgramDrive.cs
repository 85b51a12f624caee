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
            int words = body[11] << 8 | body[12];
            var data = new byte[4 + words * 2];
            data[0] = 0xFF;
            data[1] = 0xFF;
            data[2] = (byte)(words >> 8);
            data[3] = (byte)words;
            return Reply(0x21, data);
        }
    }
}
