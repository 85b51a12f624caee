/*
 * Command-line entry point that chooses an action from the third argument and calls a native
 * unzipping library, passing the first two arguments as input and output paths and returning the
 * outcome as the process exit code. For POU imports it first asks the library for the archive's
 * machine type. When a fourth argument is given, it checks that argument against a local series
 * table before extracting, optionally with a password from the fifth argument. Any exception,
 * including one from a missing argument, is shown in a message box and becomes exit code -1.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;

namespace UnZip {
    public class Program {
        public const int DELTA = 0;
        public const int ENGINEER_DEBUG_MODE = 1;
        public const int GARRARA = 0;
        public const int RALNENIX = 0;
        public const int TALNELIO = 0;

        /// <summary>
        /// Exit codes are 1 after the void extractions, the library's own result for POU extraction
        /// and machine-type queries, and -1 for an unknown command or an exception. An out-of-range
        /// archive type gives 2, a non-integer fourth argument gives 0, and a failed compatibility
        /// check gives minus the archive type.
        /// </summary>
        private static int Main(string[] args) {
            try {
                // With fewer than three arguments this indexing throws, and the catch block
                // reports only the exception text.
                if (args[2] == "PositioningPlanTable") {
                    NativeMethods.UnZip(args[0], args[1]);
                    return 1;
                } else if (args[2] == "ImportPOU") {
                    // Without a fourth argument the type and compatibility checks are skipped and
                    // extraction goes straight ahead.
                    if (args.Length > 3) {
                        int iMachineType = NativeMethods.GetMachineType(args[0]);
                        if (iMachineType == 2) {
                            const int CH_ENGINEER = 0;
                            const int F18_ENGINEER = 0;
                            const int EB_ENGINEER = 0;
                            if (CH_ENGINEER != 0) {
                                iMachineType = 25;
                            } else if (F18_ENGINEER != 0) {
                                iMachineType = 19;
                            } else if (EB_ENGINEER != 0) {
                                iMachineType = 8;
                            }
                        }

                        // Rejects anything outside 3..5000, including any negative value the
                        // library reports, so the negative exit code built below stays in a known
                        // range.
                        if (iMachineType < 3 || iMachineType > 5000) {
                            return 2;
                        }

                        int iMachineIndex = -1;
                        // A fourth argument such as "abc" fails to parse and returns 0.
                        if (int.TryParse(args[3], out iMachineIndex)) {
                            // The parsed fourth argument goes in as the first parameter and the
                            // archive's type as the second, which the helper maps through
                            // GetMachineType.
                            if (isVaildImportIspPou(iMachineIndex, iMachineType) == false) {
                                // Here the type is within 3..5000, so the result is -3..-5000 and
                                // cannot collide with the -1, 0, 1 or 2 codes.
                                return (0 - iMachineType);
                            }
                        } else {//項目是舊的.ws
                            return 0;
                        }
                    }

                    int iRet = -1;
                    // A fifth argument is passed to the library as the archive password.
                    if (args.Length > 4) {
                        iRet = NativeMethods.UnZipPouwithPassWord(args[0], args[1], args[4]);
                    } else {
                        iRet = NativeMethods.UnZipPou(args[0], args[1]);
                    }
                    return iRet;
                } else if (args[2] == "UnZipISPProject") {
                    NativeMethods.UnZipISPProject(args[0], args[1]);
                    return 1;
                } else if (args[2] == "MachineType") {
                    return NativeMethods.GetMachineType(args[0]);
                } else {
                    return -1;
                }
            } catch (Exception ex) {
                string sType = string.Empty;
                string sFilePath = string.Empty;

                // The type and path are added to the message only when at least three arguments
                // exist.
                if (args != null && args.Length > 2) {
                    sFilePath = args[0];
                    sType = args[2];

                    MessageBox.Show("ISPProjectUnZipper Error : " + ex.Message + Environment.NewLine +
                        "Type : " + sType + Environment.NewLine +
                        "FilePath : " + sFilePath);
                } else {
                    MessageBox.Show("ISPProjectUnZipper Error : " + ex.Message);
                }

                return -1;
            }
        }

        internal static class NativeMethods {
            /// <summary>
            /// UnZip marshals strings as ANSI with ThrowOnUnmappableChar and no best-fit mapping,
            /// so a path the system code page cannot represent throws instead of being silently
            /// altered. The other string entry points pass UTF-16.
            /// </summary>
            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "UnZip", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true, BestFitMapping = false)]
            public static extern void UnZip(string inputFileName, string outputFileName);

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "UnZipISPProject", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true, BestFitMapping = false)]
            public static extern void UnZipISPProject(string inputFileName, string outputFileName);

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "UnZipPou", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true, BestFitMapping = false)]
            public static extern int UnZipPou(string inputFileName, string outputFileName);

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "UnZipPouwithPassWord", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true, BestFitMapping = false)]
            public static extern int UnZipPouwithPassWord(string inputFileName, string outputFileName, string password);

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "GetMachineType", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = true, BestFitMapping = false)]
            public static extern int GetMachineType(string inputFileName);

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "GetData", CallingConvention = CallingConvention.StdCall)]
            public static extern void GetData();

            [DllImport("ISPProjectUnZipper.dll", EntryPoint = "SetCallback", CallingConvention = CallingConvention.StdCall)]
            public static extern void SetCallback(IntPtr aCallback); 
        }

        public delegate void TomDelegate(int a, int b);

        /// <summary>
        /// Prints both values. The thread id it reads is not used further.
        /// </summary>
        public static void TomCallback(int a, int b) {
            System.Console.WriteLine("A: {0} B: {1}", a, b);
            int iCurrentThread = Thread.CurrentThread.ManagedThreadId;

        }

        /// <summary>
        /// Returns true when the mapped series falls in the same group as the project value. That
        /// means both are 100 or above, both are in the VFD set, or the project is a non-VFD value
        /// below 100 and the series maps to 0..99. Example: project 6 with series 32 maps to 8,
        /// both VFD, so true. Project 50 with series 1000 maps to 100, so false. An unknown series
        /// maps to -1, which fails every branch.
        /// </summary>
        private static bool isVaildImportIspPou(int Prj_MachineType, int MachineSeriesIndex) {
            int Local_MachineType = GetMachineType(MachineSeriesIndex);

            if (Prj_MachineType >= 100) {
                if (Local_MachineType < 100) {
                    return false;
                }
            } else {
                if (IsVFDMachineSeries(Prj_MachineType)) {
                    if (IsVFDMachineSeries(Local_MachineType) == false) {
                        return false;
                    }
                } else {
                    if (Local_MachineType >= 0 && Local_MachineType < 100) {
                    } else {
                        return false;
                    }
                }
            }
            return true;


        }

        /// <summary>
        /// Membership test against seven fixed codes. Any value not listed, including a negative
        /// one, returns false.
        /// </summary>
        private static bool IsVFDMachineSeries(int prj_MachineType) {
            return (prj_MachineType == 6
        || prj_MachineType == 8
        || prj_MachineType == 9
        || prj_MachineType == 3
        || prj_MachineType == 13
        || prj_MachineType == 12
        || prj_MachineType == 15);
        }

        /// <summary>
        /// Maps a series number to a group code by testing ranges and single values in order, and
        /// the first match wins. For example, 1009 gives 202, 3003 gives 300, and anything unlisted
        /// gives -1. Whether the result is below 100 or at least 100 decides which branch
        /// isVaildImportIspPou takes.
        /// </summary>
        private static int GetMachineType(int iMachineName) {
            if (3 <= iMachineName && 7 >= iMachineName) {
                return 0;
            } else if ((10 <= iMachineName && 14 >= iMachineName)
                || 22 == iMachineName) {
                return 1;
            } else if (20 == iMachineName || 21 == iMachineName
                || 23 == iMachineName || 24 == iMachineName) {
                return 2;
            } else if (8 == iMachineName || 9 == iMachineName
                || 16 == iMachineName || 17 == iMachineName || 18 == iMachineName) {
                return 4;
            } else if (29 == iMachineName) {
                return 14;
            } else if (15 == iMachineName) {
                return 5;
            } else if (103 == iMachineName || 104 == iMachineName || 105 == iMachineName) {
                return 11;
            } else if (25 == iMachineName || 26 == iMachineName || 27 == iMachineName) {
                return 7;
            } else if (32 == iMachineName) {
                return 8;
            } else if (34 == iMachineName) {
                return 12;
            } else if (35 == iMachineName) {
                return 13;
            } else if (33 == iMachineName) {
                return 9;
            } else if (31 == iMachineName) {
                return 6;
            } else if (30 == iMachineName) {
                return 3;
            } else if (19 == iMachineName) {
                return 10;
            } else if (1000 <= iMachineName && 1001 >= iMachineName) {
                return 100;
            } else if (1002 <= iMachineName && 1003 >= iMachineName) {
                return 101;
            } else if (1004 <= iMachineName && 1005 >= iMachineName) {
                return 102;
            } else if (1006 <= iMachineName && 1007 >= iMachineName) {
                return 103;
            } else if (1013 == iMachineName || 1016 == iMachineName) {
                return 200;
            } else if (1012 == iMachineName || 1015 == iMachineName) {
                return 203;
            } else if (1011 == iMachineName || 1009 == iMachineName) {
                return 202;
            } else if (1010 == iMachineName || 1008 == iMachineName) {
                return 201;
            } else if (1014 == iMachineName) {
                return 204;
            } else if (3700 == iMachineName) {
                return 500;
            } else if (3000 <= iMachineName && 3005 >= iMachineName) {
                return 300;
            } else if (3500 <= iMachineName && 3502 >= iMachineName) {
                return 400;
            } else if (3010 <= iMachineName && 3015 >= iMachineName) {
                return 600;
            } else if (iMachineName == 3100 || iMachineName == 3101) {
                return 700;
            } else if (iMachineName == 3800) {
                return 800;
            } else {
                return -1;
            }
        }
    }
}
