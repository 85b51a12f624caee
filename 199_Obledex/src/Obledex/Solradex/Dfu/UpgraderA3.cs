/*
 * Prepares firmware images and flashes them into an A3-family drive over DfuComm, and can read
 * FPGA zones back to verify them. LoadImgFile decrypts the XML image and sets the DSP-variant
 * flags and FPGA zone sizes. It also turns each CPU, loader and FPGA node into byte arrays,
 * XOR-masking all but the CPU1 loaders with a per-instance random key. StartUpgrade either leads
 * the drive from normal operation into its bootloader by recursing on GetDriverState, or sends the
 * CPU1 loader at once. Both paths end in ProgramAll. ProgressValue, ProgressItemName and
 * DetailText report progress, and previousLineOffset lets percentage lines be rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Diagnostics;

using Obledex.IO;
using Obledex.Interface;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Obledex.Solradex.Dfu
{
    /// <summary>
    /// Keeps one loaded image's payloads, sector layout and DSP-variant flags between calls.
    /// LoadImgFile must run before StartUpgrade or StartVerify, because the send paths read the
    /// arrays, stamp addresses and zone sizes it fills. The XOR key is fixed at construction, so
    /// every array masked by one instance uses the same key.
    /// </summary>
    public class UpgraderA3 : DfuModel
    {

        #region Properties

        private string progressItemName;
        /// <summary>
        /// Setting a name also appends "&gt;&gt; name" to DetailText without a newline and moves
        /// previousLineOffset to where that text starts, so the next append joins the same line.
        /// Example: after ProgressItemName = "cpu1", SendLargeDataWithAck appends " 0 %", giving
        /// "&gt;&gt; cpu1 0 %". Each later percentage rewrite then replaces only the " 0 %" part.
        /// DetailText must already be non-null, which the Start methods ensure.
        /// </summary>
        public override string ProgressItemName
        {
            get
            {
                return progressItemName;
            }
            set
            {
                base.OnPropertyChanged(ref progressItemName, value, () => ProgressItemName);
                AppendTextToDetailText(String.Format(">> {0}", ProgressItemName));
            }
        }

        private string detailText;
        /// <summary>
        /// Backing field of ProgressValue. CompareFpgaHex assigns it directly, which skips the
        /// OnPropertyChanged call in the setter.
        /// </summary>
        protected int progressValue;
        /// <summary>
        /// Percentage from 0 to 100. The send loops start it at 0, step it with ++ through this
        /// property so each step goes through the setter, and finish at 100.
        /// </summary>
        public override int ProgressValue 
        {
            get
            {
                return progressValue;
            }
            set
            {
                base.OnPropertyChanged(ref progressValue, value, () => ProgressValue);
            }
        }
        /// <summary>
        /// The whole log shown to the user. The append helpers read DetailText.Length, so it must
        /// hold a string before the first append, including the one inside the ProgressItemName
        /// setter. StartUpgrade and StartVerify reset it to an empty string first.
        /// </summary>
        public override string DetailText
        {
            get
            {
                return detailText;
            }
            set
            {
                base.OnPropertyChanged(ref detailText, value, () => DetailText);
            }
        }

        /// <summary>
        /// Returns the same dfuComm instance that every command and data chunk in this class goes
        /// through. StartUpgrade and StartVerify set its Station to 255 through this property.
        /// </summary>
        public override DfuComm Comm
        {
            get { return dfuComm; }
        }

        public override string Name { get { return "A3"; } }

        /// <summary>
        /// Becomes 1 when GetDriverState's DSP_type query got the 28388 reply and the image is not
        /// an AGV2 28388 model. Together with multiDSPType it picks the _28388 payloads. Several
        /// v2.0 branches of LoadImgFile reset it to 0.
        /// </summary>
        public override int DriveDSPType
        {
            get
            {
                return this.driveDSPType;
            }
            set
            {
                base.OnPropertyChanged(ref driveDSPType, value, () => DriveDSPType);
            }
        }
        /// <summary>
        /// Lists only the .a36 extension, while LoadImgFile also accepts .A33 and .A3 files, judged
        /// by extension and version.
        /// </summary>
        public override string OpenFileFilter { get { return "A3 img files (*.a36) |  *.a36"; } }
        #endregion

        #region Private fields

        /// <summary>
        /// The one communication channel used throughout. EnumrateAndOpenAsdaUsb calls SetConnector
        /// on it after each mode switch, and UpgradeAtOnline reassigns its Station from ReadPara(3,
        /// 0) before switching.
        /// </summary>
        protected DfuComm dfuComm = new DfuComm(null ,255);
        /// <summary>
        /// 16-bit XOR key, chosen once by CreateCommEncryptedKey in the constructor from two bytes
        /// of randomArray and read by EncryptDataArray. It stays the same for the instance's
        /// lifetime, so all masked arrays belong with the randomArray that ProgramAll sends after
        /// SetCommPsw.
        /// </summary>
        ushort commEncryptedKey = 0;

        /// <summary>
        /// The decrypted image document, kept after LoadImgFile. GetDriverState and
        /// UpgradeAtShortPin read the DfuModel_2838x attribute of its first child, and
        /// RequestSwitchToDfu2 reads DfuModel.
        /// </summary>
        protected XmlDocument imgFile = null;
        /// <summary>
        /// Device ID read from the image's CPU1 hex text. ProgramAll compares it with the ID the
        /// drive reports, and GetDfuInfo and GetSeriesInfo log it.
        /// </summary>
        protected int imgDeviceId = 0;
        /// <summary>
        /// Series the image declares. "NA" makes ProgramAll skip the series query; v2.0 images set
        /// "A3".
        /// </summary>
        protected string imgSeries = "NA";
        /// <summary>
        /// 1 only for A3_ET_28388D images. Where multiDSPType is 0, this flag alone makes most
        /// payload selections use the _28388 arrays.
        /// </summary>
        protected int only_28388D = 0;
        /// <summary>
        /// Set when an A3_ET_28388D image also carries a plain CPU1 node. LoadImgFile then clears
        /// it and rejects the image with a checklist message.
        /// </summary>
        protected int A3_ET_ImgFileCPU1_flag = 0;
        /// <summary>
        /// 1 for A3_E_28388D images. The drive's reply to DSP_type, kept in driveDSPType, then
        /// decides which loader is sent. ChkFPGAType, ProgramFpga and the payload choices take
        /// their 28388 branches when both flags are 1.
        /// </summary>
        protected int multiDSPType = 0;
        protected int driveDSPType = 0;
        protected uint imgFPGAType = 0;
        /// <summary>
        /// DFU layout the image was built for. It decides how LoadImgFile splits the CPU1 node into
        /// DFU1 and firmware parts, and whether the callbacks passed to ProgramAll program DFU1.
        /// </summary>
        protected DfuArchitecture imgDfuArchitecture = DfuArchitecture.NoDFU;

        /// <summary>
        /// Start sector and sector count, sent as the two arguments of Program_Erase in
        /// ProgramCpu1. 2DFU images take them from SectorParser after parsing the DFU1 and FW
        /// attributes. Other layouts use fixed values: LOADER 0/1, 1DFU firmware 1/13, NoDFU
        /// firmware 0/14.
        /// </summary>
        protected ushort cpu1SectorIndex = 0;
        protected ushort cpu1SectorLength = 0;
        protected ushort dfu1SectorIndex = 0;
        protected ushort dfu1SectorLength = 0;
        protected ushort dfu2SectorIndex = 0;
        protected ushort dfu2SectorLength = 0;

        /// <summary>
        /// Flash addresses written with Program_Stamp after CPU1, CPU2 and FPGA programming; 0
        /// means no stamp is sent. Non-2DFU images use the fixed addresses 0xBFFFC, 0xBFFF8 and
        /// 0xBFFF4.
        /// </summary>
        protected uint cpu1StampAddr = 0;
        protected uint cpu2StampAddr = 0;
        protected uint fpgaStampAddr = 0;
        /// <summary>
        /// One byte array per FPGA zone, in document order, bit-reversed but not XOR-masked.
        /// CompareFpgaHex compares read-back data against these, and ProgramAll programs the FPGA
        /// only when this list is non-empty.
        /// </summary>
        protected List<byte[]> fpgaFromImgList = new List<byte[]>();
        /// <summary>
        /// The same zones at the same indexes, XOR-masked with commEncryptedKey. These are what
        /// ProgramFpga sends and what CompareCrcOfLargeData computes its checksum over.
        /// </summary>
        protected List<byte[]> fpgaWithCommEncryptedList = new List<byte[]>();

        /// <summary>
        /// 64 random bytes from CreateCommEncryptedKey. ProgramAll sends them unmasked right after
        /// SetCommPsw.
        /// </summary>
        protected byte[] randomArray = null;
        /// <summary>
        /// CPU1 loader image, left unmasked. It is sent with SendLargeDataWithoutAck before
        /// ProgramAll sends SetCommPsw. It comes from a CPU1_LOADER node or, for .A3 files, from
        /// bootLoader_A3_M_L_F.
        /// </summary>
        protected byte[] cpu1Loader = null;

        /// <summary>
        /// Built once in the constructor from the embedded CPU1 loader resource, with every section
        /// included. LoadImgFile assigns it to cpu1Loader for .A3 images.
        /// </summary>
        private byte[] bootLoader_A3_M_L_F = null;


        /// <summary>
        /// XOR-masked payloads that LoadImgFile builds from the LOADER or CPU1, CPU2_LOADER (or
        /// embedded resource), CPU1 and CPU2 nodes. Each stays as it was when the image has no
        /// matching node.
        /// </summary>
        protected byte[] dfu1WithCommEncrypted = null;
        protected byte[] cpu2LoaderFromResources = null;
        protected byte[] cpu2LoaderWithCommEncrypted = null;
        protected byte[] cpu1WithCommEncrypted = null;
        protected byte[] cpu2WithCommEncrypted = null;

        //28388
        protected byte[] cpu1Loader_28388 = null;
        /// <summary>
        /// Counterparts built from the _28388 nodes. They are chosen instead of the plain arrays
        /// under the multiDSPType/driveDSPType or only_28388D conditions.
        /// </summary>
        protected byte[] dfu1WithCommEncrypted_28388 = null;
        protected byte[] cpu2LoaderWithCommEncrypted_28388 = null;
        protected byte[] cpu1WithCommEncrypted_28388 = null;
        protected byte[] cpu2WithCommEncrypted_28388 = null;

        /// <summary>
        /// Id-to-config maps loaded in the constructor. modelDictionary comes from ConfigId.xml and
        /// names device IDs in mismatch messages. seriesDictionary comes from ConfigSeries.xml and
        /// is looked up with the series ID the drive reports in RequestSwitchToDfu2.
        /// </summary>
        protected Dictionary<int, ModelConfig> modelDictionary = new Dictionary<int, ModelConfig>();
        protected Dictionary<int, ModelConfig> seriesDictionary = new Dictionary<int, ModelConfig>();

        protected List<byte[]> ertec200pFromImgList = new List<byte[]>();
        protected List<byte[]> ertec200pWithCommEncryptedList = new List<byte[]>();

        /// <summary>
        /// Length of DetailText before the most recent append. ReplaceLastLineOfDetailText and
        /// UpgradeAtOnline cut the log back to this point.
        /// </summary>
        protected int previousLineOffset = 0;

        /// <summary>
        /// Byte distance between the flash start addresses of consecutive FPGA zones. Old and New
        /// hold the two sizes given by A3_M_L_F images, and 0 means not given. ProgramFpga copies
        /// one of them into fpgaZoneSize, and that change persists into later calls such as
        /// CompareFpgaHex.
        /// </summary>
        protected uint fpgaZoneSize = 0;
        protected uint OldfpgaZoneSize = 0;
        protected uint NewfpgaZoneSize = 0;

        /// <summary>
        /// Counts Exit commands sent over the instance's lifetime; the count only appears in the
        /// log.
        /// </summary>
        protected int executionCounter = 0;

        /// <summary>
        /// States GetDriverState can report. Online means no bootloader answers but a parameter
        /// read works, _HANG means neither answers, and the others come from the WhoAreYou reply.
        /// </summary>
        public enum DriverState
        {
            Online,
            _1DFU,
            _2DFU_1,
            _2DFU_2,
            _HANG
        }

        /// <summary>
        /// True when a v2.0 2DFU image has an FPGA node whose name contains FPGA_CYCLONE.
        /// ProgramFpga then queries the FPGA type and sends only part of the zone list. LoadImgFile
        /// resets it before parsing.
        /// </summary>
        protected bool isCyclonecontains = false;
        /// <summary>
        /// When true, ProgramAll skips the device-ID check.
        /// </summary>
        private bool isRd = false;

        /// <summary>
        /// Chunk size in bytes for both send loops, the length of randomArray, and the bytes per
        /// line in CompareFpgaHex's hex dumps.
        /// </summary>
        const int MAX_TX_BYTE_SIZE = 64;
        /// <summary>
        /// Highest DFU2 version ProgramAll accepts from a 2DFU drive; a higher version aborts the
        /// session before anything is written.
        /// </summary>
        const int DFU2_SUPPORT_VERSION = 1;
        #endregion

        #region Construction and Initialization
        /// <summary>
        /// The XOR key is created first, so any masking LoadImgFile does later uses it. Both config
        /// files are read from the application folder, and XmlDocument.Load throws if either is
        /// missing, so construction fails without them.
        /// </summary>
        public UpgraderA3()
        {
            randomArray = CreateCommEncryptedKey();

            string modelPath = null;
            string seriesPath = null;
            modelPath = Application.StartupPath;
            modelPath = Path.Combine(modelPath, "ConfigId.xml");
            LoadConfig(modelPath, ref modelDictionary);
            seriesPath = Application.StartupPath;
            seriesPath = Path.Combine(seriesPath, "ConfigSeries.xml");
            LoadConfig(seriesPath, ref seriesDictionary);

            //for CMP file
            Assembly assembly = Assembly.GetExecutingAssembly();
            string strbootLoader = "RalleTix.DFU.cpu1_loader_A3_M_L_F.hex";

            string strTxtbootLoader = "";
            // GetManifestResourceStream returns null for an unknown resource name, and the
            // StreamReader constructor then throws ArgumentNullException.
            using (Stream stream = assembly.GetManifestResourceStream(strbootLoader))
            using (StreamReader reader = new StreamReader(stream))
            {
                strTxtbootLoader = reader.ReadToEnd();
            }

            TiBootText tmpbootLoader = new TiBootText();
            tmpbootLoader.Parse(strTxtbootLoader, false);

            // A null sector list keeps every section of the loader.
            bootLoader_A3_M_L_F = CreateTiBootDataArray(tmpbootLoader, null);
        }

        /// <summary>
        /// Replaces the dictionary's content with one entry per child element of the root, keyed by
        /// its integer Id attribute. A duplicate Id makes Dictionary.Add throw ArgumentException. A
        /// missing Name or Id attribute throws NullReferenceException, and a non-integer Id throws
        /// FormatException.
        /// </summary>
        protected void LoadConfig(string filePath, ref Dictionary<int, ModelConfig> dictionary)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            dictionary.Clear();

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                ModelConfig config = new ModelConfig();
                config.Name = node.Attributes["Name"].Value.ToString();
                config.Id = Int32.Parse(node.Attributes["Id"].Value.ToString());
                dictionary.Add(config.Id, config);
            }
        }

        /// <summary>
        /// LoadConfig keys each entry by its own Id, so img_config.Id equals imgDeviceId, and
        /// dev_config.Id equals devDeviceId in both branches. The test therefore throws exactly
        /// when the two IDs differ. An imgDeviceId absent from modelDictionary makes the indexer
        /// throw KeyNotFoundException before any comparison.
        /// </summary>
        protected void CheckDeviceIdMatchOrNot(int imgDeviceId, int devDeviceId)
        {
            ModelConfig img_config = this.modelDictionary[imgDeviceId];
            ModelConfig dev_config;
            if (modelDictionary.ContainsKey(devDeviceId))
                dev_config = modelDictionary[devDeviceId];
            else
                dev_config = new ModelConfig() { Name = "Unknown", Id = devDeviceId };

            if (img_config.Id != dev_config.Id)
            {
                // A drive ID of 0 gets the longer checklist message, which names only the image's
                // model.
                if (devDeviceId == 0)
                {
                    throw new DfuException(string.Format("The Device ID might not match between Img({0}:{1}) and the drive. \n " +
                        "\nIf they do match, please try to check with the instructions below, \n " +
                        "(1) Please check the Update Tool version. \n " +
                        "(2) Please check the firmware file version. \n " +
                        "(3) Please check the drive’s firmware version.\n " +
                        "(4) Please reboot the drive, and replug the communication cable as well. \n " +
                        "After that, please update the firmware again. ", img_config.Name, img_config.Id));
                }
                else
                {
                    throw new DfuException(string.Format("Device ID might not match between Img({0}:{1}) and Driver({2}:{3}).",
                        img_config.Name, img_config.Id, dev_config.Name, dev_config.Id));
                }
            }
        }

        /// <summary>
        /// Returns the enum member's Description attribute text, or its name if it has none; it is
        /// used to print DfuArchitecture values in the log. A value with no named member makes
        /// GetField return null, and the next call then throws.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Both append helpers record where the new text starts before adding it, and
        /// ReplaceLastLineOfDetailText later cuts back to that point. This one ends the text with a
        /// newline.
        /// </summary>
        protected void AppendLineToDetailText(string lineText)
        {
            this.previousLineOffset = this.DetailText.Length;
            this.DetailText += lineText + Environment.NewLine;
        }

        /// <summary>
        /// Same as AppendLineToDetailText but without a newline, so the next append continues the
        /// same line.
        /// </summary>
        protected void AppendTextToDetailText(string text)
        {
            this.previousLineOffset = this.DetailText.Length;
            this.DetailText += text;
        }

        /// <summary>
        /// Cuts DetailText back to previousLineOffset and appends the new line. It does not move
        /// previousLineOffset, so repeated calls keep replacing the same line; the percentage loops
        /// rely on this.
        /// </summary>
        protected void ReplaceLastLineOfDetailText(string lineText)
        {
            this.DetailText = this.DetailText.Remove(this.previousLineOffset);
            this.DetailText += lineText + Environment.NewLine;
        }

        /// <summary>
        /// Creates the random array and derives the commEncryptedKey from it. The commEncryptedKey must not be 0x08AA.
        /// </summary>
        protected byte[] CreateCommEncryptedKey()
        {
            // Fills 64 bytes from the system cryptographic random generator. The key is the
            // little-endian word at pair index (bytes[22] & 0x1F) * 2, which ranges from 0 to 62.
            // A key equal to 0x08AA causes a fresh draw; that is the word the bytes AA 08, which
            // open every CreateTiBootDataArray output, form in little-endian order.
            byte[] bytes = new byte[MAX_TX_BYTE_SIZE];

            using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
            {
                do
                {
                    rnd.GetBytes(bytes);
                    // A low-five-bit value of 22 is bumped to 23, so the key is never taken from
                    // bytes 44 and 45. Example: bytes[22] = 0x36 has low bits 22 and becomes 0x37,
                    // so the key comes from bytes 46 and 47.
                    if ((bytes[22] & 0x001f) == 22)
                        bytes[22]++;
                    // Example: with bytes[46] = 0x34 and bytes[47] = 0x12, the key is 0x34 + 0x12
                    // * 256 = 0x1234.
                    commEncryptedKey = (UInt16)((bytes[(bytes[22] & 0x001f) * 2]) + ((bytes[(bytes[22] & 0x001f) * 2 + 1]) * 256));
                } while (commEncryptedKey == 0x8AA);
            }

            return bytes;
        }

        /// <summary>
        /// XORs the array in place: even indexes with the key's low byte, odd indexes with its high
        /// byte. Example with key 0x1234: {0x00, 0x00, 0xFF} becomes {0x34, 0x12, 0xCB}. Applying
        /// it twice restores the input, and an empty array is left unchanged.
        /// </summary>
        protected void EncryptDataArray(ref byte[] dataArray)
        {
            byte[] keyArray = 
            {
                (byte)(commEncryptedKey & 0xff),
                (byte)((commEncryptedKey >> 8) & 0xff)
            };

            for (int i = 0; i < dataArray.Length; i++)
                dataArray[i] = (byte)(dataArray[i] ^ keyArray[i & 0x01]);
        }

        /// <summary>
        /// Sends a command and keeps receiving until exactly recvLength bytes are collected,
        /// logging each follow-up chunk. retryCount only governs the follow-up receives; the first
        /// reply comes from SetAction with its default of three attempts. The returned array always
        /// has length recvLength. If the replies together exceed it, Array.Copy throws
        /// ArgumentException.
        /// </summary>
        protected byte[] SetActionWithRecvLength(DfuCmd dfuCmd, int recvLength, int retryCount = 3, params ushort[] args)
        {
            byte[] rcvbuf = new byte[recvLength];
            byte[] buf = SetAction(dfuCmd, args);
            int offset = 0;
            Array.Copy(buf, 0, rcvbuf, offset, buf.Length);
            offset += buf.Length;

            if (offset < recvLength)
            {
                this.AppendLineToDetailText(String.Format("<< [{0}]", BitConverter.ToString(buf)));
                
                do
                {
                    buf = ReceiveWithRetry(retryCount);
                    Array.Copy(buf, 0, rcvbuf, offset, buf.Length);
                    offset += buf.Length;
                    this.AppendLineToDetailText(String.Format("<< [{0}]", BitConverter.ToString(buf)));

                } while (offset < recvLength);
            }

            return rcvbuf;
        }

        /// <summary>
        /// Sends only the four-byte command code, in BitConverter's machine byte order, and returns
        /// the first reply, allowing up to three receive attempts.
        /// </summary>
        protected byte[] SetAction(DfuCmd dfuCmd)
        {
            this.dfuComm.Send(BitConverter.GetBytes((int)dfuCmd));
            byte[] rcvbuf = this.ReceiveWithRetry();
            
            return rcvbuf;
        }

        /// <summary>
        /// Frames the command as four bytes followed by two bytes per argument, in BitConverter
        /// byte order. Example on a little-endian host: Program_Erase with arguments 1 and 13 goes
        /// out as 39 51 05 00 01 00 0D 00. Only one reply is read, so multi-part replies need
        /// SetActionWithRecvLength.
        /// </summary>
        protected byte[] SetAction(DfuCmd dfuCmd, params ushort[] args)
        {
            byte[] cmdArray = BitConverter.GetBytes((int)dfuCmd);
            byte[] argArray = new byte[args.Length * 2];
            int offset = 0;

            foreach (ushort arg in args)
            {
                Array.Copy(BitConverter.GetBytes(arg), 0, argArray, offset, 2);
                offset += 2;
            }

            int sumLength = cmdArray.Length + argArray.Length;
            byte[] buffer = new byte[sumLength];
            System.Buffer.BlockCopy(cmdArray, 0, buffer, 0, cmdArray.Length);
            System.Buffer.BlockCopy(argArray, 0, buffer, cmdArray.Length, argArray.Length);

            this.dfuComm.Send(buffer);
            byte[] rcvbuf = this.ReceiveWithRetry();

            return rcvbuf;
        }

        /// <summary>
        /// Returns the first reply that dfuComm.Receive delivers without throwing. After a failure
        /// it tries again until maxRetryCount attempts have failed, then rethrows the last
        /// exception. Values 0 and 1 both mean a single attempt, because the counter is incremented
        /// before the comparison.
        /// </summary>
        protected byte[] ReceiveWithRetry(int maxRetryCount = 3)
        {
            byte[] rcvbuf = null;
            int retry = 0;

            while (true)
            {
                try
                {
                    rcvbuf = dfuComm.Receive();
                    break;
                }
                catch (Exception)
                {
                    if (++retry >= maxRetryCount)
                        throw;
                }
            }

            return rcvbuf;
        }

        /// <summary>
        /// Asks the drive for six bytes: a 32-bit architecture code and a 16-bit device ID, both
        /// read little-endian. The image's architecture and ID are logged after the drive's for
        /// comparison.
        /// </summary>
        protected DfuInfo GetDfuInfo()
        {
            DfuInfo dfuInfo = new DfuInfo();

            this.AppendLineToDetailText(">> dev Dfu Architecture / Device Id");
           
            byte[] rcvbuf = SetActionWithRecvLength(DfuCmd.GetDfuInfo, 6);

            if (rcvbuf.Length >= 6)
            {
                // Codes other than the two recognised ones are reported as NoDFU rather than
                // rejected.
                switch (BitConverter.ToUInt32(rcvbuf, 0))
                {
                    case 0x0001:
                        dfuInfo.Architecture = DfuArchitecture._1DFU;
                        this.AppendTextToDetailText(String.Format("<< 1DFU"));
                        break;

                    case 0xA2DFA2DF:
                        dfuInfo.Architecture = DfuArchitecture._2DFU;
                        this.AppendTextToDetailText(String.Format("<< 2DFU"));
                        break;
                    default:
                        dfuInfo.Architecture = DfuArchitecture.NoDFU;
                        this.AppendTextToDetailText(String.Format("<< NoDFU"));
                        break;
                }
                    
                // Bytes 4 and 5 as a little-endian word; for example, 05 01 gives device ID
                // 0x0105.
                dfuInfo.DeviceId = BitConverter.ToUInt16(rcvbuf, 4);
                this.AppendLineToDetailText(String.Format(" / {0}", dfuInfo.DeviceId));
            }
            else
            {
                this.AppendLineToDetailText(String.Format("<< Unknown [{0}]", BitConverter.ToString(rcvbuf)));
                throw new DfuException(String.Format("An error occurred on getting DFU information.\r\n<<{0}", BitConverter.ToString(rcvbuf)));
            }

            this.AppendLineToDetailText("");
            this.AppendLineToDetailText(">> img Dfu Architecture / Device Id");
            this.AppendLineToDetailText(String.Format("<< {0} / {1}", GetEnumDescription(this.imgDfuArchitecture), this.imgDeviceId));
            this.AppendLineToDetailText("");
            return dfuInfo;
        }

        /// <summary>
        /// Asks for a two-byte series code and maps it to a series name. A timeout is not an error:
        /// the series becomes "NA", which ProgramAll treats as no conflict.
        /// </summary>
        protected DfuSeriesInfo GetSeriesInfo()
        {
            DfuSeriesInfo dfuSeriesInfo = new DfuSeriesInfo();

            this.AppendLineToDetailText(">> dev Dfu Architecture / Device Id");
            try
            {
                byte[] rcvbuf = SetActionWithRecvLength(DfuCmd.GetSeriesInfo, 2);
                if (rcvbuf.Length >= 2)
                {
                    // Codes 11 and 19 both map to B3. Any unlisted code becomes "NA" and so also
                    // passes the check in ProgramAll.
                    switch (BitConverter.ToUInt16(rcvbuf, 0))
                    {
                        case 0x7:
                            dfuSeriesInfo.DfuSeries = "A3";
                            this.AppendTextToDetailText(String.Format("<< A3"));
                            break;
                        case 11:
                            dfuSeriesInfo.DfuSeries = "B3";
                            this.AppendTextToDetailText(String.Format("<< B3"));
                            break;
                        case 16:
                            dfuSeriesInfo.DfuSeries = "E3";
                            this.AppendTextToDetailText(String.Format("<< E3"));
                            break;
                        case 20:
                            dfuSeriesInfo.DfuSeries = "H3";
                            this.AppendTextToDetailText(String.Format("<< H3"));
                            break;
                        case 19:
                            dfuSeriesInfo.DfuSeries = "B3";
                            this.AppendTextToDetailText(String.Format("<< B3"));
                            break;
                        default:
                            dfuSeriesInfo.DfuSeries = "NA";
                            this.AppendTextToDetailText(String.Format("<< unknow series"));
                            break;
                    }
                }
                else
                {
                    this.AppendLineToDetailText(string.Format("<< Unknown [{0}]", BitConverter.ToString(rcvbuf)));
                    throw new DfuException(String.Format("An error occurred on getting Series information.\r\n<<{0}", BitConverter.ToString(rcvbuf)));
                }
            }
            catch (TimeoutException)
            {
                dfuSeriesInfo.DfuSeries = "NA";
                this.AppendTextToDetailText(String.Format("<< unknow series"));
            }

            this.AppendLineToDetailText("");
            this.AppendLineToDetailText(">> img Series Info / Device Id");
            this.AppendLineToDetailText(String.Format("<< {0} / {1}", dfuSeriesInfo.DfuSeries, this.imgDeviceId));
            this.AppendLineToDetailText("");
            return dfuSeriesInfo;
        }

        /// <summary>
        /// Probes the drive in two steps. First, DSP_type sets driveDSPType; a timeout there leaves
        /// it unchanged. Then WhoAreYou tells which bootloader stage answers, and if nothing
        /// answers, a parameter read decides between Online and _HANG. An IOException in either
        /// step becomes a DfuException asking for a reboot and replug.
        /// </summary>
        protected DriverState GetDriverState()
        {
            DriverState driverState = DriverState.Online;
            bool isOnline = false;

            try
            {
                this.AppendLineToDetailText(">> Get Driver DSP Type");
                // A retry count of 0 gives each follow-up receive a single attempt.
                byte[] rcvbuf = SetActionWithRecvLength(DfuCmd.DSP_type, 4, 0);
                if (rcvbuf.Length >= 4)
                {
                    switch (BitConverter.ToUInt32(rcvbuf, 0))
                    {
                        case 0x03FF0300:
                            // A 28388 reply still sets driveDSPType to 0 for AGV2 28388 images, so
                            // those keep the plain payload choice. An image lacking the attribute
                            // compares null through ?. and gets 1.
                            if (this.imgFile.FirstChild.Attributes["DfuModel_2838x"]?.Value == "AGV2_E_28388D" ||
                                this.imgFile.FirstChild.Attributes["DfuModel_2838x"]?.Value == "AGV2_L_28388D") this.driveDSPType = 0;
                            else this.driveDSPType = 1;
                            this.AppendLineToDetailText(String.Format("<< DSP 28388"));
                            break;
                        default:
                            this.driveDSPType = 0;
                            this.AppendLineToDetailText(String.Format("<< DSP 2837x"));
                            break;
                    }
                }
            }
            catch (TimeoutException)
            {
                this.AppendLineToDetailText(String.Format("<< DSP 2837x (no response)"));
            }
            catch (IOException)
            {
                throw new DfuException("Please reboot the drive, and replug the communication cable as well. \n After that, please update the firmware again.");
            }

            isOnline = false;
            try
            {
                this.AppendLineToDetailText(">> Get Driver State");
                byte[] rcvbuf = SetAction(DfuCmd.WhoAreYou);
                // Keeps receiving until at least two bytes have arrived; a lone 0x70 byte is
                // accepted as a complete one-byte answer. Each extra receive gets a single
                // attempt, and a timeout leads to the catch below.
                while (rcvbuf.Length < 2 && !(rcvbuf.Length == 1 && rcvbuf[0] == 0x70))
                    rcvbuf = rcvbuf.Concat(ReceiveWithRetry(0)).ToArray();
                if (rcvbuf.Length >= 2)
                {
                    // The first two bytes are read as a little-endian word: 01 DF means _2DFU_1
                    // and 02 DF means _2DFU_2. Any other value aborts with "Unknow response.".
                    switch (BitConverter.ToUInt16(rcvbuf, 0))
                    {
                        case 0xdf01:
                            driverState = DriverState._2DFU_1;
                            this.AppendLineToDetailText("<< 2DFU_1");
                            break;

                        case 0xdf02:
                            driverState = DriverState._2DFU_2;
                            this.AppendLineToDetailText("<< 2DFU_2");
                            break;

                        default:
                            this.AppendLineToDetailText(String.Format("<< Unknown [{0}]", BitConverter.ToString(rcvbuf)));
                            throw new DfuException("Unknow response.");
                    }
                }
                else if (rcvbuf.Length == 1 && rcvbuf[0] == 0x70)
                {
                    driverState = DriverState._1DFU;
                    this.AppendLineToDetailText("<< 1DFU");
                }
                else
                {
                    this.AppendLineToDetailText(String.Format("<< Unknown [{0}]", BitConverter.ToString(rcvbuf)));
                    throw new DfuException("Unknow response.");
                }
            }
            catch (TimeoutException)
            {
                this.AppendLineToDetailText(String.Format("<< Online (no response)"));
                isOnline = true;
            }
            catch (IOException)
            {
                throw new DfuException("Please reboot the drive, and replug the communication cable as well. \n After that, please update the firmware again.");
            }

            // No bootloader answered, so a successful ReadPara(3, 0) means normal firmware is
            // running. Any exception from it marks the drive as hung.
            if (isOnline)
            {
                //not in DFU loader2 execute command stage
                try
                {
                    //chk if normal executing
                    dfuComm.ReadPara(3, 0);
                    driverState = DriverState.Online;
                }
                catch
                {
                    driverState = DriverState._HANG;
                    this.AppendLineToDetailText("<< Not in DFU loader2 execute command stage");
                }
            }

            this.AppendLineToDetailText("");
            return driverState;
        }

        /// <summary>
        /// Computes a 16-bit XOR over the data as little-endian words, sends it in a four-byte
        /// check frame, and throws DfuException unless the reply's first byte is 0xA5. Example:
        /// {0x01, 0x02, 0x03} gives 0x0201 ^ 0x0003 = 0x0202. Callers pass the masked array they
        /// just sent, so the check covers the bytes that went out.
        /// </summary>
        protected void CompareCrcOfLargeData(byte[] largeData)
        {
            int crcResult = 0;
            for (int i = 0; i < largeData.Length; i++)
            {
                if ((i & 1) == 0)
                {
                    //For even indexes crc uses the next byte as the upper byte of the 16-bit value.
                    //At the end of an odd-length array there is no next byte, so only the last byte is used.
                    if (i + 1 < largeData.Length)
                        crcResult = crcResult ^ BitConverter.ToInt16(largeData, i);
                    else
                        crcResult = crcResult ^ largeData[i];
                }
            }

            // ToInt16 sign-extends words with the top bit set, so crcResult can be negative; the
            // two masks keep only its low 16 bits. The frame's first two bytes equal the low two
            // bytes of DfuCmd.ChkCrc in little-endian order.
            dfuComm.Send(new byte[] { 0x19, 0x76, (byte)(crcResult & 0xff), (byte)((crcResult & 0xff00) >> 8) });
            byte[] rcvbuf = ReceiveWithRetry();
            if (rcvbuf != null && rcvbuf[0] != 0xa5)
            {
                throw new DfuException(String.Format("Crc Error."));
            }
        }

        /// <summary>
        /// Sends the data in chunks of at most maxTxByteSize bytes and waits for one reply after
        /// each chunk. ProgressValue rises by one each time the offset passes the next one-percent
        /// mark. An empty array sends nothing and reports 100 %.
        /// </summary>
        protected void SendLargeDataWithAck(byte[] largeData, int maxTxByteSize = MAX_TX_BYTE_SIZE)
        {
            int offset = 0;
            int remaining = largeData.Length;
            // Example: 6400 bytes gives step 64. After the second chunk the offset 128 passes 64,
            // and progress becomes 1 %. Below 100 bytes the step is 0, so every chunk sent inside
            // the loop adds one percent.
            int step = remaining / 100;
            int nextProgress = step;

            this.ProgressValue = 0;
            this.AppendLineToDetailText(" 0 %");

            if (largeData.Length != 0)
            {
                // The loop sends only while more than one chunk remains, so the final chunk of 1
                // to maxTxByteSize bytes always goes out below. Example: 130 bytes go out as 64,
                // 64 and 2.
                while (remaining > maxTxByteSize)
                {
                    dfuComm.Send(largeData, maxTxByteSize, offset);
                    this.ReceiveWithRetry();

                    offset += maxTxByteSize;
                    remaining -= maxTxByteSize;

                    if (nextProgress < offset)
                    {
                        this.ReplaceLastLineOfDetailText(String.Format(" {0} %", ++this.ProgressValue));
                        nextProgress += step;
                    }
                }

                dfuComm.Send(largeData, remaining, offset);
                this.ReceiveWithRetry();
            }

            this.ProgressValue = 100;
            this.ReplaceLastLineOfDetailText(String.Format(" {0} %", this.ProgressValue));
            this.AppendLineToDetailText("");
        }

        /// <summary>
        /// Same chunking and progress reporting as SendLargeDataWithAck with the fixed chunk size,
        /// but no reply is read after any chunk. It is used for the CPU1 loaders.
        /// </summary>
        protected void SendLargeDataWithoutAck(byte[] largeData)
        {
            int offset = 0;
            int remaining = largeData.Length;
            int step = remaining / 100;
            int nextProgress = step;

            this.ProgressValue = 0;
            this.AppendLineToDetailText(" 0 %");

            while (remaining > MAX_TX_BYTE_SIZE)
            {
                dfuComm.Send(largeData, MAX_TX_BYTE_SIZE, offset);

                offset += MAX_TX_BYTE_SIZE;
                remaining -= MAX_TX_BYTE_SIZE;

                if (nextProgress < offset)
                {
                    this.ReplaceLastLineOfDetailText(String.Format(" {0} %", ++this.ProgressValue));
                    nextProgress += step;
                }
            }

            dfuComm.Send(largeData, remaining, offset);

            this.ProgressValue = 100;
            this.ReplaceLastLineOfDetailText(String.Format(" {0} %", this.ProgressValue));
            this.AppendLineToDetailText("");
        }

        /// <summary>
        /// Builds a one-register write frame, encodes it with HctlProtocol and sends it straight
        /// through the connector without reading a reply; callers wait and re-enumerate instead.
        /// Frame layout: station, 0x10, register high and low byte, count 0 1, byte count 2, value
        /// high and low byte.
        /// </summary>
        protected void WriteParaWithoutRead(int grp, int idx, int val)
        {
            byte[] frame;

            // The register address packs the group into the high byte and the index, shifted left
            // by one, into the low byte. Example: group 5, index 1 gives 0x0502.
            ushort id = (ushort)((grp << 8) | (idx << 1));
            frame = new byte[]
            {
                this.dfuComm.Station, 0x10,
                (byte)(id >> 8), (byte)(id & 0xff),
                0, 1, 2,
                (byte)((val >> 8) & 0xff), (byte)(val & 0xff)
            };
            this.dfuComm.HctlProtocol.Encode(frame, out frame);
            this.dfuComm.Connector.Send(frame, frame.Length, 0);
        }

        /// <summary>
        /// Builds a binary boot stream from TI boot text and converts the whole hex string to
        /// bytes. The stream is a fixed 18-byte header, the entry point, the chosen sections in
        /// list order and a 0000 terminator. With a sector list, a section is kept when its start
        /// address falls inside any range, bounds included; its end address is not checked.
        /// </summary>
        protected byte[] CreateTiBootDataArray(TiBootText tiBoot, List<StartEndSector> conditionSectorList = null)
        {
            byte[] tiBootBin;
            StringBuilder sbTiBoot = new StringBuilder();

            sbTiBoot.Append("AA0800000000000000000000000000000000");
            sbTiBoot.Append(tiBoot.EntryPointText);

            if (conditionSectorList != null)
            {
                foreach (Section section in tiBoot.SectionList)
                {
                    foreach (StartEndSector condition in conditionSectorList)
                    {
                        // Example: with range 0x82000-0xBFFFB, a section starting at 0x82000 is
                        // kept and one starting at 0x80000 is dropped. The break keeps a section
                        // from being appended twice when ranges overlap.
                        if ((section.Address >= condition.StartAddress) && (section.Address <= condition.EndAddress))
                        {
                            sbTiBoot.Append(section.Text);
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (Section section in tiBoot.SectionList)
                {
                    sbTiBoot.Append(section.Text);
                }
            }

            sbTiBoot.Append("0000");
            tiBootBin = IntelHexHelper.HexStringToByteArray(sbTiBoot.ToString());

            return tiBootBin;
        }

        /// <summary>
        /// Moves a drive running normal firmware into a bootloader that takes DfuCmd commands. It
        /// writes 0x21 to parameter 5-1 without waiting for a reply and probes with command 0; a
        /// reply sets isFoundOnBootloader2. On a timeout it writes 0x20 instead, sends OnlineDsp
        /// and pushes the CPU1 loader itself. UpgradeAtOnline probes the state again afterwards.
        /// </summary>
        protected void RequestSwitchToDfu2()
        {
            bool isFoundOnBootloader2 = false;
            int seriesId = dfuComm.GetSeriesId();
            try
            {
                if (imgFile.FirstChild.Attributes["DfuModel"].Value == "E3C_E")
                {
                    if (seriesDictionary[seriesId].Name == "E3")
                        throw new DfuException("The series aren’t compatible between the drive and the file.");
                }
                else if (seriesDictionary[seriesId].Name != this.Name)
                {
                    throw new DfuException("The series aren’t compatible between the drive and the file.");
                }
            }
            catch
            {
                this.AppendLineToDetailText(String.Format("<< GOWIN FPGA"));
            }
            dfuComm.WritePara(2, 8, 0x1f5, 0);
            dfuComm.WritePara(5, 1, 0, 0);
            Thread.Sleep(10);

            try
            {
                this.AppendLineToDetailText(String.Format(">> Switch To DFU Mode"));
                // The write is sent without reading a reply, and the connection is re-enumerated
                // after a one-second pause.
                this.WriteParaWithoutRead(5, 1, 0x21);
                Thread.Sleep(1000);
                this.EnumrateAndOpenAsdaUsb();

                this.AppendLineToDetailText(String.Format(">> Are you 2DFU Architecture ? "));
                // The literal 0 binds to SetAction(DfuCmd) and sends four zero bytes. Any reply
                // counts as yes, while a TimeoutException after the retries counts as no; other
                // exceptions propagate.
                this.SetAction(0);
                isFoundOnBootloader2 = true;
                this.AppendLineToDetailText(String.Format("<< Yes"));
            }
            catch (TimeoutException)
            {
                isFoundOnBootloader2 = false;
                this.AppendLineToDetailText(String.Format("<< No (no response)"));
            }

            this.AppendLineToDetailText("");

            if (isFoundOnBootloader2 == false)
            {
                dfuComm.WritePara(5, 1, 0, 0);
                Thread.Sleep(100);
                this.WriteParaWithoutRead(5, 1, 0x20);
                Thread.Sleep(500);

                SetAction(DfuCmd.OnlineDsp);

                ProgressItemName = "boot loader";
                // Loader choice used throughout: with multiDSPType 1 the drive's DSP type decides;
                // otherwise only_28388D picks the 28388 loader; else the plain cpu1Loader is sent.
                if (this.multiDSPType == 1)
                {
                    if (this.driveDSPType == 1)
                    {
                        SendLargeDataWithoutAck(cpu1Loader_28388);
                    }
                    else
                    {
                        SendLargeDataWithoutAck(this.cpu1Loader);
                    }
                }
                else if (only_28388D == 1)
                    SendLargeDataWithoutAck(cpu1Loader_28388);
                else
                    SendLargeDataWithoutAck(this.cpu1Loader);
                this.EnumrateAndOpenAsdaUsb();
            }
        }

        /// <summary>
        /// Calls SetConnector for a COM-port connection, passing a started stopwatch. Pass is
        /// logged only if that call returns without throwing; any failure propagates to the caller.
        /// </summary>
        protected void EnumrateAndOpenAsdaUsb()
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            this.AppendLineToDetailText(String.Format(">> ASDA-Usb Enumeration"));

            this.dfuComm.SetConnector(DfuConnectorType.Comport, stopwatch);

            this.AppendLineToDetailText(String.Format("<< Pass"));
            this.AppendLineToDetailText("");
        }

        /// <summary>
        /// Programs a CPU1 region with no stamp; both upgrade paths use it for the DFU1 region.
        /// </summary>
        protected void ProgramCpu1(ushort sectorIndex, ushort sectorLength, byte[] largeData)
        {
            ProgramCpu1(sectorIndex, sectorLength, largeData, 0, 0);
        }

        /// <summary>
        /// Full flash sequence for one CPU1 region: select CPU1, erase the sectors, write the data
        /// with per-chunk acknowledgements, verify the XOR checksum, optionally stamp, and leave
        /// programming mode. The erase, write, stamp and exit steps each read one reply.
        /// </summary>
        protected void ProgramCpu1(ushort sectorIndex, ushort sectorLength, byte[] largeData, uint stampAddr, ushort stampType)
        {
            SetAction(DfuCmd.Cpu1);
            byte[] rcvbuf = SetAction(DfuCmd.Program_Erase, sectorIndex, sectorLength);
            // A reply shorter than two bytes is treated as incomplete, and up to 50 receive
            // attempts are allowed for the rest.
            if (rcvbuf.Length < 2)
            {
                ReceiveWithRetry(50);
            }
            SetAction(DfuCmd.Program_Write);
            SendLargeDataWithAck(largeData);
            CompareCrcOfLargeData(largeData);
            if (stampAddr != 0)
                SetAction(DfuCmd.Program_Stamp, (ushort)(stampAddr & 0xffff), (ushort)((stampAddr >> 16) & 0xffff), stampType);
            SetAction(DfuCmd.Program_Exit);
        }

        /// <summary>
        /// Returns only the first byte of the two-byte reply. The B3 query is used when both DSP
        /// flags are 1.
        /// </summary>
        public override ushort ChkFPGAType()
        {
            if(this.multiDSPType == 1 && this.driveDSPType == 1)
                return this.SetActionWithRecvLength(DfuCmd.GetB3FPGAType, 2)[0];
            else
                return this.SetActionWithRecvLength(DfuCmd.GetFPGAType, 2)[0];
        }

        /// <summary>
        /// Writes FPGA zones one by one, each with erase, acknowledged write and checksum. Zone
        /// addresses are multiples of fpgaZoneSize counted from the first zone of the chosen set.
        /// After a set's first zone it sends Program_Exit, EnablePanel and Fpga before continuing.
        /// With Cyclone zones, the FPGA type decides which part of the list is sent. It ends by
        /// selecting CPU1, stamping with type 1 and exiting.
        /// </summary>
        public override void ProgramFpga(uint stampAddr)
        {
            ushort checkFPGAType = 1;
            

            if (isCyclonecontains)
            {
                checkFPGAType = ChkFPGAType();
            }

            SetAction(DfuCmd.Fpga);

            if (isCyclonecontains)
            {
                // With Cyclone zones, needProgramBits marks groups of eight zones. A drive
                // reporting the target type (1, or 0 when both DSP flags are 1) gets indexes 0 to
                // 7.
                int needProgramBits = 8;
                int targetCheckFPGAType = 1;

                if(multiDSPType == 1 && driveDSPType == 1)
                {
                    targetCheckFPGAType = 0;
                }

                if (checkFPGAType == targetCheckFPGAType)
                {
                    if (multiDSPType == 1 && driveDSPType == 1)
                    { 
                    }
                    else
                    {
                        // Single-DSP images use OldfpgaZoneSize for indexes 0 to 7 and
                        // NewfpgaZoneSize for the later groups. A zero size leaves fpgaZoneSize as
                        // it was.
                        if (multiDSPType == 0 && OldfpgaZoneSize != 0)
                        {
                            fpgaZoneSize = OldfpgaZoneSize;
                        }
                    }

                    for (int i = 0; i < needProgramBits; i++)
                    {
                        ProgressItemName = String.Format("fpga{0}", i);

                        uint fpga_buffer_len = (uint)(fpgaWithCommEncryptedList[i].Length);

                        // Example: zone 2 with fpgaZoneSize 0x20000 starts at 0x40000. It is
                        // erased with arguments 0x0004 and 0x0000, followed by the length's high
                        // and low words.
                        uint fpgaStart = (uint)(i * fpgaZoneSize);
                        // Erase replies may arrive in pieces, so up to 50 attempts are allowed for
                        // each follow-up receive.
                        SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                            (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                        SetAction(DfuCmd.Program_Write, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                            (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                        SendLargeDataWithAck(fpgaWithCommEncryptedList[i]);
                        CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);

                        if (i == 0)
                        {
                            SetAction(DfuCmd.Program_Exit);
                            SetAction(DfuCmd.EnablePanel);
                            SetAction(DfuCmd.Fpga);
                        }
                    }
                }
                else
                {
                    if (multiDSPType == 1 && driveDSPType == 1)
                    {
                    }
                    else
                    {
                        if (multiDSPType == 0 && NewfpgaZoneSize != 0)
                            fpgaZoneSize = NewfpgaZoneSize;
                    }

                    // A type-2 FPGA with a single-DSP image uses 0xC0000-byte zones from index 16
                    // on, with up to 350 receive attempts per erase reply.
                    if (checkFPGAType == 2 && multiDSPType == 0)
                    {
                        fpgaZoneSize = 0xc0000;
                        needProgramBits = 2 * 8;
                        for (int i = needProgramBits; i < fpgaWithCommEncryptedList.Count; i++)
                        {
                            ProgressItemName = String.Format("fpga{0}", i);

                            uint fpga_buffer_len = (uint)(fpgaWithCommEncryptedList[i].Length);

                            // Addresses restart at 0 for the group; for example, index 17 with
                            // 0xC0000-byte zones starts at 0xC0000.
                            uint fpgaStart = (uint)((i - needProgramBits) * fpgaZoneSize);
                            SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 350, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                                (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                            SetAction(DfuCmd.Program_Write, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                                (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                            SendLargeDataWithAck(fpgaWithCommEncryptedList[i]);
                            CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);

                            if (i == needProgramBits)
                            {
                                SetAction(DfuCmd.Program_Exit);
                                SetAction(DfuCmd.EnablePanel);
                                SetAction(DfuCmd.Fpga);
                            }
                        }
                    }
                    else
                    {
                        int endIndex = fpgaWithCommEncryptedList.Count;

                        if(this.multiDSPType == 1)
                        {
                            endIndex = fpgaWithCommEncryptedList.Count;
                        }
                        else
                        {
                            // Single-DSP images send indexes 8 to 15; dual-DSP images send from
                            // index 8 to the end of the list.
                            endIndex = needProgramBits * 2;
                        }

                        for (int i = needProgramBits; i < endIndex; i++)
                        {
                            ProgressItemName = String.Format("fpga{0}", i);

                            uint fpga_buffer_len = (uint)(fpgaWithCommEncryptedList[i].Length);

                            uint fpgaStart = (uint)((i - needProgramBits) * fpgaZoneSize);
                            SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                                (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                            SetAction(DfuCmd.Program_Write, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                                (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                            SendLargeDataWithAck(fpgaWithCommEncryptedList[i]);
                            CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);

                            if (i == needProgramBits)
                            {
                                SetAction(DfuCmd.Program_Exit);
                                SetAction(DfuCmd.EnablePanel);
                                SetAction(DfuCmd.Fpga);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without Cyclone zones, every zone is sent, starting at index 0.
                for (int i = 0; i < fpgaWithCommEncryptedList.Count; i++)
                {
                    ProgressItemName = String.Format("fpga{0}", i);

                    uint fpga_buffer_len = (uint)(fpgaWithCommEncryptedList[i].Length);

                    uint fpgaStart = (uint)(i * fpgaZoneSize);
                    SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                        (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                    SetAction(DfuCmd.Program_Write, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                        (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                    SendLargeDataWithAck(fpgaWithCommEncryptedList[i]);
                    CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);

                    if (i == 0)
                    {
                        SetAction(DfuCmd.Program_Exit);
                        SetAction(DfuCmd.EnablePanel);
                        SetAction(DfuCmd.Fpga);
                    }
                }
            }
            // Closes FPGA programming, switches back to CPU1 and records the FPGA stamp there with
            // type 1.
            SetAction(DfuCmd.Program_Exit);
            SetAction(DfuCmd.Cpu1);
            if (stampAddr != 0)
                SetAction(DfuCmd.Program_Stamp, (ushort)(stampAddr & 0xffff), (ushort)((stampAddr >> 16) & 0xffff), 0x1);
            SetAction(DfuCmd.Program_Exit);
        }

        /// <summary>
        /// Announces the CPU2 loader and streams it with acknowledgements and a checksum. The
        /// _28388 loader is used under the same conditions as the other payloads.
        /// </summary>
        protected void SendCpu2Loader()
        {
            SetAction(DfuCmd.SendCpu2Loader);
            if (this.multiDSPType == 1 && this.driveDSPType == 1)
            {
                SendLargeDataWithAck(this.cpu2LoaderWithCommEncrypted_28388);
                CompareCrcOfLargeData(this.cpu2LoaderWithCommEncrypted_28388);
            }
            else if (only_28388D == 1)
            {
                SendLargeDataWithAck(this.cpu2LoaderWithCommEncrypted_28388);
                CompareCrcOfLargeData(this.cpu2LoaderWithCommEncrypted_28388);
            }
            else
            {
                SendLargeDataWithAck(this.cpu2LoaderWithCommEncrypted);
                CompareCrcOfLargeData(this.cpu2LoaderWithCommEncrypted);
            }
        }

        /// <summary>
        /// Logs the CPU2 health word before and after programming, sends the CPU2 image, then
        /// switches back to CPU1 to write the stamp and leave programming mode. The health words
        /// are only logged, never checked.
        /// </summary>
        protected void ProgramCpu2(uint stampAddr, ushort stampType)
        {
            this.AppendLineToDetailText(">> get cpu2 health status");
            var rcvbuf = this.SetActionWithRecvLength(DfuCmd.GetCpu2Health, 4);
            this.AppendLineToDetailText(String.Format("<< 0x{0:X}", BitConverter.ToUInt32(rcvbuf, 0)));
            this.AppendLineToDetailText("");

            ProgressItemName = "cpu2";

            // The Cpu2 command's reply may arrive in two parts; a reply shorter than two bytes is
            // followed by one more receive.
            if (this.SetAction(DfuCmd.Cpu2).Length < 2) ReceiveWithRetry();
            if (this.multiDSPType == 1 && this.driveDSPType == 1)
            {
                SendLargeDataWithAck(this.cpu2WithCommEncrypted_28388);
                CompareCrcOfLargeData(this.cpu2WithCommEncrypted_28388);
            }
            else if (only_28388D == 1)
            {
                SendLargeDataWithAck(this.cpu2WithCommEncrypted_28388);
                CompareCrcOfLargeData(this.cpu2WithCommEncrypted_28388);
            }
            else
            {
                SendLargeDataWithAck(this.cpu2WithCommEncrypted);
                CompareCrcOfLargeData(this.cpu2WithCommEncrypted);
            }
            SetAction(DfuCmd.Cpu1);
            if (stampAddr != 0)
                SetAction(DfuCmd.Program_Stamp, (ushort)(stampAddr & 0xffff), (ushort)((stampAddr >> 16) & 0xffff), stampType);
            SetAction(DfuCmd.Program_Exit);

            this.AppendLineToDetailText(">> get cpu2 health status");
            rcvbuf = this.SetActionWithRecvLength(DfuCmd.GetCpu2Health, 4);
            this.AppendLineToDetailText(String.Format("<< 0x{0:X}", BitConverter.ToUInt32(rcvbuf, 0)));
            this.AppendLineToDetailText("");
        }

        public override void ProgramERTEC200P()
        {
        }

        /// <summary>
        /// Runs one programming session: identity and version checks, the key exchange, CPU1, FPGA
        /// zones, the caller's step, the CPU2 loader, CPU2, and finally Exit. The caller's step
        /// programs DFU1 in both upgrade paths. Each payload uses the masked arrays LoadImgFile
        /// built.
        /// </summary>
        protected void ProgramAll(Action<DfuInfo> actionBeforeProgramCpu2)
        {
            this.AppendLineToDetailText(">> get cpu2 health status");
            var rcvbuf = this.SetActionWithRecvLength(DfuCmd.GetCpu2Health, 4);
            this.AppendLineToDetailText(String.Format("<< 0x{0:X}", BitConverter.ToUInt32(rcvbuf, 0)));
            this.AppendLineToDetailText("");

            DfuInfo devDfuInfo = GetDfuInfo();

            // The ID check runs only when the IDs differ and the drive's ID fits in the low byte.
            // A drive ID of 0x0105 skips it, while 0x0005 against an image ID of 0x0003 aborts in
            // CheckDeviceIdMatchOrNot.
            if (isRd == false &&
                devDfuInfo.DeviceId != this.imgDeviceId &&
                (devDfuInfo.DeviceId & 0xFF00) == 0)
            {
                CheckDeviceIdMatchOrNot(this.imgDeviceId, (int)devDfuInfo.DeviceId);
            }

            if (devDfuInfo.Architecture == DfuArchitecture._2DFU)
            {
                rcvbuf = this.SetActionWithRecvLength(DfuCmd.GetDfu2Version, 2);
                var DfuVersion = BitConverter.ToInt16(rcvbuf, 0);
                // Checked only for 2DFU drives: a DFU2 version above DFU2_SUPPORT_VERSION stops
                // the session before anything is written.
                if (DfuVersion > DFU2_SUPPORT_VERSION)
                {
                    throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
                }
            }

            DfuSeriesInfo devDfuSeriesInfo = new DfuSeriesInfo();
            // The series query runs only when the image names a series. A mismatch asks the user,
            // unless the drive's series is unknown, and Cancel, the default button, aborts.
            if (this.imgSeries != "NA")
            {
                devDfuSeriesInfo.DfuSeries = "NA";
                devDfuSeriesInfo = this.GetSeriesInfo();
                if (devDfuSeriesInfo.DfuSeries != imgSeries && devDfuSeriesInfo.DfuSeries != "NA")
                {
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Cancel = "Cancel";
                    MessageBoxManager.Register();
                    DialogResult dlgResult = MessageBox.Show("The series aren’t compatible between the drive and the file. Do you want continue?", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                    if (dlgResult != DialogResult.OK)
                    {
                        throw new DfuException("Firmware update process canceled");
                    }
                }
            }

            ProgressItemName = "@#$%^&*";
            // The random array goes out unmasked, right before the first masked payload.
            SetAction(DfuCmd.SetCommPsw);
            SendLargeDataWithAck(this.randomArray);

            ProgressItemName = "cpu1";

            // Any failure while programming CPU1, including a checksum error, is replaced by a
            // generic checklist DfuException, so the caught exception's message is not shown.
            try
            {
                if(this.multiDSPType == 1 && this.driveDSPType == 1)
                    ProgramCpu1(cpu1SectorIndex, cpu1SectorLength, cpu1WithCommEncrypted_28388, this.cpu1StampAddr, 1);
                else if (only_28388D == 1)
                    ProgramCpu1(cpu1SectorIndex, cpu1SectorLength, cpu1WithCommEncrypted_28388, this.cpu1StampAddr, 1);
                else
                    ProgramCpu1(cpu1SectorIndex, cpu1SectorLength, cpu1WithCommEncrypted, this.cpu1StampAddr, 1);
            }
            catch
            {
                throw new DfuException("Please try to check with the instructions below, \n " +
                        "(1) Please check the Update Tool version. \n " +
                        "(2) Please check the firmware file version.\n " +
                        "(3) Please check the drive’s firmware version.\n " +
                        "(4) Please reboot the drive, and replug the communication cable as well. \n " +
                        "After that, please update the firmware again.");
            }

            // FPGA zones are programmed only when the image contained any, and before the caller's
            // step and CPU2.
            if (this.fpgaFromImgList.Count > 0)
                ProgramFpga(this.fpgaStampAddr);
            // The caller's step runs after FPGA and before the CPU2 loader, with the DfuInfo that
            // GetDfuInfo returned.
            actionBeforeProgramCpu2(devDfuInfo);
            ProgressItemName = "cpu2 loader";
            SendCpu2Loader();
            ProgramCpu2(this.cpu2StampAddr, 2);

            if (ertec200pFromImgList.Count > 0)
                ProgramERTEC200P();
            ++this.executionCounter;
            this.AppendLineToDetailText(String.Format(">> Exit {0}", this.executionCounter.ToString()));
            // Exit is sent without reading a reply, and the counter makes each Exit
            // distinguishable in the log.
            this.dfuComm.Send(BitConverter.GetBytes((int)DfuCmd.Exit));
        }

        /// <summary>
        /// Runs the upgrade as a sequence of states. It probes the drive, takes one step toward the
        /// stage that answers _2DFU_2, and calls itself again. When GetDriverState reports _2DFU_2,
        /// it runs ProgramAll instead.
        /// </summary>
        private void UpgradeAtOnline()
        {
            ProgressItemName = "identify state ...";
            // previousLineOffset points at the ">> identify state ..." text the setter just
            // appended, so this removes it and the probe output follows the earlier log directly.
            this.DetailText = this.DetailText.Remove(this.previousLineOffset);

            switch (this.GetDriverState())
            {
                case DriverState.Online:
                    // The station address is read from the drive before switching. Later frames,
                    // including WriteParaWithoutRead, use it.
                    dfuComm.Station = (byte)dfuComm.ReadPara(3, 0);
                    RequestSwitchToDfu2();
                    UpgradeAtOnline();
                    break;

                case DriverState._1DFU:
                case DriverState._2DFU_1:
                    // Either bootloader stage that is not yet ready for programming gets the CPU1
                    // loader, then a one-second pause and re-enumeration before the next probe.
                    ProgressItemName = "boot loader";
                    if (this.multiDSPType == 1)
                    {
                        if (this.driveDSPType == 1)
                        {
                            SendLargeDataWithoutAck(cpu1Loader_28388);
                        }
                        else
                        {
                            SendLargeDataWithoutAck(this.cpu1Loader);
                        }
                    }
                    else if(only_28388D == 1)
                        SendLargeDataWithoutAck(cpu1Loader_28388);
                    else
                        SendLargeDataWithoutAck(this.cpu1Loader);
                    Thread.Sleep(1000);
                    this.EnumrateAndOpenAsdaUsb();
                    this.UpgradeAtOnline();
                    break;

                case DriverState._2DFU_2:
                    // DFU1 is reprogrammed only when the drive's reported architecture differs
                    // from the image's, and NoDFU images never program it. For a 1DFU image, the
                    // choice between the plain and _28388 DFU1 arrays depends only on the two DSP
                    // flags.
                    ProgramAll(delegate(DfuInfo devDfuInfo)
                    {
                        switch (this.imgDfuArchitecture)
                        {
                            case DfuArchitecture._2DFU:
                                if (devDfuInfo.Architecture != DfuArchitecture._2DFU)
                                {
                                    ProgressItemName = "dfu1";
                                    if (this.multiDSPType == 1 && this.driveDSPType == 1)
                                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted_28388);
                                    else if (only_28388D == 1)
                                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted_28388);
                                    else
                                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted);
                                }
                                break;
                            case DfuArchitecture._1DFU:
                                if (devDfuInfo.Architecture != DfuArchitecture._1DFU)
                                {
                                    ProgressItemName = "dfu1";
                                    if (this.multiDSPType == 1 && this.driveDSPType == 1)
                                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted_28388);
                                    else
                                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted);
                                }
                                break;
                            case DfuArchitecture.NoDFU:
                                break;
                        }
                    });
                    break;
                case DriverState._HANG:
                    throw new DfuException("Please reboot the drive, and replug the communication cable as well. \n After that, please update the " +
                            "firmware again.");
                default:
                    throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
            }
        }

        /// <summary>
        /// Upgrade path that pushes the CPU1 loader at once, without a mode switch, then
        /// re-enumerates, probes the drive and runs ProgramAll. The probe's returned state is not
        /// used, but the call still updates driveDSPType and the log. Unlike the online path, DFU1
        /// is always reprogrammed when the image has a 1DFU or 2DFU layout.
        /// </summary>
        private void UpgradeAtShortPin()
        {
            ProgressItemName = "boot loader";

            // AGV2 28388 images force driveDSPType to 0 before the loader is chosen.
            // GetDriverState below can change driveDSPType again for the later payloads.
            XmlAttribute dspModelAttr = imgFile.FirstChild.Attributes["DfuModel_2838x"];
            if (dspModelAttr != null && (dspModelAttr.Value == "AGV2_E_28388D" ||
                dspModelAttr.Value == "AGV2_L_28388D")) this.driveDSPType = 0;

            if (this.multiDSPType == 1)
            {
                if (this.driveDSPType == 1)
                {
                    SendLargeDataWithoutAck(cpu1Loader_28388);
                }
                else
                {
                    SendLargeDataWithoutAck(this.cpu1Loader);
                }
            }
            else if (only_28388D == 1)
                SendLargeDataWithoutAck(cpu1Loader_28388);
            else
                SendLargeDataWithoutAck(this.cpu1Loader);

            ProgressItemName = "loading";
            this.ProgressValue = 77;

            this.EnumrateAndOpenAsdaUsb();
            GetDriverState();
            ProgramAll(delegate(DfuInfo devDfuInfo)
            {
                if (this.imgDfuArchitecture == DfuArchitecture._2DFU || this.imgDfuArchitecture == DfuArchitecture._1DFU)
                {
                    ProgressItemName = "dfu1";
                    if (this.multiDSPType == 1 && this.driveDSPType == 1)
                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted_28388);
                    else if (only_28388D == 1)
                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted_28388);
                    else
                        ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted);
                }
            });
        }

        /// <summary>
        /// Reads every FPGA zone back from the drive, ends the session with Exit, and compares each
        /// zone with the unmasked image zones; it returns true only when all zones match. It also
        /// writes hex dumps of both sides to two text files, whatever the result.
        /// </summary>
        protected bool CompareFpgaHex()
        {
            SetAction(DfuCmd.Fpga);
            List<byte[]> fpgaFromDevList = new List<byte[]>();
            for (int i = 0; i < fpgaWithCommEncryptedList.Count; i++)
            {
                ProgressItemName = String.Format("read fpga{0}", i);

                uint fpga_buffer_len = (uint)(fpgaWithCommEncryptedList[i].Length);
                // Zones are read from the offsets that ProgramFpga's non-Cyclone path writes, i
                // times fpgaZoneSize, so whatever zone size the field holds now applies.
                uint fpgaStart = (uint)(i * fpgaZoneSize);
                byte[] fpga_buffer = new byte[fpga_buffer_len];

                this.progressValue = 0;
                this.AppendLineToDetailText(" 0 %");

                byte[] tas_respond = SetAction(DfuCmd.Program_Read, (ushort)((fpgaStart >> 16) & 0xffff), (ushort)(fpgaStart & 0xffff),
                    (ushort)((fpga_buffer_len >> 16) & 0xffff), (ushort)(fpga_buffer_len & 0xffff));

                int buf_Index = 0;
                // The first byte of the first reply is skipped, and every later reply is copied
                // whole. A reply that overfills the buffer makes Array.Copy throw.
                Array.Copy(tas_respond, 1, fpga_buffer, buf_Index, tas_respond.Length - 1);
                buf_Index = tas_respond.Length - 1;

                int nothing_count = 0;
                int nothing_Max = 3;

                // Reading stops when the buffer is full or after three empty replies in a row. In
                // the second case the rest of the buffer stays zero.
                while ((uint)(buf_Index) < fpga_buffer_len && nothing_count < nothing_Max)
                {
                    tas_respond = ReceiveWithRetry(nothing_Max);

                    if (tas_respond.Length != 0)
                    {
                        Array.Copy(tas_respond, 0, fpga_buffer, buf_Index, tas_respond.Length);
                        buf_Index += tas_respond.Length;
                        // Example: 0x6000 of 0x18000 bytes gives 25 %.
                        this.progressValue = (buf_Index * 100) / (int)fpga_buffer_len;
                        this.ReplaceLastLineOfDetailText(String.Format(" {0} %", this.ProgressValue));
                        nothing_count = 0;
                    }
                    else
                    {
                        nothing_count++;
                    }
                }

                fpgaFromDevList.Add(fpga_buffer);
                this.AppendLineToDetailText("");
            }

            SetAction(DfuCmd.Program_Exit);

            ++this.executionCounter;
            this.AppendLineToDetailText(String.Format(">> Exit {0}", this.executionCounter.ToString()));
            this.dfuComm.Send(BitConverter.GetBytes((int)DfuCmd.Exit));

            this.AppendLineToDetailText("");

            this.AppendLineToDetailText(String.Format(">> compare fpga hex between img and dev"));
            bool result = true;
            for (int i = 0; i < fpgaFromDevList.Count; i++)
            {
                // Compares the read-back data with fpgaFromImgList, the bit-reversed but not
                // XOR-masked zones, and stops at the first mismatch.
                if (!fpgaFromDevList[i].SequenceEqual(fpgaFromImgList[i]))
                {
                    result = false;
                    this.AppendLineToDetailText(String.Format("<< fail"));
                    break;
                }
            }
            if (result == true) this.AppendLineToDetailText(String.Format("<< pass"));

            StringBuilder sb_Img = new StringBuilder();
            StringBuilder sb_Dev = new StringBuilder();

            int HexCount = 0;
            byte bit_swap = 0;

            for (int i = 0; i < fpgaFromImgList.Count; i++)
            {
                sb_Img.AppendLine(String.Format("{0}***** zone{1} *****", Environment.NewLine, i));
                bit_swap = 0;
                HexCount = 0;
                for (int j = 0; j < fpgaFromImgList[i].Length; j++)
                {
                    // The three swaps (nibbles, bit pairs, single bits) reverse the bit order of a
                    // byte, undoing the reversal LoadImgFile applied; for example, 0xC4 becomes
                    // 0x23.
                    bit_swap = (byte)(((fpgaFromImgList[i][j] >> 4) | ((fpgaFromImgList[i][j] & 0xf) << 4)) & 0xff);
                    bit_swap = (byte)((((bit_swap & 0xcc) >> 2) | ((bit_swap & 0x33) << 2)) & 0xff);
                    bit_swap = (byte)((((bit_swap & 0xaa) >> 1) | ((bit_swap & 0x55) << 1)) & 0xff);

                    sb_Img.Append(bit_swap.ToString("X2"));
                    // A newline follows every 64 bytes.
                    if (++HexCount >= MAX_TX_BYTE_SIZE)
                    {
                        sb_Img.Append(Environment.NewLine);
                        HexCount = 0;
                    }
                        
                }
                sb_Img.Append(Environment.NewLine);


                sb_Dev.AppendLine(String.Format("{0}***** zone{1} *****", Environment.NewLine, i));
                bit_swap = 0;
                HexCount = 0;
                for (int j = 0; j < fpgaFromDevList[i].Length; j++)
                {
                    bit_swap = (byte)(((fpgaFromDevList[i][j] >> 4) | ((fpgaFromDevList[i][j] & 0xf) << 4)) & 0xff);
                    bit_swap = (byte)((((bit_swap & 0xcc) >> 2) | ((bit_swap & 0x33) << 2)) & 0xff);
                    bit_swap = (byte)((((bit_swap & 0xaa) >> 1) | ((bit_swap & 0x55) << 1)) & 0xff); 

                    sb_Dev.Append(bit_swap.ToString("X2"));
                    if (++HexCount >= MAX_TX_BYTE_SIZE)
                    {
                        sb_Dev.Append(Environment.NewLine);
                        HexCount = 0;
                    }
                }
                sb_Dev.Append(Environment.NewLine);

            }

            // Relative paths put the files in the process's current directory, and
            // File.WriteAllText overwrites them on each call.
            File.WriteAllText(@"cpld_hex_from_img.txt", sb_Img.ToString());
            File.WriteAllText(@"cpld_hex_from_dev.txt", sb_Dev.ToString());
            return result;
        }
        #endregion

        #region Public Method
        public override bool IsImgModelMatch(string model)
        {
            return false;
        }
        /// <summary>
        /// Loads and decrypts the image, derives the layout and DSP flags from extension, version
        /// and model attributes, and converts each child of the root into payload arrays. It
        /// returns a 32-bit sum over the MD5 hash of the decrypted document. Unknown formats and
        /// missing device IDs throw DfuException; malformed XML or missing attributes surface as
        /// other exceptions.
        /// </summary>
        public override UInt32 LoadImgFile(string filePath)
        {
            imgFile = new XmlDocument();
            imgFile.Load(filePath);

            // DecryptDocument decrypts the encrypted elements whose key name is A3 with the
            // TripleDES key built from imgDecryptedKey, replacing them in place.
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            DES.Key = imgDecryptedKey;
            EncryptedXml decryptor = new EncryptedXml(imgFile);

            // Pair the alias "A3" with the object key. for older version img
            decryptor.AddKeyNameMapping("A3", DES);
            decryptor.DecryptDocument();

            // Format choice: .A33 version 1.1 is a 2DFU image without a series; .A33 or .A36
            // version 2.0 is the A3 series with DSP variants; .A3 of any version is 1DFU or NoDFU;
            // anything else is rejected.
            if (System.IO.Path.GetExtension(filePath).ToUpper() == ".A33" && imgFile.FirstChild.Attributes["Version"].Value == "1.1")
            {
                this.imgSeries = "NA";
                this.imgDfuArchitecture = DfuArchitecture._2DFU;
                // Attribute values start with a two-character prefix that Substring(2) drops
                // before the hex parse; for example, "0x20000" gives 0x20000.
                this.fpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);

                string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                // Reads the device ID from the eight hex digits that follow the fixed record
                // prefix in the regex look-behind. A missing match rejects the image.
                if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                    throw new DfuException(String.Format("Device Id in the img file does not exist."));
            }
            else if ((System.IO.Path.GetExtension(filePath).ToUpper() == ".A33" || System.IO.Path.GetExtension(filePath).ToUpper() == ".A36") && imgFile.FirstChild.Attributes["Version"].Value == "2.0")
            {
                // For v2.0 images, the DfuModel_2838x attribute sets multiDSPType, driveDSPType
                // and only_28388D, and chooses the node that holds the device ID.
                this.imgSeries = "A3";
                
                // a3 a3b for drive fw, xml node has attribute DfuModel_2838x to determine 28386 or 28388
                try
                {
                    // A missing DfuModel_2838x attribute makes .Value throw
                    // NullReferenceException, and the catch below turns that into the single-DSP
                    // default.
                    if (imgFile.FirstChild.Attributes["DfuModel_2838x"].Value == "A3_E_28388D")
                    {
                        multiDSPType = 1;
                        this.driveDSPType = 0;
                        only_28388D = 0;
                        string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                        if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                            throw new DfuException(String.Format("Device Id in the img file does not exist."));
                    }
                    else if (imgFile.FirstChild.Attributes["DfuModel_2838x"].Value == "AGV2_E_28388D" ||
                             imgFile.FirstChild.Attributes["DfuModel_2838x"].Value == "AGV2_L_28388D")
                    {
                        multiDSPType = 0;
                        this.driveDSPType = 0;
                        only_28388D = 0;
                        string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                        if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                            throw new DfuException(String.Format("Device Id in the img file does not exist."));
                    }
                    else if (imgFile.FirstChild.Attributes["DfuModel_2838x"].Value == "A3_ET_28388D")
                    {
                        // A3_ET images read the device ID from CPU1_28388. A CPU1 node beside it
                        // sets the flag that rejects the image after the zone sizes are parsed.
                        only_28388D = 1;
                        string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1_28388").InnerText);
                        if (imgFile.SelectSingleNode("ImgFile/CPU1") != null)
                        {
                            A3_ET_ImgFileCPU1_flag = 1;
                        }
                        if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                            throw new DfuException(String.Format("Device Id in the img file does not exist."));
                        
                    }
                    else
                    {
                        only_28388D = 0;
                        string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                        if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                            throw new DfuException(String.Format("Device Id in the img file does not exist."));

                    }
                }
                catch
                {
                    // Fallback for any exception above, including a DfuException from the
                    // branches. It treats the image as single-DSP and reads the ID from CPU1
                    // again, so only a failure here reaches the caller.
                    multiDSPType = 0;
                    this.driveDSPType = 0;
                    string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                    if (!IntelHexHelper.GetInt16FromTiBootText(strTxtCPU1, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId))
                        throw new DfuException(String.Format("Device Id in the img file does not exist."));
                }

                this.imgDfuArchitecture = DfuArchitecture._2DFU;
                // A3_M_L_F images give old and new zone sizes for ProgramFpga to choose from;
                // other models give a single size.
                if (imgFile.FirstChild.Attributes["DfuModel"].Value == "A3_M_L_F")
                {
                    OldfpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["OldFpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                    NewfpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["NewFpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    fpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                }

                if (A3_ET_ImgFileCPU1_flag == 1)
                {
                    A3_ET_ImgFileCPU1_flag = 0;
                    throw new DfuException("Please try to check with the instructions below, \n " +
                        "(1) Please check the Update Tool version. \n " +
                        "(2) Please check the firmware file version.\n " +
                        "(3) Please check the drive’s firmware version.\n " +
                        "(4) Please reboot the drive, and replug the communication cable as well. \n " +
                        "After that, please update the firmware again.");
                }
            }
            else if(System.IO.Path.GetExtension(filePath).ToUpper() == ".A3" )
            {
                // A LOADER node marks a 1DFU image, whose firmware and loader must carry the same
                // 32-bit device ID. Without it the image is NoDFU.
                if (imgFile.SelectSingleNode("FILE/LOADER") != null)
                {
                    imgDfuArchitecture = DfuArchitecture._1DFU;

                    int imgDeviceId_fw = 0;
                    if (!IntelHexHelper.GetInt32FromTiBootText(IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("FILE/CPU1").InnerText), "(?<=02000B00FCE9)\\w{8}", ref imgDeviceId_fw))
                        throw new DfuException(String.Format("Device Id in the img file does not exist."));

                    int imgDeviceId_daLoader = 0;
                    if (!IntelHexHelper.GetInt32FromTiBootText(IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("FILE/LOADER").InnerText), "(?<=02000800FC1F)\\w{8}", ref imgDeviceId_daLoader))
                        throw new DfuException(String.Format("Device Id in the img file does not exist."));

                    if (imgDeviceId_daLoader != imgDeviceId_fw)
                        throw new DfuException(String.Format("Device Id in the img file does not match between DFU({0}) & FW({1} sector.)", imgDeviceId_daLoader, imgDeviceId_fw));

                    this.imgDeviceId = imgDeviceId_fw;
                }
                else
                {
                    imgDfuArchitecture = DfuArchitecture.NoDFU;

                    string strTxtCPU1 = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("FILE/CPU1").InnerText);
                    this.imgDeviceId = 0;
                    if (!IntelHexHelper.GetInt32FromTiBootText(strTxtCPU1, "(?<=02000800FC1F)\\w{8}", ref imgDeviceId))
                        throw new DfuException(String.Format("Device Id in the img file does not exist."));
                }

                // .A3 images use fixed 0x20000-byte FPGA zones and take both loaders from embedded
                // resources; the CPU2 loader is masked and the CPU1 loader is not. Loader nodes in
                // the image, parsed in the loop below, replace these.
                this.fpgaZoneSize = 0x00020000;

                //for CMP file
                cpu1Loader = bootLoader_A3_M_L_F;

                Assembly assembly = Assembly.GetExecutingAssembly();
                string strCpu2Loader = "RalleTix.DFU.cpu2_loader.hex";

                string strTxtBootLoader = "";
                using (Stream stream = assembly.GetManifestResourceStream(strCpu2Loader))
                using (StreamReader reader = new StreamReader(stream))
                {
                    strTxtBootLoader = reader.ReadToEnd();
                }

                TiBootText tmpBootLoader = new TiBootText();
                tmpBootLoader.Parse(strTxtBootLoader, false);

                this.cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(tmpBootLoader, null);
                EncryptDataArray(ref this.cpu2LoaderWithCommEncrypted);
            }
            else
            {
                throw new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool.");
            }

            // The zone lists and the Cyclone flag are reset so that a second load does not mix
            // zones. The other payload arrays are overwritten only when the new image has the
            // matching node.
            fpgaFromImgList.Clear();
            fpgaWithCommEncryptedList.Clear();
            isCyclonecontains = false;

            TiBootText tibootText = new TiBootText();
            List<StartEndSector> conditionSectorList;
            // Each child of the root is handled by element name. FPGA zones are appended in
            // document order, so their indexes follow the file, and ProgramFpga's eight-zone
            // groups depend on that order.
            foreach (XmlNode childNode in imgFile.FirstChild.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "LOADER":
                        this.dfu1SectorIndex = 0;
                        this.dfu1SectorLength = 1;

                        tibootText.Parse(childNode.InnerText, true);
                        // LOADER is the DFU1 image of a 1DFU file: sector 0, one sector long, with
                        // sections starting in 0x80000-0x81FFF.
                        SectorParser.Parse("0x80000-0x81FFF", out conditionSectorList);
                        this.dfu1WithCommEncrypted = CreateTiBootDataArray(tibootText, conditionSectorList);
                        EncryptDataArray(ref this.dfu1WithCommEncrypted);
                        break;

                    // CPU1 loaders stay unmasked; CPU2 loaders are masked like the other payloads.
                    case "CPU1_LOADER":
                        tibootText.Parse(childNode.InnerText, false);
                        cpu1Loader = CreateTiBootDataArray(tibootText, null);
                        break;

                    case "CPU2_LOADER":
                        tibootText.Parse(childNode.InnerText, false);
                        this.cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(tibootText, null);
                        EncryptDataArray(ref this.cpu2LoaderWithCommEncrypted);
                        break;

                    case "CPU1":
                        switch (imgDfuArchitecture)
                        {
                            case DfuArchitecture._2DFU:
                                tibootText.Parse(childNode.InnerText, true);

                                // 2DFU images describe the split in attributes. DFU1 and FW give
                                // the section ranges, plus the sector index and length that
                                // SectorParser exposes after each parse. The three *_STAMP
                                // attributes give stamp addresses as the start of their first
                                // range.
                                SectorParser.Parse(childNode.Attributes["DFU1"].Value, out conditionSectorList);
                                this.dfu1SectorIndex = SectorParser.Index;
                                this.dfu1SectorLength = SectorParser.Length;
                                this.dfu1WithCommEncrypted = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.dfu1WithCommEncrypted);

                                SectorParser.Parse(childNode.Attributes["FW"].Value, out conditionSectorList);
                                this.cpu1SectorIndex = SectorParser.Index;
                                this.cpu1SectorLength = SectorParser.Length;
                                this.cpu1WithCommEncrypted = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted);

                                SectorParser.Parse(childNode.Attributes["FW_STAMP"].Value, out conditionSectorList);
                                this.cpu1StampAddr = conditionSectorList[0].StartAddress;
                                SectorParser.Parse(childNode.Attributes["CPU2_STAMP"].Value, out conditionSectorList);
                                this.cpu2StampAddr = conditionSectorList[0].StartAddress;
                                SectorParser.Parse(childNode.Attributes["FPGA_STAMP"].Value, out conditionSectorList);
                                this.fpgaStampAddr = conditionSectorList[0].StartAddress;
                                break;

                            case DfuArchitecture._1DFU:
                                // 1DFU firmware starts right after the loader region and covers
                                // sectors 1 to 13. NoDFU firmware also covers the loader region
                                // from 0x80000, sectors 0 to 13.
                                this.cpu1SectorIndex = 1;
                                this.cpu1SectorLength = 13;

                                tibootText.Parse(childNode.InnerText, true);
                                SectorParser.Parse("0x82000-0xBFFFB", out conditionSectorList);
                                this.cpu1WithCommEncrypted = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted);

                                this.cpu1StampAddr = 0xBFFFC;
                                this.cpu2StampAddr = 0xBFFF8;
                                this.fpgaStampAddr = 0xBFFF4;
                                break;

                            case DfuArchitecture.NoDFU:
                            default:
                                this.cpu1SectorIndex = 0;
                                this.cpu1SectorLength = 14;

                                tibootText.Parse(childNode.InnerText, true);
                                SectorParser.Parse("0x80000-0xBFFFB", out conditionSectorList);
                                this.cpu1WithCommEncrypted = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted);

                                this.cpu1StampAddr = 0xBFFFC;
                                this.cpu2StampAddr = 0xBFFF8;
                                this.fpgaStampAddr = 0xBFFF4;
                                break;
                        }
                        break;

                    case "CPU2":
                        tibootText.Parse(childNode.InnerText, true);
                        this.cpu2WithCommEncrypted = CreateTiBootDataArray(tibootText, null);
                        EncryptDataArray(ref this.cpu2WithCommEncrypted);
                        break;

                    //28388
                    case "CPU1_LOADER_28388":
                        tibootText.Parse(childNode.InnerText, false);
                        cpu1Loader_28388 = CreateTiBootDataArray(tibootText, null);
                        break;

                    case "CPU2_LOADER_28388":
                        tibootText.Parse(childNode.InnerText, false);
                        this.cpu2LoaderWithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, null);
                        EncryptDataArray(ref this.cpu2LoaderWithCommEncrypted_28388);
                        break;

                    case "CPU1_28388":
                        switch (imgDfuArchitecture)
                        {
                            case DfuArchitecture._2DFU:
                                tibootText.Parse(childNode.InnerText, true);

                                SectorParser.Parse(childNode.Attributes["DFU1"].Value, out conditionSectorList);
                                this.dfu1SectorIndex = SectorParser.Index;
                                this.dfu1SectorLength = SectorParser.Length;
                                this.dfu1WithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.dfu1WithCommEncrypted_28388);

                                SectorParser.Parse(childNode.Attributes["FW"].Value, out conditionSectorList);
                                this.cpu1SectorIndex = SectorParser.Index;
                                this.cpu1SectorLength = SectorParser.Length;
                                this.cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted_28388);

                                SectorParser.Parse(childNode.Attributes["FW_STAMP"].Value, out conditionSectorList);
                                this.cpu1StampAddr = conditionSectorList[0].StartAddress;
                                SectorParser.Parse(childNode.Attributes["CPU2_STAMP"].Value, out conditionSectorList);
                                this.cpu2StampAddr = conditionSectorList[0].StartAddress;
                                SectorParser.Parse(childNode.Attributes["FPGA_STAMP"].Value, out conditionSectorList);
                                this.fpgaStampAddr = conditionSectorList[0].StartAddress;
                                break;

                            case DfuArchitecture._1DFU:
                                this.cpu1SectorIndex = 1;
                                this.cpu1SectorLength = 13;

                                tibootText.Parse(childNode.InnerText, true);
                                SectorParser.Parse("0x82000-0xBFFFB", out conditionSectorList);
                                this.cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted_28388);

                                this.cpu1StampAddr = 0xBFFFC;
                                this.cpu2StampAddr = 0xBFFF8;
                                this.fpgaStampAddr = 0xBFFF4;
                                break;

                            case DfuArchitecture.NoDFU:
                            default:
                                this.cpu1SectorIndex = 0;
                                this.cpu1SectorLength = 14;

                                tibootText.Parse(childNode.InnerText, true);
                                SectorParser.Parse("0x80000-0xBFFFB", out conditionSectorList);
                                this.cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, conditionSectorList);
                                EncryptDataArray(ref this.cpu1WithCommEncrypted_28388);

                                this.cpu1StampAddr = 0xBFFFC;
                                this.cpu2StampAddr = 0xBFFF8;
                                this.fpgaStampAddr = 0xBFFF4;
                                break;
                        }
                        break;

                    case "CPU2_28388":
                        tibootText.Parse(childNode.InnerText, true);
                        this.cpu2WithCommEncrypted_28388 = CreateTiBootDataArray(tibootText, null);
                        EncryptDataArray(ref this.cpu2WithCommEncrypted_28388);
                        break;

                    default:
                        // In v2.0 2DFU images, each FPGA node holds one zone per child element;
                        // other images have one zone per FPGA node. Nodes whose names match no
                        // case above and do not contain FPGA are ignored.
                        if (imgDfuArchitecture == DfuArchitecture._2DFU && imgFile.FirstChild.Attributes["Version"].Value == "2.0")//a3_a3b
                        {
                            if (childNode.Name.Contains("FPGA"))
                            {
                                if (childNode.Name.Contains("FPGA_CYCLONE"))
                                    this.isCyclonecontains = true;

                                foreach (XmlNode iChildNode in childNode.ChildNodes)
                                {
                                    byte[] buffer = IntelHexHelper.ConvertDataZoneToByteArray(iChildNode.InnerText);
                                    byte bit_swap = 0;
                                    // Reverses the bit order of each byte in place, so 0x01
                                    // becomes 0x80. The result and a masked clone are then stored
                                    // at the same index.
                                    for (int i = 0; i < buffer.Length; i++)
                                    {
                                        bit_swap = (byte)(((buffer[i] >> 4) | ((buffer[i] & 0xf) << 4)) & 0xff);
                                        bit_swap = (byte)((((bit_swap & 0xcc) >> 2) | ((bit_swap & 0x33) << 2)) & 0xff);
                                        bit_swap = (byte)((((bit_swap & 0xaa) >> 1) | ((bit_swap & 0x55) << 1)) & 0xff);

                                        buffer[i] = bit_swap;
                                    }

                                    fpgaFromImgList.Add(buffer);

                                    // Cloned because EncryptDataArray masks in place, and
                                    // fpgaFromImgList must keep the unmasked bytes for
                                    // CompareFpgaHex.
                                    byte[] commEncryptedBuffer = (byte[])buffer.Clone();
                                    EncryptDataArray(ref commEncryptedBuffer);
                                    fpgaWithCommEncryptedList.Add(commEncryptedBuffer);
                                }
                            }
                        }
                        else
                        {
                            if (childNode.Name.Contains("FPGA"))
                            {
                                byte[] buffer = IntelHexHelper.ConvertDataZoneToByteArray(childNode.InnerText);
                                byte bit_swap = 0;
                                for (int i = 0; i < buffer.Length; i++)
                                {
                                    bit_swap = (byte)(((buffer[i] >> 4) | ((buffer[i] & 0xf) << 4)) & 0xff);
                                    bit_swap = (byte)((((bit_swap & 0xcc) >> 2) | ((bit_swap & 0x33) << 2)) & 0xff);
                                    bit_swap = (byte)((((bit_swap & 0xaa) >> 1) | ((bit_swap & 0x55) << 1)) & 0xff);

                                    buffer[i] = bit_swap;
                                }

                                fpgaFromImgList.Add(buffer);

                                byte[] commEncryptedBuffer = (byte[])buffer.Clone();
                                EncryptDataArray(ref commEncryptedBuffer);
                                fpgaWithCommEncryptedList.Add(commEncryptedBuffer);
                            }
                        }
                        break;
                }
            }

            // Hashes the decrypted document as XmlDocument saves it, so the value reflects the
            // decrypted content and its formatting rather than the file's bytes.
            MemoryStream ms = new MemoryStream();
            imgFile.Save(ms);
            ms.Position = 0;
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(ms);

            UInt32 crc = 0;
            // Adds the four little-endian 32-bit words of the 16-byte hash and keeps the low 32
            // bits. Example: words 0xFFFFFFFF and 0x00000002 with two zero words give 0x00000001.
            for (int i = 0; i < 16; i += 4)
            {
                crc = (UInt32)(crc + hash[i + 0] + (hash[i + 1] << 8) + (hash[i + 2] << 16) + (hash[i + 3] << 24));
            }

            return crc;
        }
        /// <summary>
        /// Resets the log and the station address, then starts the chosen upgrade path. o must be a
        /// boxed bool: true selects UpgradeAtShortPin and false selects UpgradeAtOnline. The
        /// default null makes the unboxing throw NullReferenceException.
        /// </summary>
        public override void StartUpgrade(object o = null)
        {
            //for textBox_DetailText
            this.DetailText = "";
            this.previousLineOffset = 0;
            bool isAtLowPinMode = (bool)o;
            Comm.Station = 255;

            if (isAtLowPinMode)
                UpgradeAtShortPin();
            else
                UpgradeAtOnline();
        }

        /// <summary>
        /// Pushes the CPU1 loader, re-enumerates, probes the drive (which can update driveDSPType),
        /// and compares the FPGA zones read back with the loaded image. It needs a prior
        /// LoadImgFile for the loaders and zone lists.
        /// </summary>
        public override bool StartVerify()
        {
            //for textBox_DetailText
            this.DetailText = "";
            this.previousLineOffset = 0;

            Comm.Station = 255;
            ProgressItemName = "boot loader";
            if (this.multiDSPType == 1)
            {
                if (this.driveDSPType == 1)
                {
                    SendLargeDataWithoutAck(cpu1Loader_28388);
                }
                else
                {
                    SendLargeDataWithoutAck(this.cpu1Loader);
                }
            }
            else if (only_28388D == 1)
                SendLargeDataWithoutAck(cpu1Loader_28388);
            else
                SendLargeDataWithoutAck(this.cpu1Loader);
            ProgressItemName = "loading";

            this.EnumrateAndOpenAsdaUsb();
            GetDriverState();

            return CompareFpgaHex();
        }
        #endregion

        /// <summary>
        /// GetEnumDescription prints these Description texts in the log. Member names start with an
        /// underscore because C# identifiers cannot start with a digit.
        /// </summary>
        public enum DfuArchitecture
        {
            [Description("NoDFU")]
            NoDFU,
            [Description("1DFU")]
            _1DFU,
            [Description("2DFU")]
            _2DFU
        }

        // Placeholder; supply the real image decryption key.
        protected static readonly byte[] imgDecryptedKey = 
        {
            0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
            0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f
        };

        /// <summary>
        /// Command codes, sent as four-byte integers. The Program_* codes share the low 16 bits
        /// 0x5139 and differ in bits 16 to 23. The codes from GetDfuInfo to Exit share 0x4341 in
        /// the same way.
        /// </summary>
        public enum DfuCmd : int
        {
            OnlineDsp = 0x0001,
            OnlineFpga = 0x0002,
            OnlineJmpToDfu = 0x0003,

            Program_Stamp = 0x00035139,
            Program_Write = 0x00045139,
            Program_Erase = 0x00055139,
            Program_Read = 0x00065139,
            Program_Exit = 0x00085139,

            WhoAreYou = 0x00007370, // 'sp', SP, 29552
            DSP_type = 0x00007517,
            ChkCrc = 0x00007619,

            GetDfuInfo = 0x00014341,
            SetCommPsw = 0x00024341,

            Cpu1 = 0x00034341,
            EnablePanel = 0x00044341,
            GetCpu2Health = 0x00054341,
            Cpu2 = 0x00064341,
            Fpga = 0x00074341,
            GetDfu2Version = 0x00084341,
            SendCpu2Loader = 0x00094341,
            GetFPGAType = 0x000A4341,
            GetSeriesInfo = 0x000B4341,
            GetB3FPGAType = 0x000C4341,
            ERTEC200P = 0x000D4341,
            Exit = 0x00FF4341
        }

        /// <summary>
        /// Filled by GetDfuInfo; DeviceId holds the 16-bit ID widened to uint.
        /// </summary>
        public struct DfuInfo
        {
            public DfuArchitecture Architecture;
            public uint DeviceId;
            
        }

        /// <summary>
        /// Filled by GetSeriesInfo with a series name or "NA".
        /// </summary>
        public struct DfuSeriesInfo
        {
            public string DfuSeries;
            public uint DeviceId;
        }
    }
}
