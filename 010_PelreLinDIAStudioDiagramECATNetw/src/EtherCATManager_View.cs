/*
 * Builds an EtherCAT network diagram view when View is first read, places it in a plain wrapper
 * Control, forwards the inner diagram's selection-changed event to a caller callback, and points
 * the copy, cut, delete and paste commands of one shared EditAdapter at that view's edit state.
 * The static constructor applies process-wide DevExpress skin, theme and localizer settings before
 * any instance is created. Callers should set GetEcatProjectTreeManager, GetStationId and
 * GetNetwork before reading View, because CreateNewNetworkView reads them at that moment.
 * ChangeLanguage puts a rebuilt view into the same wrapper, so code holding View keeps a live
 * control. Dispose removes the event handler and the command bindings.
 */
using System;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DIAStudio.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
using PelreLin.DranoVel.Network.EtherCAT;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Language;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraEditors.Controls;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
	/// <summary>
	/// 負責 EtherCAT 網路視圖的初始化、事件綁定與釋放。
	/// </summary>
	internal sealed class EtherCATManager_View
	{
		private readonly UiParameters _uiParameters;
		private readonly IEtherCATResource _resource;
		/// <summary>
		/// Created once and kept across view rebuilds; only the ButtonStatus of its four commands
		/// is rebound to each new view.
		/// </summary>
		private readonly EditAdapter _editAdapter;

		/// <summary>
		/// Stays null until View is first read; ChangeLanguage treats null as nothing built yet.
		/// </summary>
		private Control _viewWrapper;
		private UserControl_ECAT_NetworkViewContainer _view;
		/// <summary>
		/// The container's diagram view after an "as" cast, so it is null if that view is of
		/// another type.
		/// </summary>
		private UserControl_ECAT_NetworkView _networkView;

		/// <summary>
		/// 靜態建構函式：統一設定DevExpress與XtraBar等元件的主題、Skin及語系等全域參數。
		/// </summary>
		static EtherCATManager_View()
		{
			// These delegates are static, so every such tree list and overlay painter in the
			// process uses this theme.
			MyRestrictTreeList.GetThemeStyle = () => SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Purple;
			MyOverlayWindowPainter.GetThemeStyle = () => SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Purple;

			UserLookAndFeel.Default.SkinName = "Office 2019 Colorful";
			// Runs after the skin name is set because it reads skin elements from the default look
			// and feel; the next call then raises that look and feel's changed notification.
			ChangeDockPanelCaptionStyle();
			LookAndFeelHelper.ForceDefaultLookAndFeelChanged();

			// Replaces the active localizers for the whole process.
			Localizer.Active = new LocalizerEx();
			DockManagerLocalizer.Active = new DockManagerLocalizerEx();
			DocumentManagerLocalizer.Active = new SolsaVel.Common.CustomUI.Language.DocumentManagerLocalizerEx();
			BarLocalizer.Active = new SolsaVel.Common.CustomUI.Language.BarLocalizerEx();
		}

		/// <summary>
		/// 建構函式，初始化所需參數與編輯器。
		/// </summary>
		/// <param name="resource">EtherCAT 資料來源。</param>
		/// <param name="uiParameters">使用者介面參數。</param>
		internal EtherCATManager_View(IEtherCATResource resource, UiParameters uiParameters)
		{
			_uiParameters = uiParameters;
			_resource = resource;
			_editAdapter = new EditAdapter();
		}

		~EtherCATManager_View()
		{
			Dispose();
		}
		/// <summary>
		/// 圖控選取改變時觸發。
		/// </summary>
		public Action OnDiagramControlSelectionChanged { private get; set; }

		/// <summary>
		/// 取得 EtherCAT 專案樹管理員。
		/// </summary>
		public Func<PelreLin.DIAStudio.NetworkView.EcatProjectTreeManager.EcatProjectTreeManager> GetEcatProjectTreeManager { private get; set; }

		/// <summary>
		/// 取得站台 ID。
		/// </summary>
		public Func<Guid> GetStationId { private get; set; }

		/// <summary>
		/// 取得網路資訊。
		/// </summary>
		public Func<PelreLin.DranoVel.Network.EtherCAT.Network> GetNetwork { private get; set; }

		/// <summary>
		/// 取得 EtherCAT 圖控之視圖（以 Control 提供給外部使用）。
		/// </summary>
		public Control View
		{
			get
			{
				try
				{
					// Creation order matters: subscribing needs _networkView set, and binding
					// reads its Edit state before the view is wrapped.
					if (_viewWrapper == null)
					{
						CreateNewNetworkView();
						SubscribeUiEvents();
						ResetEditCommandsBinding();

						_viewWrapper = new Control();
						_viewWrapper.Controls.Add(_view);
					}
					return _viewWrapper;
				}
				catch (Exception)
				{
					// Repeats the same steps. Because _viewWrapper is assigned last, a failure at
					// any earlier step leaves it null, so the view is built again.
					if (_viewWrapper == null)
					{
						CreateNewNetworkView();
						SubscribeUiEvents();
						ResetEditCommandsBinding();

						_viewWrapper = new Control();
						_viewWrapper.Controls.Add(_view);
					}
					return _viewWrapper;
				}
			}
		}

		/// <summary>
		/// 取得編輯介面（Copy/Cut/Delete/Paste 等）。
		/// </summary>
		public PelreLin.DranoVel.CommonComponentAdapter.IEdit Editor => _editAdapter;

		/// <summary>
		/// 釋放事件綁定。
		/// </summary>
		public void Dispose()
		{
			UnsubscribeUiEvents();
			ClearEditCommandsBinding();
		}

		/// <summary>
		/// 語言改變時重新建立視圖。
		/// </summary>
		/// <param name="lcid">語系 ID。</param>
		public void ChangeLanguage(int lcid)
		{
			if (_viewWrapper == null)
			{
				return;
			}

			// Kept so it is disposed only after the new view has replaced it in the wrapper.
			var oldView = _view;

			// 先解除舊視圖的 UI 事件訂閱
			UnsubscribeUiEvents();

			CreateNewNetworkView();

			// 綁定新的編輯命令並訂閱 UI 事件
			ResetEditCommandsBinding();
			SubscribeUiEvents();

			// Suspending layout lets the clear and the add be laid out together when ResumeLayout
			// runs.
			_viewWrapper.SuspendLayout();
			_viewWrapper.Controls.Clear();
			_viewWrapper.Controls.Add(_view);
			oldView.Dispose();

			_viewWrapper.ResumeLayout();
		}

		/// <summary>
		/// 取得當前圖控的控制管理器。
		/// </summary>
		/// <returns>圖控控制管理器實例。</returns>
		internal IDiagramControlManager GetDiagramControlManager()
		{
			// Each call makes a new manager around whatever view is current; managers obtained
			// before a ChangeLanguage still wrap the old view.
			return new DiagramControlManager(_view.GetDiagramViewBase());
		}

		/// <summary>
		/// 修改DockPanel標題列的Padding與FontObledex。
		/// </summary>
		private static void ChangeDockPanelCaptionStyle()
		{
			try
			{
				var newPadding = new SkinPaddingEdges(6, 3, 2, 2);
				const int NEW_FONT_OBLEDEX = 2;
				var nDockWindowCaption = DevExpress.Skins.SkinManager.GetSkinElement(
					DevExpress.Skins.SkinProductId.Docking,
					DevExpress.LookAndFeel.UserLookAndFeel.Default,
					"DockWindowCaption");
				nDockWindowCaption.ContentMargins.Assign(newPadding);
				// Reads the non-public CustomProperties hashtable by reflection; the same
				// PropertyInfo is reused for the floating caption below.
				var hProperty = nDockWindowCaption.Properties.GetType().GetProperty(
					"CustomProperties",
					BindingFlags.NonPublic | BindingFlags.Instance);
				var mHashtable = hProperty.GetValue(nDockWindowCaption.Properties) as Hashtable;
				mHashtable["FontObledex"] = NEW_FONT_OBLEDEX;

				var nFloatingWindowCaption = DevExpress.Skins.SkinManager.GetSkinElement(
					DevExpress.Skins.SkinProductId.Docking,
					DevExpress.LookAndFeel.UserLookAndFeel.Default,
					"FloatingWindowCaption");
				nFloatingWindowCaption.ContentMargins.Assign(newPadding);
				mHashtable = hProperty.GetValue(nFloatingWindowCaption.Properties) as Hashtable;
				mHashtable["FontObledex"] = NEW_FONT_OBLEDEX;
			}
			catch (Exception)
			{
				// 忽略套用失敗（不影響主要功能）。
			}
		}

		/// <summary>
		/// 重新產生 EtherCAT 圖控視圖。
		/// </summary>
		private void CreateNewNetworkView()
		{
			var ecatProjectTreeManager = GetEcatProjectTreeManager?.Invoke();
			// An unset GetStationId gives Guid.Empty; unset tree-manager or network getters give
			// null.
			var stationId = GetStationId?.Invoke() ?? Guid.Empty;
			var network = GetNetwork?.Invoke();

			_view = new UserControl_ECAT_NetworkViewContainer(stationId, network, ecatProjectTreeManager, _uiParameters)
			{
				Dock = DockStyle.Fill,
			};

			_networkView = _view.GetDiagramViewBase() as UserControl_ECAT_NetworkView;
		}

		/// <summary>
		/// 綁定編輯命令到子視圖的狀態。
		/// </summary>
		private void ResetEditCommandsBinding()
		{
			var diagramView = _networkView;
			// A missing, disposing or disposed view gets its bindings cleared instead of bound.
			if (diagramView == null || diagramView.Disposing || diagramView.IsDisposed)
			{
				ClearEditCommandsBinding();
				return;
			}

			// The commands share the view's own Edit status objects, so their enabled state
			// follows the view.
			_editAdapter.CopyCommand.ButtonStatus = diagramView.Edit.Copy;
			_editAdapter.CutCommand.ButtonStatus = diagramView.Edit.Cut;
			_editAdapter.DeleteCommand.ButtonStatus = diagramView.Edit.Delete;
			_editAdapter.PasteCommand.ButtonStatus = diagramView.Edit.Paste;
		}

		/// <summary>
		/// 清除編輯命令與狀態的關聯。
		/// </summary>
		private void ClearEditCommandsBinding()
		{
			// This guard matters when the finalizer's Dispose runs, because no other condition is
			// checked here.
			if (_editAdapter == null)
			{
				return;
			}

			_editAdapter.CopyCommand.ButtonStatus = null;
			_editAdapter.CutCommand.ButtonStatus = null;
			_editAdapter.DeleteCommand.ButtonStatus = null;
			_editAdapter.PasteCommand.ButtonStatus = null;
		}

		/// <summary>
		/// 訂閱此適配器管理的 UI 事件。
		/// </summary>
		private void SubscribeUiEvents()
		{
			// Assumes _networkView is not null, unlike UnsubscribeUiEvents.
			_networkView.OnDiagramControlSelectionChanged += NetworkView_OnDiagramControlSelectionChanged;
		}

		/// <summary>
		/// 取消訂閱此適配器管理的 UI 事件。
		/// </summary>
		private void UnsubscribeUiEvents()
		{
			if (_networkView != null)
			{
				_networkView.OnDiagramControlSelectionChanged -= NetworkView_OnDiagramControlSelectionChanged;
			}
		}

		private void NetworkView_OnDiagramControlSelectionChanged()
		{
			// Does nothing if the caller never set OnDiagramControlSelectionChanged.
			OnDiagramControlSelectionChanged?.Invoke();
		}
	}
}
