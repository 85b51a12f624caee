/*
 * Bottom-docked layout panel that shows update-device report summaries, messages and chart data
 * held by the report manager. The manager owns the data: this class asks it to load a row, then
 * raises property-changed so bound views re-read that collection. When the manager fires its
 * activate event, the panel reopens, activates and loads row 0; a language change or Reset
 * re-raises all three collections.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport
{
	public class UpdateDeviceReportViewModel : LayoutPanelViewModel
	{
		private readonly IUpdateDeviceReportManager _manager;
		private readonly ILanguageManager _languageManager;
		public UpdateDeviceReportViewModel(IUpdateDeviceReportManager manager, ILanguageManager languageManager) 
		{
			_manager = manager;
			_languageManager = languageManager;

			_manager.ActivateReport += _manager_ActivateReport;
			_languageManager.LanguageChanged += _languageManager_LanguageChanged;

			DisplayName = "Update Device Report";
			Key = "BOP_UpdateDeviceReport";
		}

		protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Bottom;

		public override string ObjectName => "UpdateDeviceReportPanel";

		/// <summary>
		/// Each get copies the manager's current list into a new ObservableCollection, so views see
		/// new data only after a property-changed for that name, and edits to the returned
		/// collection never reach the manager.
		/// </summary>
		public ObservableCollection<UpdateDeviceReportSummary> ReportSummaries {
			get
			{
				return new ObservableCollection<UpdateDeviceReportSummary>(_manager.ReportSummaries);
			}
		}

		public ObservableCollection<IUpdateDeviceReportMessage> ReportMessages
		{
			get
			{
				return new ObservableCollection<IUpdateDeviceReportMessage>(_manager.ReportMessages);
			}
		}

		public ObservableCollection<UpdateDeviceReportChartData> ReportChartData
		{
			get
			{
				return new ObservableCollection<UpdateDeviceReportChartData>(_manager.ReportChartData);
			}
		}

		public IUpdateDeviceReportMessage CurrentItem { get; set; }

		public string CurrentSuggestion { get; set; }

		public void LoadMessages(int rowIndex, string messageType)
		{
			// The notification must follow the load, or the view keeps showing the previous row's
			// messages.
			_manager.LoadReportMessages(rowIndex, messageType);
			RaisePropertyChanged("ReportMessages");
		}

		public void LoadMessages(int rowIndex)
		{
			_manager.LoadReportMessages(rowIndex);
			RaisePropertyChanged("ReportMessages");
		}

		public void LoadChartData(int rowIndex)
		{
			_manager.LoadReportChartData(rowIndex);
			RaisePropertyChanged("ReportChartData");
		}

		public void OnRowDoubleClickCommand()
		{
			CurrentItem?.OnClick?.Invoke();
		}

		public void LoadCurrentSuggestion()
		{
			// Becomes null when no item is selected.
			CurrentSuggestion = CurrentItem?.Suggestion;
			RaisePropertyChanged("CurrentSuggestion");
		}

		public override void Reset()
		{
			// Clearing first means the notifications that follow make bound views read the emptied
			// lists.
			_manager.ClearItems();
			LoadAllReportData();
		}

		private void _manager_ActivateReport(object sender, EventArgs e)
		{
			// A closed panel is reopened before Activate so the report becomes visible.
			if (IsClosed)
			{
				IsClosed = false;
			}
			Activate();

			RaisePropertyChanged("ReportSummaries");
			// Chart data and messages are loaded for the first row, index 0.
			LoadChartData(0);
			LoadMessages(0);
		}

		private void _languageManager_LanguageChanged(object sender, EventArgs e)
		{
			LoadAllReportData();
		}

		private void LoadAllReportData()
		{
			RaisePropertyChanged("ReportSummaries");
			RaisePropertyChanged("ReportChartData");
			RaisePropertyChanged("ReportMessages");
		}
	}
}
