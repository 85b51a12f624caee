/*
 * Holds the services one programmable device needs: device info, project, address, library,
 * monitor, IntelliSense and debug helpers, plus a communication process manager. The constructor
 * builds the device info and its breakpoint collection first. It then reads DeviceOperationHolder,
 * which lazily creates the Check, Compile and Offline commands and stores them on the device info.
 * Check and Compile do no work themselves; they raise ExeCheck and ExeCompile so that subscribers
 * perform the action. Library import and export are forwarded to eventObject, and Load resolves,
 * decrypts and parses a project file.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DranoVel.IspProgramming.Properties;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Converter;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace PelreLin.DranoVel.IspProgramming.Device
{
	public class ProgrammingProjectBase : IDisposable
	{
		private DeviceInfoObject deviceInfoObject;

		private ProgrammingProjectFunction programmingProjectFunction;

		private DeviceOperationHolder deviceOperationHolder;

		private DeviceLibraryUtility deviceLibraryUtility;

		private AddressFunction addressFunction;

		private LibraryFunction libraryFunction;

		private InstructionWizardManager instructionWizardManager;

		private MonitorFunction monitorFunction;

		private IntelliSenseFunction intelliSenseFunction;

		private CommProcessManager communicationProcessMgr;

		private DebugManager debugManager;

		/// <summary>
		/// Receives the user-defined library import and export calls forwarded by the two methods
		/// below, so it must be assigned before DeviceLibraryUtility runs either operation, or
		/// those calls throw NullReferenceException.
		/// </summary>
		public IImportOperations eventObject;

		/// <summary>
		/// Element name that Load searches for in the decrypted project XML.
		/// </summary>
		public string NODE_NAME = "Programming";

		/// <summary>
		/// Extension without its dot, appended by Load when the given path has none.
		/// </summary>
		public string FileExtension = "plc";

		private Dictionary<string, IToolNode> deviceToolList = new Dictionary<string, IToolNode>();

		private ExtraToolGenerator extraToolGenerator = new ExtraToolGenerator();

		/// <summary>
		/// Raised by Check; with no subscriber, Check does nothing.
		/// </summary>
		public event Action ExeCheck;

		/// <summary>
		/// Raised by Compile; with no subscriber, Compile does nothing.
		/// </summary>
		public event Action ExeCompile;

		public MonitorFunction MonitorFunction
		{
			get
			{
				return monitorFunction;
			}
			set
			{
				monitorFunction = value;
			}
		}

		public DeviceInfoObject DeviceInfoObject
		{
			get
			{
				return deviceInfoObject;
			}
			set
			{
				deviceInfoObject = value;
			}
		}

		public DebugManager DebugManager
		{
			get
			{
				return debugManager;
			}
			set
			{
				debugManager = value;
			}
		}

		public ProgrammingProjectFunction ProgrammingProjectFunction
		{
			get
			{
				return programmingProjectFunction;
			}
			set
			{
				programmingProjectFunction = value;
			}
		}

		public AddressFunction AddressFunction
		{
			get
			{
				return addressFunction;
			}
			set
			{
				addressFunction = value;
			}
		}

		public LibraryFunction LibraryFunction
		{
			get
			{
				return libraryFunction;
			}
			set
			{
				libraryFunction = value;
			}
		}

		public InstructionWizardManager InstructionWizardManager
		{
			get
			{
				return instructionWizardManager;
			}
			set
			{
				instructionWizardManager = value;
			}
		}

		public DeviceOperationHolder DeviceOperationHolder
		{
			// Created on first read, and the constructor performs that first read, so every later
			// read returns the same holder instance.
			get
			{
				if (deviceOperationHolder == null)
				{
					deviceOperationHolder = GetDeviceOperationHolder();
				}
				return deviceOperationHolder;
			}
		}

		public DeviceLibraryUtility DeviceLibraryUtility
		{
			// Built once, on first read, with its ImportOperation and EmportOperation wired to
			// this instance's methods, so both operations end up at eventObject.
			get
			{
				if (deviceLibraryUtility == null)
				{
					deviceLibraryUtility = new DeviceLibraryUtility();
					deviceLibraryUtility.ImportOperation = ImportFileToUserDefinedLibrary;
					deviceLibraryUtility.EmportOperation = ExportFileInUserDefinedLibrary;
				}
				return deviceLibraryUtility;
			}
		}

		public void ImportFileToUserDefinedLibrary(string filePath)
		{
			eventObject.ImportFileToUserDefinedLibrary(filePath);
		}

		public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
		{
			eventObject.ExportFileInUserDefinedLibrary(exportList);
		}

		public IntelliSenseFunction IntelliSenseFunction
		{
			get
			{
				return intelliSenseFunction;
			}
			set
			{
				intelliSenseFunction = value;
			}
		}

		public CommProcessManager CommunicationProcessMgr
		{
			get
			{
				return communicationProcessMgr;
			}
			// Only this class or a subclass can replace the manager; the constructor sets it
			// through InitialCommunication.
			protected set
			{
				communicationProcessMgr = value;
			}
		}

		public ProgrammingProjectBase()
		{
			// The device info must exist before the next two lines, because the breakpoint
			// collection takes it as a constructor argument and the holder is stored on it.
			DeviceInfoObject = new DeviceInfoObject();
			DeviceInfoObject.BreakPointCollection = new PelreLin.DranoVel.Programming.UI.Utility.Module.BreakPointCollection(DeviceInfoObject);
			// Reading the property here builds the command holder. Its can-execute lambdas read
			// DeviceInfoObject each time they are evaluated, so they follow later changes to
			// CanNotEdit and IsOnline.
			deviceInfoObject.DeviceOperationHolder = DeviceOperationHolder;
			InitialCommunication();
		}

		/// <summary>
		/// Check and Compile are enabled only while the device can be edited, and Offline only
		/// while the device is online. Each command calls back into this instance when it runs.
		/// </summary>
		private DeviceOperationHolder GetDeviceOperationHolder()
		{
			return new DeviceOperationHolder
			{
				CheckOperation = new DelegateCommandHandler(delegate
				{
					Check();
				}, () => !DeviceInfoObject.CanNotEdit),
				CompileOperation = new DelegateCommandHandler(delegate
				{
					Compile();
				}, () => !DeviceInfoObject.CanNotEdit),
				OfflineOperation = new DelegateCommandHandler(delegate
				{
					Offline();
				}, () => DeviceInfoObject.IsOnline)
			};
		}

		private void InitialCommunication()
		{
			CommunicationProcessMgr = new CommProcessManager();
		}

		public void Check()
		{
			if (this.ExeCheck != null)
			{
				this.ExeCheck();
			}
		}

		public void Compile()
		{
			if (this.ExeCompile != null)
			{
				this.ExeCompile();
			}
		}

		public void Online()
		{
		}

		public void Offline()
		{
		}

		public ITreeNodeItem AppendAuxiliaryNode(ITreeNodeItem baseNode)
		{
			// The icon is a WPF pack URI to a resource in another assembly. The Key set next lets
			// the node be found by keyword rather than by its display text.
			ITreeNodeItem treeNodeItem = TreeNodeItem.Create("Auxiliary", "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Auxiliary.ico");
			((IKeyword)treeNodeItem).Key = "BOP_Auxiliary";
			baseNode.Nodes.Add(treeNodeItem);
			// The new node is returned so the caller can add children beneath it.
			return treeNodeItem;
		}

		/// <summary>
		/// Stops silently when the file is missing, and when decryption fails the error is reported
		/// to the project exception manager rather than thrown.
		/// </summary>
		public void Load(string fullPath)
		{
			string text = fullPath;
			// For example, "C:\p\proj" becomes "C:\p\proj.plc", while "proj.xml" is used
			// unchanged.
			if (!Path.HasExtension(fullPath))
			{
				text = text + "." + FileExtension;
			}
			if (!PelreLin.DranoVel.IO.File.IsExist_File(text))
			{
				return;
			}
			XDocument xDocument = null;
			try
			{
				xDocument = CryptionService.DecryptXml(text);
			}
			catch (Exception ex)
			{
				// The exception is not rethrown, so xDocument stays null and the null check below
				// ends the load.
				UIFrameworkManager.GetManager<IProjectExceptionManager>().AddException("LoadPlcFile", ex, false);
			}
			if (xDocument == null)
			{
				return;
			}
			// Descendants matches elements with this name at any depth, not just direct children
			// of the root.
			foreach (XElement item in xDocument.Descendants(NODE_NAME))
			{
			}
		}

		public void Dispose()
		{
		}
	}
}
