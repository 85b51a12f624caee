/*
 * Abstract document panel exposing download and upload commands. Each command is built lazily on
 * first read and then cached. Each forwards to the subclass's ConfigTool and does nothing when
 * that tool is null.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.GUI;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
	public abstract class ConfigViewModelBase : SolradexDocumentPanel
	{
		#region Fields
		private ICommand downloadCommand;
		private ICommand uploadCommand;
		#endregion

		#region Properties
		public ICommand DownloadCommand
		{
			get
			{
				return this.downloadCommand ?? (this.downloadCommand = DelegateCommandFactory.Create(() => this.OnDownload(), () => this.CanDownloadCommadExecute()));
			}
		}

		public ICommand UploadCommand
		{
			get
			{
				return this.uploadCommand ?? (this.uploadCommand = DelegateCommandFactory.Create(() => this.OnUpload(), () => this.CanUploadCommadExecute()));
			}
		}

		public abstract IConfigTool ConfigTool { get; }
		#endregion

		#region Methods
		protected virtual void OnDownload()
		{
			this.ConfigTool?.Download();
		}

		/// <summary>
		/// Both can-execute hooks return true, so the commands stay enabled unless a subclass
		/// overrides them.
		/// </summary>
		protected virtual bool CanDownloadCommadExecute()
		{
			return true;
		}

		protected virtual void OnUpload()
		{
			this.ConfigTool?.Upload();
		}

		protected virtual bool CanUploadCommadExecute()
		{
			return true;
		}
		#endregion
	}
}
