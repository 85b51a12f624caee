/*
 * Converts between numeric PLC addresses and device names such as D100, X2.3 or SM5, in both
 * directions. Each direction works from a table of start addresses. AddressToBitDevice and
 * AddressToWordDevice hand their table to FindDeviceName, which picks the nearest start at or
 * below the address and writes the offset into the name. DeviceToAddress matches the name's prefix
 * and adds its number to that prefix's start. IsLegalDeviceName reuses DeviceToAddress and turns
 * any exception into false.
 */
using System;
using System.Text.RegularExpressions;

namespace OscilloscopeBase.Utilities
{
    public class DeviceAddressConverter
    {
        /// <summary>
        /// In the address-to-name tables DevName is a template with x and y placeholders; in the
        /// name-to-address tables it is a bare prefix.
        /// </summary>
        class AddrDevPair
        {
            public uint Addr { get; set; }

            public string DevName { get; set; }

            public AddrDevPair(uint addr, string devName)
            {
                this.Addr = addr;
                this.DevName = devName;
            }
        }

        /// <summary>
        /// Some areas share a start, Y with dotted Y at 0xA000 and D with M at 0, so one address
        /// can carry several names; the bit or word table decides which comes back.
        /// </summary>
        private const uint X_START     = 0x8000;
        private const uint DotX_START  = 0x6000;
        private const uint Y_START     = 0xA000;
        private const uint DotY_START  = 0xA000;
        private const uint D_START     = 0x0;
        private const uint DotD_START  = 0x10000000;
        private const uint W_START     = 0x60000000;
        private const uint DotW_START  = 0x50000000;
        private const uint U_START     = 0x80000000;
        private const uint DotU_START  = 0x70000000;
        private const uint M_START     = 0x0;
        private const uint SM_START    = 0x4000;
        private const uint SR_START    = 0xC000;
        private const uint T_START     = 0xE000;
        private const uint C_START     = 0xF000;
        private const uint HC_START    = 0xFC00;

        /// <summary>
        /// Dotted templates split the offset into a word number and a bit from 0 to 15, while T, C,
        /// HC, M and SM give plain numbers. Plain X, Y, D, W, U and SR are absent here.
        /// </summary>
        public string AddressToBitDevice(uint addr)
        {
            AddrDevPair[] startPos = new AddrDevPair[] 
                    {
                        //Word-D          
                        new AddrDevPair(DotX_START , "Xx.y")    ,
                        new AddrDevPair(DotY_START , "Yx.y")    ,
                        new AddrDevPair(DotD_START , "Dx.y")    ,
                        new AddrDevPair(DotW_START , "Wx.y")    ,
                        new AddrDevPair(DotU_START , "Ux.y")    ,
                        new AddrDevPair(T_START    , "Tx")      ,
                        new AddrDevPair(C_START    , "Cx")      ,
                        new AddrDevPair(HC_START   , "HCx")     ,
                        new AddrDevPair(M_START    , "Mx")      ,
                        new AddrDevPair(SM_START   , "SMx")     ,       
                    };

            return FindDeviceName(startPos, addr);
        }


        /// <summary>
        /// Holds word names only, without M, SM or dotted forms, so 0x1234 comes back as D4660
        /// because D at 0 is the only start at or below it.
        /// </summary>
        public string AddressToWordDevice(uint addr)
        {
            AddrDevPair[] startPos = new AddrDevPair[] 
                    {
                        //Word-D          
                        new AddrDevPair(X_START    , "Xx")    ,
                        new AddrDevPair(Y_START    , "Yx")    ,
                        new AddrDevPair(D_START    , "Dx")    ,
                        new AddrDevPair(W_START    , "Wx")    ,
                        new AddrDevPair(U_START    , "Ux")    ,
                        new AddrDevPair(SR_START   , "SRx")   ,
                        new AddrDevPair(T_START    , "Tx")    ,
                        new AddrDevPair(C_START    , "Cx")    ,
                        new AddrDevPair(HC_START   , "HCx")   ,                        
                    };

            return FindDeviceName(startPos, addr);
        }

        private string FindDeviceName(AddrDevPair[] startPos, uint addr)
	    {
            #region iteration
            //xy : offset
            //start + offset = addr,may be add 10^x , offset need min
            //minOffset is min,imply theres a device at address.
            int minOffset = int.MaxValue;
            string devName = null;
            if (startPos != null)
            {
                foreach (AddrDevPair pair in startPos)
                {
                    // A start above addr makes the uint difference wrap to a negative int, so that
                    // start is skipped. The strict < keeps the first of equal starts in table
                    // order. If no start qualifies, devName stays null and null is returned.
                    int offset = (int)(addr - pair.Addr);
                    if (offset >= 0 && offset < minOffset)
                    {
                        minOffset = offset;
                        devName = pair.DevName;
                    }
                }
            }            
            #endregion

            #region complete
            if (devName != null)
            {
                // For example, AddressToBitDevice(0x6023) picks Xx.y at 0x6000 with offset 0x23 =
                // 35, giving x = 35 >> 4 = 2 and y = 35 & 0xF = 3, hence X2.3.
                uint x = (uint)minOffset;

                if (devName.IndexOf(".y") >= 0)//bit-len devices
                {
                    x = (uint)(minOffset >> 4);
                    uint y = (uint)(minOffset & 0xf);
                    devName = devName.Replace("y", y.ToString());                    
                }
                // Replace is case-sensitive, so only the lowercase placeholders change and device
                // letters such as X, SM or HC stay.
                devName = devName.Replace("x", x.ToString());
            }
            #endregion

            return devName;
	    }

        public uint DeviceToAddress(string device)
        {
            if(device == null)
                throw new Exception("device is null");

            // Upper-casing lets the uppercase prefixes in the tables below match input such as
            // "d100".
            device = device.Clone().ToString().ToUpper().Trim();

            // re1 takes word.bit forms of X, Y, D, W and U, and re2 takes plain names. Anything
            // else, such as a missing number or inner spaces, reaches the throw at the end.
            Regex re1 = new Regex(@"^(X|Y|D|W|U)[\d]+\.[\d]+$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

            Regex re2 = new Regex(@"^(X|Y|D|W|U|M|SM|SR|T|C|HC)[\d]+$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

            uint addr = 0;

            #region parse to addr
            if (re1.IsMatch(device))//Wx.yy,Dx.yy,Xx.yy,Yx.yy,Ux.yy
            {
                AddrDevPair[] startPos = new AddrDevPair[]
                    {
                        //Word-dot.x+.y          
                        new AddrDevPair(DotX_START , "X"),
                        new AddrDevPair(DotY_START , "Y"),
                        new AddrDevPair(DotD_START , "D"),
                        new AddrDevPair(DotW_START , "W"),
                        new AddrDevPair(DotU_START , "U"), 
                    };

                //Wx.yy
                foreach (AddrDevPair pair in startPos)
                {
                    if (device.StartsWith(pair.DevName))
                    {
                        // uint.Parse throws when the number is too large for uint, which
                        // IsLegalDeviceName also reports as false.
                        int pointPos = device.IndexOf(".");
                        int offset = pair.DevName.Trim().Length;
                        //x   yy
                        uint x = uint.Parse(device.Substring(pair.DevName.Trim().Length, pointPos - offset));
                        //xx  y
                        uint y = uint.Parse(device.Substring(pointPos + 1));
                        // The bit part must fit in 4 bits. For example, D2.3 gives 0x10000000 +
                        // 0x10 * 2 + 3 = 0x10000023, the reverse of the split in FindDeviceName.
                        if (y > 15) throw new Exception("cannot recognize device (" + device + ")");
                        addr = pair.Addr + 0x10 * x + y;
                        break;
                    }
                }
            }
            else if (re2.IsMatch(device))
            {
                AddrDevPair[] startPos = new AddrDevPair[]
                    {
                        //Word-D          
                        new AddrDevPair(X_START    , "X"),
                        new AddrDevPair(Y_START    , "Y"),
                        new AddrDevPair(D_START    , "D"),
                        new AddrDevPair(W_START    , "W"),
                        new AddrDevPair(U_START    , "U"), 
                        new AddrDevPair(M_START    , "M"),
                        new AddrDevPair(SM_START   , "SM"),
                        new AddrDevPair(SR_START   , "SR"),
                        new AddrDevPair(T_START    , "T"),
                        new AddrDevPair(C_START    , "C"),
                        new AddrDevPair(HC_START   , "HC")
                    };
                foreach (AddrDevPair pair in startPos)
                {
                    // Only SM and SR share a first letter, and their second letters differ, so
                    // list order never picks the wrong prefix; for example, "SM5" gives 0x4000 + 5
                    // = 0x4005.
                    if (device.StartsWith(pair.DevName))
                    {
                        addr = pair.Addr + uint.Parse(device.Substring(pair.DevName.Trim().Length));
                        break;
                    }                    
                }  
            }
            else
            {
                throw new Exception("cannot recognize device (" + device + ")");
            }
            #endregion

            return addr;
        }

        /// <summary>
        /// Returns false for null, unmatched text, a bit number above 15 or a number too large to
        /// parse, since each of these throws in DeviceToAddress.
        /// </summary>
        public bool IsLegalDeviceName(string deviceName)
        {
            try
            {
                DeviceToAddress(deviceName);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
