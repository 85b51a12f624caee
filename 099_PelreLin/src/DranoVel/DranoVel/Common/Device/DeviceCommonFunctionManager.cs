/*
 * Builds device objects from product class and code strings. It first swaps certain known
 * class/code pairs for replacement pairs and checks that a device description exists. It then
 * loads that description and creates a device type chosen by reflection from a lazily filled table
 * of class keys and type names. Each device built through the string overload gets two static
 * handlers. Paste notifications are re-raised on one shared static event, and a successful compile
 * rebuilds a tag folder for the whole current project. All state is static and shared. Only the
 * string overload fills the type table, so the other two factory methods depend on it having run
 * first.
 */
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Directory = System.IO.Directory;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using System.Xml;
using Caliburn.Micro;
using PelreLin.DranoVel.IO;
using System.Threading;

namespace PelreLin.DranoVel.DranoVel.Common.Device
{
    public static class DeviceCommonFunctionManager
    {
        #region mutext
        /// <summary>
        /// Name of a named system mutex; processes in the same session that open this name share
        /// one mutex, so Device_IsCompiledSuccess runs one at a time across them as well as across
        /// threads.
        /// </summary>
        private static readonly string mutextName = "DeviceCommonFunctionManager";
        #endregion

        #region properity
        /// <summary>
        /// Overwritten by each string-overload call whose pair passes the existence check, so it
        /// holds the possibly remapped code of the latest such call.
        /// </summary>
        private static string productcode = null;
        /// <summary>
        /// Every device built by the string overload forwards its RunDevicePaste here through
        /// ReturnDevice_RunDevicePaste, so one subscriber hears pastes from all of them with the
        /// original device as sender.
        /// </summary>
        public static EventHandler RunDevicePasteEvent;
        /// <summary>
        /// Null until SetDicProdClassMappedDeviceType runs; while null,
        /// CreateDeviceByDDF(IDeviceDescription) returns null and CreateDeviceWithoutDDF's lookup
        /// throws, which it turns into null.
        /// </summary>
        private static Dictionary<string, string> ListProdClassMappedDeviceType { get; set; }
        private static Dictionary<string, string> dicQIPChangedMapping = null;
        /// <summary>
        /// Built on first read and reused afterwards. Keys are DDF names as produced by
        /// DdfManager.GetDdfName. Each value is a 16-character string that CheckIsExistingQIPCode
        /// splits into a 4-character class and a 12-character code. Several keys map to the same
        /// value.
        /// </summary>
        private static Dictionary<string, string> DicQIPChangedMapping
        {
            get
            {
                if (dicQIPChangedMapping == null)
                {
                    dicQIPChangedMapping = new Dictionary<string, string>();
                    dicQIPChangedMapping.Add("00030000130C0002", "000300000C040003");
                    dicQIPChangedMapping.Add("00030000130D0002", "000300000D040003");
                    dicQIPChangedMapping.Add("0003000012010002", "0003000001040003");
                    dicQIPChangedMapping.Add("0003000012020002", "0003000002040003");
                    dicQIPChangedMapping.Add("0003000012030002", "0003000003040003");
                    dicQIPChangedMapping.Add("0003000012040002", "0003000004040003");
                    dicQIPChangedMapping.Add("0003000012050002", "0003000005040003");
                    dicQIPChangedMapping.Add("0003000012060002", "0003000006040003");
                    dicQIPChangedMapping.Add("0003000013070002", "0003000007040003");
                    dicQIPChangedMapping.Add("0003000013080002", "0003000008040003");
                    dicQIPChangedMapping.Add("0003000013090002", "0003000009040003");
                    dicQIPChangedMapping.Add("00030000130A0002", "000300000A040003");
                    dicQIPChangedMapping.Add("00030000130B0002", "000300000B040003");
                    dicQIPChangedMapping.Add("0003000014040002", "0003000004042003");
                    dicQIPChangedMapping.Add("0003000014070002", "0003000007042003");
                    dicQIPChangedMapping.Add("0003000014080002", "0003000008042003");
                    dicQIPChangedMapping.Add("0003000014090002", "0003000009042003");
                    dicQIPChangedMapping.Add("00030000140A0002", "000300000A042003");
                    dicQIPChangedMapping.Add("00030000140B0002", "000300000B042003");
                    dicQIPChangedMapping.Add("00030000130C0001", "000300000C040000");
                    dicQIPChangedMapping.Add("00030000130D0001", "000300000D040000");
                    dicQIPChangedMapping.Add("0003000012010001", "0003000001040000");
                    dicQIPChangedMapping.Add("0003000012020001", "0003000002040000");
                    dicQIPChangedMapping.Add("0003000012030001", "0003000003040000");
                    dicQIPChangedMapping.Add("0003000012040001", "0003000004040000");
                    dicQIPChangedMapping.Add("0003000012050001", "0003000005040000");
                    dicQIPChangedMapping.Add("0003000012060001", "0003000006040000");
                    dicQIPChangedMapping.Add("0003000013070001", "0003000007040000");
                    dicQIPChangedMapping.Add("0003000013080001", "0003000008040000");
                    dicQIPChangedMapping.Add("0003000013090001", "0003000009040000");
                    dicQIPChangedMapping.Add("00030000130A0001", "000300000A040000");
                    dicQIPChangedMapping.Add("00030000130B0001", "000300000B040000");
                    dicQIPChangedMapping.Add("0003000014040001", "0003000004042000");
                    dicQIPChangedMapping.Add("0003000014050001", "0003000005042000");
                    dicQIPChangedMapping.Add("0003000014060001", "0003000006042000");
                    dicQIPChangedMapping.Add("0003000014070001", "0003000007042000");
                    dicQIPChangedMapping.Add("0003000014080001", "0003000008042000");
                    dicQIPChangedMapping.Add("0003000014090001", "0003000009042000");
                    dicQIPChangedMapping.Add("00030000140A0001", "000300000A042000");
                    dicQIPChangedMapping.Add("00030000140B0001", "000300000B042000");
                    dicQIPChangedMapping.Add("00030000130C0000", "000300000C040000");
                    dicQIPChangedMapping.Add("00030000130D0000", "000300000D040000");
                    dicQIPChangedMapping.Add("0003000012010000", "0003000001040000");
                    dicQIPChangedMapping.Add("0003000012020000", "0003000002040000");
                    dicQIPChangedMapping.Add("0003000012030000", "0003000003040000");
                    dicQIPChangedMapping.Add("0003000012040000", "0003000004040000");
                    dicQIPChangedMapping.Add("0003000012050000", "0003000005040000");
                    dicQIPChangedMapping.Add("0003000012060000", "0003000006040000");
                    dicQIPChangedMapping.Add("0003000013070000", "0003000007040000");
                    dicQIPChangedMapping.Add("0003000013080000", "0003000008040000");
                    dicQIPChangedMapping.Add("0003000013090000", "0003000009040000");
                    dicQIPChangedMapping.Add("00030000130A0000", "000300000A040000");
                    dicQIPChangedMapping.Add("00030000130B0000", "000300000B040000");
                    dicQIPChangedMapping.Add("0003000014040000", "0003000004042000");
                    dicQIPChangedMapping.Add("0003000014050000", "0003000005042000");
                    dicQIPChangedMapping.Add("0003000014060000", "0003000006042000");
                    dicQIPChangedMapping.Add("0003000014070000", "0003000007042000");
                    dicQIPChangedMapping.Add("0003000014080000", "0003000008042000");
                    dicQIPChangedMapping.Add("0003000014090000", "0003000009042000");
                    dicQIPChangedMapping.Add("00030000140A0000", "000300000A042000");
                    dicQIPChangedMapping.Add("00030000140B0000", "000300000B042000");
                }

                return dicQIPChangedMapping;
            }
        }
        /// <summary>
        /// Serves both as the key suffix and as the type name under the Quamevik namespace, so a
        /// suffixed key and the type it resolves to always share this text.
        /// </summary>
        private static readonly string QUAMEVIK_CONTROLLER_STRING = "QuamevikController";
        private static readonly string QUAMEVIK_SERVO_STRING = "QUAMEVIK_Servo";
        #endregion

        #region private methods
        /// <summary>
        /// Fills the table only once; after that it does nothing. Keys are the class name, or for
        /// PLC, Controller, DCP and Gmc, the class name plus a suffix; values are assembly-qualified
        /// type names for Type.GetType.
        /// </summary>
        private static void SetDicProdClassMappedDeviceType()
        {
            if (ListProdClassMappedDeviceType == null)
            {
                ListProdClassMappedDeviceType = new Dictionary<string, string>();
                foreach (ProductClassCode v in Enum.GetValues(typeof(ProductClassCode)))
                {
                    if (v != ProductClassCode.Unknown)
                    {
                        var tt = v.ToString();
                        if (v == ProductClassCode.Plc)
                        {
                            // Worked example: for tt "Plc", this line adds key "Plc_AS100" with
                            // value "PelreLin.DranoVel.PLC.AS, PelreLin.DranoVel.Plc". The
                            // namespace uses the upper-cased name and the assembly uses the name
                            // as spelled. All three AS series resolve to the same type.
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_AS100", v), string.Format("PelreLin.DranoVel.{0}.AS, PelreLin.DranoVel.{1}", tt.ToUpper(), tt));
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_AS200", v), string.Format("PelreLin.DranoVel.{0}.AS, PelreLin.DranoVel.{1}", tt.ToUpper(), tt));
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_AS300", v), string.Format("PelreLin.DranoVel.{0}.AS, PelreLin.DranoVel.{1}", tt.ToUpper(), tt));
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_DVP", v), string.Format("PelreLin.DranoVel.{0}.DVP, PelreLin.DranoVel.{1}", tt.ToUpper(), tt));
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_DVP_ES3", v), string.Format("PelreLin.DranoVel.{0}.DVP_ES3, PelreLin.DranoVel.{1}", tt.ToUpper(), tt));
                        }
                        else if (v == ProductClassCode.Controller)
                        {
                            // Controller gets three keys: two suffixed keys resolving into the
                            // Quamevik assembly, and its plain class name. For a class X, the
                            // plain entry reads "PelreLin.DranoVel.X.Device.XDevice,
                            // PelreLin.DranoVel.X".
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_{1}", tt, QUAMEVIK_CONTROLLER_STRING), string.Format("PelreLin.DranoVel.QUAMEVIK.Device.{0}, PelreLin.DranoVel.Quamevik", QUAMEVIK_CONTROLLER_STRING));
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_{1}", tt, QUAMEVIK_SERVO_STRING), string.Format("PelreLin.DranoVel.QUAMEVIK.Device.{0}, PelreLin.DranoVel.Quamevik", QUAMEVIK_SERVO_STRING));
                            ListProdClassMappedDeviceType.Add(v.ToString(), string.Format("PelreLin.DranoVel.{0}.Device.{1}Device, PelreLin.DranoVel.{2}", tt, tt, tt));
                        }
                        else if (v == ProductClassCode.DCP || v == ProductClassCode.Gmc)
                        {
                            // DCP and Gmc get the controller-suffix key plus their plain key, but
                            // no servo key.
                            ListProdClassMappedDeviceType.Add(string.Format("{0}_{1}", tt, QUAMEVIK_CONTROLLER_STRING), string.Format("PelreLin.DranoVel.QUAMEVIK.Device.{0}, PelreLin.DranoVel.Quamevik", QUAMEVIK_CONTROLLER_STRING));
                            ListProdClassMappedDeviceType.Add(v.ToString(), string.Format("PelreLin.DranoVel.{0}.Device.{1}Device, PelreLin.DranoVel.{2}", tt, tt, tt));
                        }
                        else
                        {
                            ListProdClassMappedDeviceType.Add(v.ToString(), string.Format("PelreLin.DranoVel.{0}.Device.{1}Device, PelreLin.DranoVel.{2}", tt, tt, tt));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true with the class and code to use when a device description exists for the
        /// input pair after any remap; on false both outputs are null. If the DDF name built from
        /// the inputs is a remap key, the pair is replaced. For a value "AAAABBBBBBBBBBBB", the
        /// class becomes "AAAA" and the code becomes "0xBBBBBBBBBBBB".
        /// </summary>
        private static bool CheckIsExistingQIPCode(string inputProdClass, string inputProdCode, out string outputProdClass, out string outputProdCode)
        {
            outputProdClass = null;
            outputProdCode = null;
            // The class string is parsed as hexadecimal, and Convert.ToByte with base 16 accepts a
            // "0x" prefix. A non-hex string throws FormatException, and a value above 0xFF throws
            // OverflowException. CreateDeviceByDDF catches either, shows it and logs it.
            var ddfName = DdfManager.GetDdfName((ProductClassCode)Convert.ToByte(inputProdClass, 16), inputProdCode);

            if (DicQIPChangedMapping.ContainsKey(ddfName))
            {
                inputProdClass = DicQIPChangedMapping[ddfName].Substring(0, 4);
                inputProdCode = string.Format("0x{0}", DicQIPChangedMapping[ddfName].Substring(4));
            }

            DeviceModel _device;
            // The DDF name is rebuilt from the possibly replaced pair; the pair counts as existing
            // only if DdfManager resolves it, and the resolved model itself is not kept.
            var r = DdfManager.TryGetDevice(DdfManager.GetDdfName((ProductClassCode)Convert.ToByte(inputProdClass, 16), inputProdCode), out _device);
            if (r)
            {
                outputProdClass = inputProdClass;
                outputProdCode = inputProdCode;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region common method
        /// <summary>
        /// Flow: remap and existence check, then fill the type table, load the description for the
        /// chosen pair and ddfVersion, build through the description overload, and attach the
        /// static paste and compile handlers. Returns null when the pair is unknown or no
        /// description loads. Any exception on the way is shown in a message box, logged, and also
        /// yields null.
        /// </summary>
        public static IDevice CreateDeviceByDDF(string productClass, string productCode, string ddfVersion)
        {
            try
            {
                var outputProdClass = productClass;
                var outputProdCode = productCode;

                if (CheckIsExistingQIPCode(productClass, productCode, out outputProdClass, out outputProdCode))
                {
                    productcode = outputProdCode;
                    // Must run before the description overload below, which returns null while the
                    // table is still unfilled.
                    SetDicProdClassMappedDeviceType();
                    var currentDdf =  DeviceDescription.CreateDDFByFullProductCode(outputProdClass, outputProdCode, ddfVersion);
                    if (currentDdf != null)
                    {
                        var returnDevice = CreateDeviceByDDF(currentDdf);
                        // Both handlers are static methods, so every created device feeds the same
                        // shared event and the same compile handler.
                        returnDevice.RunDevicePaste += ReturnDevice_RunDevicePaste;
                        if (returnDevice is IProgrammingDevice)
                            (returnDevice as IProgrammingDevice).IsCompiledSuccess += Device_IsCompiledSuccess;
                        return returnDevice;
                    }
                    else
                        return null;
                }
                else
                    return null;
                
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(String.Format("Create device error : {0}", ex.Message));
                LogService.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Re-raises a device's paste notification on the shared static event, keeping the original
        /// sender and arguments; nothing happens when no one has subscribed.
        /// </summary>
        public static void ReturnDevice_RunDevicePaste(object sender, EventArgs e)
        {
            DeviceCommonFunctionManager.RunDevicePasteEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Lazy iterator over the current project's devices that implement IProgrammingDevice and
        /// have IsActiveControllerFucntion set. It yields nothing when no solution or project is
        /// open. Being lazy, each foreach over it re-reads the project's device list.
        /// </summary>
        private static IEnumerable<IProgrammingDevice> GetAllProgrammingDevice()
        {
            ISolution _solution = IoC.Get<ISolutionManager>().Solution;
            if ((_solution != null) && (_solution.CurrentProject != null))
            {
                IProject _project = _solution.CurrentProject;

                foreach (IDevice _device in _project.Devices)
                {
                    if (_device is IProgrammingDevice)
                    {
                        IProgrammingDevice _p_device = _device as IProgrammingDevice;

                        if (_p_device.IsActiveControllerFucntion == true)
                        {
                            yield return _p_device;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a compile success from any device and rebuilds the DiaTag folder under the
        /// solution directory for the whole current project, not just the sender. Under the named
        /// mutex it empties the folder, files and subfolders alike. It then writes DeviceList.xml
        /// with one ProjectInfo element per active programming device, and finally has each such
        /// device write its own symbol config file there. Emptying first keeps files of devices
        /// that are no longer active from lingering.
        /// </summary>
        private static void Device_IsCompiledSuccess(object sender, System.EventArgs e)
        {
            using (Mutex mutext = new Mutex(false, mutextName))
            {
                try
                {
                    // WaitOne with no timeout blocks until the mutex is free; the finally releases
                    // it on every exit, including the early return when no solution directory
                    // exists.
                    if (mutext.WaitOne())
                    {
                        ISolution currentSolution = IoC.Get<ISolutionManager>().Solution;

                        if (currentSolution == null || currentSolution.Directory == null) return;

                        string _symbol_full_path = System.IO.Path.Combine(currentSolution?.Directory, "DiaTag");
                        // Created on first use; when it already exists, its contents are deleted
                        // below instead.
                        if (!Directory.Exists(_symbol_full_path))
                        {
                            Directory.CreateDirectory(_symbol_full_path);
                        }
                        DirectoryInfo dir = new DirectoryInfo(_symbol_full_path);

                        foreach (FileInfo fi in dir.GetFiles())
                        {
                            fi.Delete();
                        }

                        foreach (DirectoryInfo di in dir.GetDirectories())
                        {
                            di.Delete(true);
                        }

                        // save XML to file here.

                        XmlDocument _doc = new XmlDocument();
                        XmlDeclaration _dec_node = _doc.CreateXmlDeclaration("1.0", "utf-8", null);
                        _doc.AppendChild(_dec_node);

                        XmlElement _root_node = _doc.CreateElement("DeviceList");
                        _doc.AppendChild(_root_node);

                        foreach (IProgrammingDevice _device in DeviceCommonFunctionManager.GetAllProgrammingDevice())
                        {
                            // The id attribute is written only when the device also implements
                            // IDevice. The name attribute carries the project display name, while
                            // devicename and appname both carry the device name.
                            XmlElement element_root = _doc.CreateElement("ProjectInfo");

                            if (_device is IDevice)
                            {
                                element_root.SetAttribute("id", (_device as IDevice).ID.ToString());
                            }

                            element_root.SetAttribute("name", currentSolution.CurrentProject.DisplayName);
                            element_root.SetAttribute("devicename", _device.Name);
                            element_root.SetAttribute("appname", _device.Name);
                            element_root.SetAttribute("devType", _device.GetTagDeviceTypeIdx());
                            _root_node.AppendChild(element_root);
                        }

                        // Written before the per-device files are generated; the path is joined
                        // with a literal backslash rather than Path.Combine.
                        _doc.Save(_symbol_full_path + @"\DeviceList.xml");

                        // Second pass re-queries the project's devices; each writes its symbol
                        // configuration into the folder just cleared, with "xml" as the format
                        // argument.
                        foreach (IProgrammingDevice _device in DeviceCommonFunctionManager.GetAllProgrammingDevice())
                        {
                            _device.GenerateSymbolConfigFile(_symbol_full_path,
                                                            currentSolution.CurrentProject.DisplayName,
                                                            "xml",
                                                            true);
                        }
                    }
                }
                finally
                {
                    mutext.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Resolves a type name from the table and calls the constructor that takes the
        /// description. PLC uses key "Plc_" plus the upper-cased series, with "_ES3" appended when
        /// ProdType contains "DVP"; other non-corner-base classes use the plain class name.
        /// Example: series "as200" with a ProdType lacking "DVP" looks up "Plc_AS200". Returns null
        /// when the table is unfilled or Type.GetType cannot resolve the name. A missing key,
        /// missing constructor or failing constructor is shown, logged, and also gives null.
        /// </summary>
        public static IDevice CreateDeviceByDDF(IDeviceDescription currentDdf)
        {
            try
            {
                IDevice retDevice = null;
                if (ListProdClassMappedDeviceType != null)
                {
                    Type t = null;
                    var prodClass = currentDdf.Product.ProductClass;

                    if (currentDdf != null && currentDdf.IsCornerBaseDevice())
                    {
                        // Corner-base devices are looked up with the Controller-style suffix key;
                        // only the Controller, DCP and Gmc classes have such a key, so other classes
                        // throw here.
                        t = Type.GetType(ListProdClassMappedDeviceType[string.Format("{0}_{1}", prodClass.ToString(), QUAMEVIK_CONTROLLER_STRING)]);
                    }
                    else if(prodClass == ProductClassCode.Plc)
                    {
                        // Example: a ProdType containing "DVP" with series "dvp" produces key
                        // "Plc_DVP_ES3".
                        if (currentDdf.Product.ProdType.Contains("DVP"))
                            t = Type.GetType(ListProdClassMappedDeviceType[string.Format("{0}_{1}_ES3", prodClass, currentDdf.Product.ProdSeries.ToUpper())]);
                        else
                            t = Type.GetType(ListProdClassMappedDeviceType[string.Format("{0}_{1}", prodClass, currentDdf.Product.ProdSeries.ToUpper())]);
                    }
                    else
                    {
                        t = Type.GetType(ListProdClassMappedDeviceType[prodClass.ToString()]);
                    }

                    if (t != null)
                    {
                        // Activator.CreateInstance looks for a public constructor accepting the
                        // description as its single argument; if none exists it throws
                        // MissingMethodException, which the catch handles.
                        retDevice = (IDevice)Activator.CreateInstance(t, currentDdf);
                    }
                    
                }
                return retDevice;
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(String.Format("Create device error : {0}", ex.Message));
                LogService.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates a device through the type's parameterless constructor. The key is only the plain
        /// class name from TypeHelper.ToProdClass, so suffix-keyed types such as the PLC series and
        /// Quamevik types are not reachable here. Every failure returns null without a message or
        /// log. This includes a table not yet filled, a missing key, and a type without a
        /// parameterless constructor.
        /// </summary>
        public static IDevice CreateDeviceWithoutDDF(string productClass)
        {
            try
            {
                Type t = Type.GetType(ListProdClassMappedDeviceType[(TypeHelper.ToProdClass(productClass, false).ToString())]);
                if (t != null)
                {
                    return (IDevice)Activator.CreateInstance(t);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Matches by ordinal comparison of ID.ToString() with currentId, so the caller must pass
        /// the same text that ToString produces; returns null when no device matches.
        /// </summary>
        public static IDevice GetDeviceById(IProject project, string currentId)
        {
            return project.Devices.FirstOrDefault(device => device.ID.ToString() == currentId);
        }

        #endregion
    }
}
