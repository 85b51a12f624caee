/*
 * Gathers the collaborators an initial-value download needs. When DoDownloadInitialValue is
 * called, it passes the download item, sizer, project, communication manager and address manager
 * to an OldDownloadInitialValue and runs that object's download. Nothing happens at construction;
 * the stored references are read only when the download starts.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
	public class DownloadInitialValue
	{
		private DownloadItem downloadItem;

		private IspVarTypeSizer ispVarTypeSizer;

		private ProgrammingProject programmingProject;

		private CommProcessManager communicationProcessMgr;

		private VarAddressManager varAddressManager;

		private PlcDdf ddf;

		public DownloadInitialValue(DownloadItem downloadItem, IspVarTypeSizer ispVarTypeSizer, ProgrammingProject programmingProject, CommProcessManager communicationProcessMgr, VarAddressManager varAddressManager, PlcDdf ddf)
		{
			this.downloadItem = downloadItem;
			this.ispVarTypeSizer = ispVarTypeSizer;
			this.programmingProject = programmingProject;
			this.communicationProcessMgr = communicationProcessMgr;
			this.varAddressManager = varAddressManager;
			this.ddf = ddf;
		}

		public void DoDownloadInitialValue()
		{
            // A new instance is built on each call, so no state from one download carries into the
            // next through this object.
            IDownloadInitialValue downloadInitialValue = new OldDownloadInitialValue(downloadItem, ispVarTypeSizer, programmingProject, communicationProcessMgr, varAddressManager);
            downloadInitialValue.DoDownloadInitialValue();
		}
	}
}
