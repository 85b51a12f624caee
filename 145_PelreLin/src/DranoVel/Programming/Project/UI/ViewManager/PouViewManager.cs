/*
 * Creates, caches and opens the editor views for program organization units (POUs), and moves the
 * cursor inside them. Each navigation request resolves a POU, refuses forever-locked ones, and
 * runs the password gate in checkPassword unless a related view is already open. It then fetches
 * or builds the view through GetProgrammingEditor, docks it, and runs the jump at once if the view
 * already existed, or on the view's first Loaded event otherwise. The requests are program
 * locations, error messages and trace-into calls. Removing a POU from any of the four project POU
 * lists closes its cached editor. A lazily filled cache of breakpoint position texts is cleared
 * when debug mode changes and trimmed when breakpoints are removed.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.CFCDevelopEditor;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.UI.Module.Pou;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VariableTableViewFactory = PelreLin.DranoVel.VariableTable.VariableTableViewFactory;


namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
	public partial class PouViewManager : IErrorMessageHandler, IDisposable
	{
		/// <summary>
		/// Maps a POU's GlobalId to its editor control. An entry is added when a view is built and
		/// removed when that view's model raises Closed, so a cache hit means the editor is still
		/// open.
		/// </summary>
		private ViewCacheSystem viewCache = new ViewCacheSystem();
		/// <summary>
		/// Held by GetProgrammingEditor so that the cache lookup and the build-configure-add of a
		/// new view happen as one step.
		/// </summary>
		private readonly object syncPouViewLock = new object();
		/// <summary>
		/// Set through GetNodeLayerName. Every editor's GetToolTip calls it with the POU's
		/// GlobalId, and while it is null the tooltip is null.
		/// </summary>
		private Func<Guid, object> getNodeLayerName;

		/// <summary>
		/// Services given to the constructor, plus motionProject, which only AppendMotionFunction
		/// sets. The view builders below read them.
		/// </summary>
		protected ProgrammingProjectFunction programmingFunction;
		protected MotionProject motionProject;
		protected AddressFunction addressFunction;
		protected LibraryFunction libraryFunction;
		protected InstructionWizardManager instructionWizardManager;
		protected IntelliSenseFunction intelliSenseFunction;
		/// <summary>
		/// Holds the project password, its length limits for the dialog and the once-per-session
		/// login flag that checkPassword reads and sets.
		/// </summary>
		PlcSecurityData securityData;

		/// <summary>
		/// Copied into the new-POU dialog and the function block properties dialog view models.
		/// </summary>
		public bool IsStandardProject { get; set; } = true;

		/// <summary>
		/// Subscribes to the program, function block, function and interface POU lists so removed
		/// POUs close their editors. It also subscribes to device property changes and breakpoint
		/// removals to keep the breakpoint description cache current. Dispose(true) removes exactly
		/// these six subscriptions.
		/// </summary>
		public PouViewManager(ProgrammingProjectFunction programmingFunction, AddressFunction addressFunction, PlcSecurityData securityData, LibraryFunction libraryFunction, IntelliSenseFunction intelliSenseFunction, InstructionWizardManager instructionWizardManager)
		{
			this.programmingFunction = programmingFunction;
			this.addressFunction = addressFunction;
			this.securityData = securityData;
			programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged += PouCollectionChanged;
			programmingFunction.ProgrammingProject.PouManager.GetFbPouList().CollectionChanged += PouCollectionChanged;
			programmingFunction.ProgrammingProject.PouManager.GetFunctionPouList().CollectionChanged += PouCollectionChanged;
			programmingFunction.ProgrammingProject.PouManager.GetInterfacePouList().CollectionChanged += PouCollectionChanged;
			programmingFunction.DeviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
			programmingFunction.DeviceInfoObject.BreakPointCollection.SourceItems.CollectionChanged += BreakPointCollection_CollectionChanged;
			this.libraryFunction = libraryFunction;
			this.intelliSenseFunction = intelliSenseFunction;
			this.instructionWizardManager = instructionWizardManager;
			// Must exist before GetPosDescriptionByProgramLocation or the breakpoint handler run,
			// because AddToBreakPointDescriptionCache and BreakPointCollection_CollectionChanged
			// use it without a null check.
			this.breakPointDescriptionCache = new HashSet<Tuple<ProgrammingLanguage, ProgramLocation, string[]>>();
		}

		/// <summary>
		/// Runs with disposing false, so no event handlers are touched from the finalizer; only the
		/// disposed flag is set.
		/// </summary>
		~PouViewManager()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		private bool _isDisposed;

		/// <summary>
		/// A second call returns at once. With disposing true the six constructor subscriptions are
		/// detached; the view cache and any open editors are left as they are.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (this._isDisposed) return;

			if (disposing)
			{
				programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().CollectionChanged -= PouCollectionChanged;
				programmingFunction.ProgrammingProject.PouManager.GetFbPouList().CollectionChanged -= PouCollectionChanged;
				programmingFunction.ProgrammingProject.PouManager.GetFunctionPouList().CollectionChanged -= PouCollectionChanged;
				programmingFunction.ProgrammingProject.PouManager.GetInterfacePouList().CollectionChanged -= PouCollectionChanged;
				programmingFunction.DeviceInfoObject.PropertyChanged -= DeviceInfoObject_PropertyChanged;
				programmingFunction.DeviceInfoObject.BreakPointCollection.SourceItems.CollectionChanged -= BreakPointCollection_CollectionChanged;
			}

			this._isDisposed = true;
		}


		/// <summary>
		/// Copied into every ST view model that GetStView builds.
		/// </summary>
		public bool CanShowNamespaceIntelliSense { get; set; }

		/// <summary>
		/// Passed only to the function block properties dialog.
		/// </summary>
		public ObservableCollection<AccessSpecifier> AccessSpecifierSupportList { get; set; }

		/// <summary>
		/// Write-only: the value is stored in getNodeLayerName and read by the GetToolTip lambdas
		/// assigned to every editor.
		/// </summary>
		public Func<Guid, object> GetNodeLayerName
		{
			set { this.getNodeLayerName = value; }
		}

        /// <summary>
        /// This and the two delegates below are handed unchanged to each variable table view model
        /// created here, for FBD, ST, C and CFC, including when they are null.
        /// </summary>
        public Action<List<VariableModel>> AddVariableToMonitorTableDelegate { get; set; }

        public Action<List<VariableModel>> AddVariableToDataTracerDelegate { get; set; }

        public Action<List<VariableModel>> AddVariableToDataLoggerDelegate { get; set; }


		/// <summary>
		/// Looks only at the cache and never builds a view. Callers read it before
		/// GetProgrammingEditor, because that call adds the entry.
		/// </summary>
		public bool CheckIsViewExisted(Guid id)
		{
			UserControl view;
			return viewCache.CheckIsInCache(id, out view);
		}

		/// <summary>
		/// Builds a text such as " Name &lt;kind&gt; (...) ..." for a breakpoint or program
		/// location. Position parts come from the breakpoint description cache. On a miss they come
		/// from the active document's view model, if it is the matching editor type, and are then
		/// cached. Only LD, ST and CFC produce text. Other languages, unresolved POUs and misses
		/// with no matching active editor give an empty string, or, for LD, a text without position
		/// parts.
		/// </summary>
		public string GetPosDescriptionByProgramLocation(ProgramLocation location)
		{
			POU pou = null;
			var result = false;
			// When the location carries a non-empty global id, that lookup is tried first;
			// otherwise the POU is looked up only by SourceName.
			if (location.SourceGlobalId != null && !location.SourceGlobalId.Equals(Guid.Empty))
			{
				result = programmingFunction.ProgrammingProject.PouManager.TryGetPouByGlobalId(location.SourceGlobalId, out pou);
				// The name fallback runs only for a plain POU reference: a non-empty SourceName
				// and an empty MemberName. A failed id lookup for a member location gives an empty
				// result.
				if ((!result) && ((location.SourceName != string.Empty) && (location.MemberName == string.Empty)))
				{
					result = programmingFunction.ProgrammingProject.TryGetPouByName(location.SourceName, out pou);
				}
			}
			else
			{
				result = programmingFunction.ProgrammingProject.TryGetPouByName(location.SourceName, out pou);
			}

			if (result)
			{
				switch (pou.CodeLanguage)
				{
					case ProgrammingLanguage.LD:
						var ldModuleName = "";
						var ldPos = "";
						// Only the currently active document can describe a position. If it is not
						// a ladder editor and the cache has nothing, module and position stay
						// empty.
						var ldvm = UIFrameworkManager.LayoutManager.CurrentDocument as LadderViewModel;
						string[] breakPointDescriptionCache;
						// A cached LD entry is used only when it holds exactly two parts, module
						// name then position; any other shape leaves both empty.
						if (TryGetBreakPointDescriptionCache(pou.CodeLanguage, location, out breakPointDescriptionCache))
						{
							if (breakPointDescriptionCache.Length == 2)
							{
								ldModuleName = breakPointDescriptionCache[0];
								ldPos = breakPointDescriptionCache[1];
							}
						}
						else if (ldvm != null)
						{
							// The module name comes back through ref and the position as the
							// return value. They are cached in that order, which is the order the
							// two-part read above expects.
							ldPos = ldvm.GetPosDescriptionByProgramLocation(location.MainLocation, location.SubLocation, ref ldModuleName);
							AddToBreakPointDescriptionCache(pou.CodeLanguage, location, ldModuleName, ldPos);
						}
						// For an inline block the block sequence follows the alias inside the
						// parentheses and the position trails. MainLocation is zero-based and
						// shown plus one, so MainLocation 2 with sequence 3 reads "(3, <alias> 3)
						// <position>".
						if (ldModuleName == ProgrammingSettingOption.Instance().InlineBlockAlias)
						{
							return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement")
							+ " " + "(" + (location.MainLocation + 1).ToString() + ", " + ldModuleName + " " + location.InlineBlockSequence.ToString() + ") " + ldPos;
						}
						// Ordinary elements read "(network, position) module", for example
						// MainLocation 0 with position p and module m gives "(1, p) m".
						return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement")
							+ " " + "(" + (location.MainLocation + 1).ToString() + ", " + ldPos + ") " + ldModuleName;
					case ProgrammingLanguage.FBD:
						break;
					case ProgrammingLanguage.ST:
						var stvm = UIFrameworkManager.LayoutManager.CurrentDocument as STViewModel;
						string[] stpos;
						// On a cache miss with no active ST editor, stpos stays null and the
						// method returns an empty string.
						if (!TryGetBreakPointDescriptionCache(pou.CodeLanguage, location, out stpos) && stvm != null)
						{
							stpos = stvm.GetPosDescriptionByProgramLocation(location);
							AddToBreakPointDescriptionCache(pou.CodeLanguage, location, stpos);
						}
						if (stpos != null && stpos.Length >0)
						{
							// ST shows MainLocation as it is, without the +1 used by LD and CFC,
							// followed by only the first description part.
							return " " + pou.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Line") + " " + "(" + location.MainLocation + ") " + stpos[0];
						}
						return "";
					case ProgrammingLanguage.LUA:
						break;
					case ProgrammingLanguage.SFC:
						break;
					case ProgrammingLanguage.CFC:
						var cfcvm = UIFrameworkManager.LayoutManager.CurrentDocument as CFCEditViewModel;
						string[] cfcpos;
						if (!TryGetBreakPointDescriptionCache(pou.CodeLanguage, location, out cfcpos) && cfcvm != null)
						{
							cfcpos = cfcvm.GetPosDescriptionByProgramLocation(location);
							AddToBreakPointDescriptionCache(pou.CodeLanguage, location, cfcpos);
						}
						var result2 = "";
						if (cfcpos != null && cfcpos.Length > 0)
						{
							// CFC shows the block number as MainLocation + 1 and the first part. A
							// non-empty second part is appended after the parentheses, e.g. parts
							// ["a","b"] at MainLocation 4 give "<block> (5, a) b".
							result2 = UIFrameworkManager.LanguageManager.GetString("PRG_CFC_Block") + " " + "(" + (location.MainLocation + 1).ToString() + ", " + cfcpos[0] + ")";
							if (cfcpos.Length > 1 && !string.IsNullOrEmpty(cfcpos[1]))
							{
								result2 = result2 + " " + cfcpos[1];
							}
						}
						if (!string.IsNullOrEmpty(result2))
						{
							return " " + pou.Name + " " + result2;
						}
						return "";
				}

			}
			return "";
		}

		/// <summary>
		/// Opens the POU named by the location and moves to the position. A location that names a
		/// member is ignored unless it points into a function block (Position.InFb); then the
		/// member's variable table row is selected instead of a code position. location.IsSuccess
		/// receives the docking result for LD, ST, C, SFC and CFC; FBD, IL, LUA and others change
		/// nothing.
		/// </summary>
		public void OpenEditorAtProgramLocation(ProgramLocation location)
		{
			if (!string.IsNullOrEmpty(location.MemberName) &&
			location.Position != Position.InFb) // for Tracein
			{
				return;
			}

			POU pou;
			if (programmingFunction.ProgrammingProject.TryGetPouByName(location.SourceName, out pou))
			{
				// Forever-locked POUs never open here, even if a view of them is already cached.
				if ((pou.ForeverLock))
				{
					return;
				}
				// The || short-circuits, so the password dialogs appear only when neither the POU
				// nor any of its methods, actions or transitions has an open view.
				if (this.CheckRelatedViewExist(pou) || this.checkPassword(pou))
				{
					// Must be read before GetProgrammingEditor adds the view to the cache. It
					// decides whether the jump can run now or must wait for the view's Loaded
					// event.
					var isViewExisted = CheckIsViewExisted(pou.GlobalId);

					switch (pou.CodeLanguage)
					{
						case (ProgrammingLanguage.LD):
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as LadderViewModel;
								vm.SetGotoPositionFlag(true,location.ClickSource);
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								vm.IsRunGotoposition = true;
								// The lambda captures pou, so the tooltip always asks
								// getNodeLayerName for this POU's GlobalId at the time it is
								// shown.
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								if (location.Position == Position.InFb)
								{
									// Expands the variable table pane when the editor allows it,
									// gives it focus and selects the row whose name is the
									// location's MemberName.
									RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
									{
										if (vm.CanVariableTableShow && !vm.IsExpanded)
										{
											vm.IsExpanded = true;
										}
										vm.FocusView = varView;
										varVm.TrySetCurrentRowByVarName(location.MemberName);
									};
									// An existing view gets the action at once. A new view gets it
									// on its first Loaded, and the second handler then removes it,
									// so later Loaded events, such as re-adding the panel to the
									// visual tree, do not repeat the jump.
									if (isViewExisted)
									{
										loadedAction?.Invoke(null, null);
									}
									else
									{
										view.Loaded += loadedAction;
										view.Loaded += delegate (object s, RoutedEventArgs e)
										{
											view.Loaded -= loadedAction;
										};
									}
								}
								else
								{
									// A missing StartLocation counts as 0. The rest of the
									// location is passed through as is, including whether the jump
									// targets a breakpoint.
									var start = location.StartLocation.HasValue ? location.StartLocation.Value : 0;
									vm.GotoPosition(location.MainLocation, location.SubLocation, start, location.TextOffset, location.TextLength, string.Empty, location.IsJumpToBreakPoint);
								}
								break;
							}
						case ProgrammingLanguage.FBD:
							break;
						case ProgrammingLanguage.ST:
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as STViewModel;
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								// The deferred action depends on the position kind: InFb selects
								// the member's variable row, and any other kind jumps to text by
								// line, offset and length.
								RoutedEventHandler loadedAction = null;
								if (location.Position == Position.InFb)
								{
									loadedAction = delegate (object s, RoutedEventArgs e)
									{
										if (vm.CanShowVariableTable && !vm.IsExpanded)
										{
											vm.IsExpanded = true;
										}
										vm.FocusView = varView;
										varVm.TrySetCurrentRowByVarName(location.MemberName);
									};
								}
								else
								{
									loadedAction = delegate (object s, RoutedEventArgs e)
									{
										vm.JumpToText(location.MainLocation, location.TextOffset, location.TextLength);
									};
								}
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								if (isViewExisted)
								{
									loadedAction?.Invoke(null, null);
								}
								else
								{
									view.Loaded += loadedAction;
									view.Loaded += delegate (object s, RoutedEventArgs e)
									{
										view.Loaded -= loadedAction;
									};
								}
							}
							break;
						case ProgrammingLanguage.C:
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as CViewModel;
								// C has no InFb branch and no Loaded wait: the text jump runs
								// right after docking, whether or not the view was new.
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								vm.JumpToText(location.MainLocation, location.TextOffset, location.TextLength);
							}
							break;
						case ProgrammingLanguage.SFC:
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as SFCViewModel;
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								if (location.Position == Position.InFb)
								{
									// The SFC item is selected synchronously first. The canvas's
									// selected item is then put into its lost-focus state before
									// the variable table takes focus in the deferred action.
									vm.GoToSFCItem(location.SubLocation);

									((((vm.SFCEditorView as SFCEditorView)
										.DataContext as SFCEditorViewModel)
										.SFCCanvasView as SFCCanvasView)
										.DataContext as SFCCanvasViewModel)
										.SetSelectItemLostFocus();

									RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
									{
										if (!vm.IsExpanded)
										{
											vm.IsExpanded = true;
										}
										vm.FocusView = varView;
										varVm.TrySetCurrentRowByVarName(location.MemberName);
									};
									if (isViewExisted)
									{
										loadedAction?.Invoke(null, null);
									}
									else
									{

										view.Loaded += loadedAction;
										view.Loaded += delegate (object s, RoutedEventArgs e)
										{
											view.Loaded -= loadedAction;
										};
									}
								}
								else
								{
									// Outside a function block the item jump is queued at
									// ContextIdle priority, so it runs after layout and rendering
									// of the docked panel.
									Application.Current.Dispatcher.BeginInvoke((Action)(() =>
									{
										vm.GoToSFCItem(location.SubLocation);
									}), DispatcherPriority.ContextIdle);
								}

							}
							break;
						case ProgrammingLanguage.CFC:
							{
								var view = GetProgrammingEditor(pou) as UserControl;
								var vm = view.DataContext as CFCEditViewModel;
								// If the view's data context is not a CFC view model, nothing is
								// docked and IsSuccess stays unchanged.
								if (vm != null)
								{
									var varView = vm.VariableTableView as VariableTableView;
									var varVm = varView.DataContext as VariableTableViewModel;
									vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
									location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);

									if (location.Position == Position.InFb)
									{
										RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
										{
											if (!vm.IsExpanded)
											{
												vm.IsExpanded = true;
											}
											vm.FocusView = varView;
											varVm.TrySetCurrentRowByVarName(location.MemberName);
										};
										if (isViewExisted)
										{
											loadedAction?.Invoke(null, null);
										}
										else
										{
											view.Loaded += loadedAction;
											view.Loaded += delegate (object s, RoutedEventArgs e)
											{
												view.Loaded -= loadedAction;
											};
										}
									}
									else
									{
										// Outside a function block the CFC editor jumps straight
										// to SubLocation without waiting for Loaded.
										vm.JumpToPosition(location.SubLocation,true);
									}
								}
							}
							break;
						case ProgrammingLanguage.IL:
						case ProgrammingLanguage.LUA:
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Opens the POU's editor and selects the named variable row. Unlike the other entry points
		/// there is no forever-lock or password check here. The variable table is resolved only for
		/// SFC, LD, ST and CFC. For other languages, or when any cast in the chain fails, vt stays
		/// null: the panel still opens but no row is selected.
		/// </summary>
		public void OpenEditorAtVariableTableRow(POU pou, string varName)
		{
			var isViewExisted = CheckIsViewExisted(pou.GlobalId);

			var view = GetProgrammingEditor(pou);
			if (view != null)
			{
				VariableTableViewModel vt = null;
				switch (pou.CodeLanguage)
				{
					case ProgrammingLanguage.SFC:
						vt = (((view.DataContext as SFCViewModel)?.VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
						break;
					case ProgrammingLanguage.LD:
						vt = (((view.DataContext as LadderViewModel)?.VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
						break;
					case ProgrammingLanguage.ST:
						vt = (((view.DataContext as STViewModel)?.VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
						break;
					case ProgrammingLanguage.CFC:
						vt = (((view.DataContext as CFCEditViewModel)?.VariableTableView as VariableTableView)?.DataContext) as VariableTableViewModel;
						break;
				}
				UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
				// As elsewhere, an already cached view is selected at once, and a new view on its
				// first Loaded only.
				if (isViewExisted)
				{
					vt?.TrySetCurrentRowByVarName(varName);
				}
				else
				{
					RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
					{
						vt?.TrySetCurrentRowByVarName(varName);
					};
					view.Loaded += loadedAction;
					view.Loaded += delegate (object s, RoutedEventArgs e)
					{
						view.Loaded -= loadedAction;
					};
				}
			}
		}

		/// <summary>
		/// Navigation is queued at Background priority, so it runs on the UI thread after pending
		/// higher-priority work such as input and rendering, even when the error arrives from
		/// another thread.
		/// </summary>
		public void HandleErrorMessage(ErrorMessage error)
		{
			System.Windows.Application.Current.Dispatcher.BeginInvoke(
				DispatcherPriority.Background,
				(Action)(() =>
				{
					ErrorMessageClick(error);
				}));
		}

		//確認pou對應的view是否有打開
		public bool CheckRelatedViewExist(POU pou)
		{
			//pou view檢查
			if (CheckIsViewExisted(pou.GlobalId))
			{
				// An open editor of the POU itself is enough.
				return true;
			}
			//function block method view檢查            
			if ((pou.PouType == PouType.FUNCTION_BLOCK || pou.PouType == PouType.INTERFACE) && pou.MethodManager != null)
			{
				// A function block or interface with a method manager counts as open when any
				// method view is open. Because of the else-if, such a POU never reaches the SFC
				// check even if it is written in SFC.
				foreach (var method in pou.MethodManager.MethodList)
				{
					if (programmingFunction.MethodViewManager.CheckIsViewExisted(method.GlobalId))
					{
						return true;
					}
				}
			}
			//program sfc的actiongroup or transition view檢查
			else if (pou.CodeLanguage == ProgrammingLanguage.SFC)
			{
				// For other SFC POUs, any open action or transition view counts as open.
				foreach (var action in pou.ActionManager.ActionList)
				{
					if (programmingFunction.SfcElementViewManager.CheckIsViewExisted(action.GlobalId))
					{
						return true;
					}
				}
				foreach (var transition in pou.TransitionManager.TransitionList)
				{
					if (programmingFunction.SfcElementViewManager.CheckIsViewExisted(transition.GlobalId))
					{
						return true;
					}
				}
			}            

			// False sends the callers on to checkPassword before opening.
			return false;
		}

		/// <summary>
		/// Warns that a compiled library object has no viewable source. The error-click and
		/// trace-into handlers call it when a namespace belongs to a compiled library.
		/// </summary>
		private void NodeDoubleClick()
		{
			string strMsg = UIFrameworkManager.LanguageManager.GetString("PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT");
			MessageBoxService.Show(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
		}

		/// <summary>
		/// Resolves the POU an error refers to and navigates to it. LocalVar errors select the
		/// variable table row by line. Other errors jump in the code: LD by network, block guid,
		/// line, offset and length; ST by line, offset and length; SFC by element guid; C by line
		/// and column; CFC through JumpToErrorPosition. FBD, IL, LUA and other languages only open
		/// the editor.
		/// </summary>
		private void ErrorMessageClick(ErrorMessage error)
		{
			POU pou = null;
			var n = error.Source;

			if (!string.IsNullOrEmpty(error.NameSpace))
			{
				// The lookup name becomes namespace-qualified, e.g. namespace "Lib" and source
				// "Fb1" give "Lib.Fb1".
				n = error.NameSpace + "." + error.Source;

				foreach (var item in this.programmingFunction.ProgrammingProject.LibraryManager.ProgrammingLibraryList)
				{
					// The namespace match ignores case. Only compiled libraries end in the
					// warning; other matching libraries continue to the name lookup.
					if (item.NameSpace.EqualsIgnoreCase(error.NameSpace) && item.IsCompiled)
					{
						NodeDoubleClick();
						return;
					}
				}
			}

			if (programmingFunction.ProgrammingProject.TryGetPouByName(n, out pou))
			{
				if ((pou.ForeverLock))
				{
					return;
				}
				if (this.CheckRelatedViewExist(pou) || this.checkPassword(pou))
				{
					// Read before any GetProgrammingEditor call below, since that call adds the
					// view to the cache.
					var isViewExisted = CheckIsViewExisted(pou.GlobalId);
					switch (pou.CodeLanguage)
					{
						case ProgrammingLanguage.LD:
							if (error.SourceType == SourceType.LocalVar)
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as LadderViewModel;
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
								{
									if (vm.CanVariableTableShow && !vm.IsExpanded)
									{
										vm.IsExpanded = true;
									}
									vm.FocusView = varView;
									varVm.SetCurrentRowByLine(error.Line.GetValueOrDefault());
								};
								if (isViewExisted)
								{
									loadedAction?.Invoke(null, null);
								}
								else
								{
									view.Loaded += loadedAction;
									view.Loaded += delegate (object s, RoutedEventArgs e)
									{
										view.Loaded -= loadedAction;
									};
								}
							}
							else if (CheckErrorCode(error))
							{
								ErrorCodeFunction(error, pou, error.Guid);
							}
							else
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as LadderViewModel;

								vm.IsRunGotoposition = true;
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								var net = error.Net.GetValueOrDefault();
								if (net < 0)
								{
									net = 0;
								}
								var start = error.Line.HasValue ? error.Line.Value : 0;
								var add = error.Offset.HasValue ? error.Offset.Value : 0;
								var amx = error.Length.HasValue ? error.Length.Value : 0;

								vm.GotoPosition(net, error.Guid, start, add, amx, error.Program);
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
							}
							break;
						case ProgrammingLanguage.ST:
							if (error.SourceType == SourceType.LocalVar)
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as STViewModel;
								var varView = vm.VariableTableView;
								var varVm = (vm.VariableTableView as VariableTableView).DataContext as VariableTableViewModel;
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
								{
									if (vm.CanShowVariableTable && !vm.IsExpanded)
									{
										vm.IsExpanded = true;
									}
									vm.FocusView = varView;
									varVm.SetCurrentRowByLine(error.Line.GetValueOrDefault());
								};
								if (isViewExisted)
								{
									loadedAction?.Invoke(null, null);
								}
								else
								{
									view.Loaded += loadedAction;
									view.Loaded += delegate (object s, RoutedEventArgs e)
									{
										view.Loaded -= loadedAction;
									};
								}
							}
							else
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as STViewModel;
								// When the error has no length, the view model supplies the length
								// of that line.
								var length = error.Length ?? vm.GetLength(error.Line.GetValueOrDefault());
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								vm.JumpToText(error.Line.GetValueOrDefault(), error.Offset.GetValueOrDefault(), length);
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
							}
							break;
						case ProgrammingLanguage.SFC:
							if (error.SourceType == SourceType.LocalVar)
							{
								var view = GetProgrammingEditor(pou) as UserControl;
								var vm = view.DataContext as SFCViewModel;
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
								{
									if (!vm.IsExpanded)
									{
										vm.IsExpanded = true;
									}
									vm.FocusView = varView;
									varVm.SetCurrentRowByLine(error.Line.GetValueOrDefault());
								};
								if (isViewExisted)
								{
									loadedAction?.Invoke(null, null);
								}
								else
								{
									view.Loaded += loadedAction;
									view.Loaded += delegate (object s, RoutedEventArgs e)
									{
										view.Loaded -= loadedAction;
									};
								}
							}
							else
							{
								var view = GetProgrammingEditor(pou) as UserControl;
								var vm = view.DataContext as SFCViewModel;
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								// SFC errors are located by the element guid rather than by line.
								vm.GoToSFCItem(error.Guid);

								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
							}
							break;
						case ProgrammingLanguage.C:
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as CViewModel;
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								// C errors jump by line and column rather than by offset and
								// length.
								vm.JumpToText(error.Line.GetValueOrDefault(), error.Column.GetValueOrDefault());
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
							}
							break;
						case ProgrammingLanguage.CFC:
							if (error.SourceType == SourceType.LocalVar)
							{
								var view = GetProgrammingEditor(pou);
								var vm = view.DataContext as CFCEditViewModel;
								var varView = vm.VariableTableView as VariableTableView;
								var varVm = varView.DataContext as VariableTableViewModel;
								vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
								RoutedEventHandler loadedAction = delegate (object s, RoutedEventArgs e)
								{
									if (vm.CanShowVariableTable && !vm.IsExpanded)
									{
										vm.IsExpanded = true;
									}
									vm.FocusView = varView;
									varVm.SetCurrentRowByLine(error.Line.GetValueOrDefault());
								};
								if (isViewExisted)
								{
									loadedAction?.Invoke(null, null);
								}
								else
								{
									view.Loaded += loadedAction;
									view.Loaded += delegate (object s, RoutedEventArgs e)
									{
										view.Loaded -= loadedAction;
									};
								}
							}
							else
							{
								var view = GetProgrammingEditor(pou) as UserControl;
								var vm = view.DataContext as CFCEditViewModel;
								if (vm != null)
								{
                                    UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);

                                    // The CFC view model reads the position it needs from the
                                    // error object itself.
                                    vm.JumpToErrorPosition(error);

                                    vm.GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
								}
							}
							break;
						case ProgrammingLanguage.FBD:
						case ProgrammingLanguage.IL:
						case ProgrammingLanguage.LUA:
						default:
							// These languages have no positioned jump, so OnProgrammingEditor only
							// opens the editor; it runs its own lock and access checks again.
							OnProgrammingEditor(pou);
							break;
					}
				}
			} 
		}

		/// <summary>
		/// True only for the exact code that ErrorCodeFunction handles; the comparison is exact and
		/// case-sensitive.
		/// </summary>
		public bool CheckErrorCode(ErrorMessage errorMessage)
		{
			var result = false;
			if (errorMessage.ErrorCode == "0500.0232")
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// For that one code, opens the ladder editor and then calls GotoNetworkNoOutputLine with
		/// the network, clamped to 0 or more, and the block id. Any other code does nothing.
		/// </summary>
		public void ErrorCodeFunction(ErrorMessage errorMessage, POU pou, Guid blockId)
		{
			if (errorMessage.ErrorCode == "0500.0232")
			{
				var view = GetProgrammingEditor(pou);
				var vm = view.DataContext as LadderViewModel;
				UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
				var net = errorMessage.Net.GetValueOrDefault();
				if (net < 0)
				{
					net = 0;
				}
				// The call is queued at Loaded priority, so it runs after the docking has been
				// processed rather than inside this call.
				Application.Current.Dispatcher.BeginInvoke(
				System.Windows.Threading.DispatcherPriority.Loaded,
				(Action)(() =>
				{
					vm.GotoNetworkNoOutputLine(net, blockId);
				}));
			}
		}

		/// <summary>
		/// Plain open with no cursor movement: lock check, view-or-password gate, then build and
		/// dock the editor while the loading indicator is shown.
		/// </summary>
		public virtual void OnProgrammingEditor(POU pou)
		{
			if(pou.ForeverLock)
			{
				return;
			}
			if (this.CheckRelatedViewExist(pou) || this.checkPassword(pou))
			{
				UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
				var view = GetProgrammingEditor(pou);
				(view.DataContext as DeviceDocumentPanelViewModel).GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
				UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
				UIFrameworkManager.LoadingDecoratorManager.Stop(null);
			}
		}


		public virtual void OnPopupNewProgView()
		{
			OnPopupNewPouView(PouType.PROGRAM);
		}

		public virtual void OnPopupNewFbView()
		{
			OnPopupNewPouView(PouType.FUNCTION_BLOCK);
		}

		public virtual void OnPopupNewFuncView()
		{
			OnPopupNewPouView(PouType.FUNCTION);
		}

		public virtual void OnPopupNewInterfaceView()
		{
			OnPopupNewPouView(PouType.INTERFACE);
		}

		/// <summary>
		/// Shows a modal dialog for creating a POU of the given type. Only the four known types set
		/// a title. When the dialog raises AddPou, the window closes and OnProgrammingEditor opens
		/// the new POU.
		/// </summary>
		public virtual void OnPopupNewPouView(PouType pouType)
		{
			var programmingView = new NewProgramView();

			var popUpWin = new PopupWindowView();

			if (pouType == PouType.PROGRAM)
			{
				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("PRG_NewProgram");
			}

			else if (pouType == PouType.FUNCTION_BLOCK)
			{
				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_FUNCTION_BLOCK");
			}

			else if (pouType == PouType.FUNCTION)
			{
				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_FUNCTION");
			}

			else if (pouType == PouType.INTERFACE)
			{
				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_INTERFACE");
			}

			popUpWin.CustomContent = programmingView;
			popUpWin.ResizeMode = ResizeMode.NoResize;

			popUpWin.SizeToContent = SizeToContent.WidthAndHeight;
			popUpWin.Owner = Application.Current.MainWindow;
			popUpWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			popUpWin.ShowIcon = false;
			// Task data is reloaded for the current UI culture before the view model that receives
			// the task manager is built.
			programmingFunction.TaskFileReader.ReloadTaskXMLByCulture(programmingFunction.ProgrammingProject.TaskManager, UIFrameworkManager.LanguageManager.CurrentCulture);
			var viewModel = new NewProgramViewModel(programmingFunction.PouOptionManager,
													programmingFunction.ProgrammingProject,
													programmingFunction.KeyWordManager,
													programmingFunction.TaskOptionManager,
													pouType,
													programmingFunction.VariableOptionManager);
			viewModel.DeviceInfoObject = programmingFunction?.DeviceInfoObject;
			viewModel.IsStandardProject = this.IsStandardProject;
			viewModel.IsSupportOOP = programmingFunction.PouOptionManager.IsSupportOOP;
			programmingView.DataContext = viewModel;

			// This close handler is attached before OnProgrammingEditor, so the dialog is gone
			// before the new editor opens or any password prompt shows.
			viewModel.AddPou += p =>
			{
				popUpWin.Close();
			};
			viewModel.Cancel += delegate (object s, EventArgs e)
			{
				popUpWin.Close();
			};
			viewModel.AddPou += this.OnProgrammingEditor;
			// Key presses on the window go to the view model, which decides what each key does.
			popUpWin.KeyDown += delegate (object s, System.Windows.Input.KeyEventArgs args)
			{
				viewModel.OnKeyDown(args);
			};
			// ShowDialog blocks until one of the handlers above closes the window.
			popUpWin.ShowDialog();
		}

		/// <summary>
		/// Modal properties dialog for a function block. Confirm and Cancel both close it, and
		/// PasswordFocuse moves keyboard focus to the password tab. Unlike
		/// OnPopupPouPropertiesView, it does not follow POU property changes or refresh the task
		/// view.
		/// </summary>
		public virtual void OnPopupFbPropertiesView(POU pou, PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibrary libPrjLibrary)
		{
			var propertiesView = new FbPropertiesView();

			var popUpWin = new PopupWindowView();

			popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
			popUpWin.CustomContent = propertiesView;
			popUpWin.ResizeMode = ResizeMode.NoResize;

			popUpWin.SizeToContent = SizeToContent.WidthAndHeight;
			popUpWin.Owner = Application.Current.MainWindow;
			popUpWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			popUpWin.ShowIcon = false;
			var viewModel = new PouPropertiesViewModel(pou, programmingFunction, libPrjLibrary);
			viewModel.IsStandardProject = this.IsStandardProject;
			viewModel.IsSupportOOP = programmingFunction.PouOptionManager.IsSupportOOP;
			viewModel.AccessSpecifierSupportList = AccessSpecifierSupportList;
			propertiesView.DataContext = viewModel;

			viewModel.Confirmed += delegate (object s, EventArgs e)
			{
				popUpWin.Close();
			};
			viewModel.Cancel += delegate (object s, EventArgs e)
			{
				popUpWin.Close();
			};
			viewModel.PasswordFocuse += delegate (object s, EventArgs e)
			{
				propertiesView.passwordTabItem.Focus();
			};
			popUpWin.KeyDown += delegate (object s, System.Windows.Input.KeyEventArgs args)
			{
				viewModel.OnKeyDown(args);
			};
			popUpWin.ShowDialog();
		}

		/// <summary>
		/// Modal properties dialog for a POU. While the dialog is open, the view model follows the
		/// POU's property changes; Confirm and Cancel detach that handler and close the window.
		/// When a task view manager exists, the view model can ask it to renew and reopen the task
		/// view.
		/// </summary>
		public virtual void OnPopupPouPropertiesView(POU pou, PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibrary libPrjLibrary)
		{
			var propertiesView = new PouPropertiesView();

			var popUpWin = new PopupWindowView();

			popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
			popUpWin.CustomContent = propertiesView;
			popUpWin.ResizeMode = ResizeMode.NoResize;

			popUpWin.SizeToContent = SizeToContent.WidthAndHeight;
			popUpWin.Owner = Application.Current.MainWindow;
			popUpWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			popUpWin.ShowIcon = false;

			var viewModel = new PouPropertiesViewModel(pou, programmingFunction, libPrjLibrary);
			if (programmingFunction?.TaskViewManager != null)
			{
				// Assigned, then combined, so raising RenewTaskView runs RenewTaskView and then
				// OnTaskManager.
				viewModel.RenewTaskView = programmingFunction.TaskViewManager.RenewTaskView;
				viewModel.RenewTaskView += programmingFunction.TaskViewManager.OnTaskManager;
			}			
			propertiesView.DataContext = viewModel;

			pou.PropertyChanged += viewModel.OnPouPropertyChanged;

			viewModel.Confirmed += delegate (object s, EventArgs e)
			{
				pou.PropertyChanged -= viewModel.OnPouPropertyChanged;
				popUpWin.Close();
			};
			viewModel.Cancel += delegate (object s, EventArgs e)
			{
				pou.PropertyChanged -= viewModel.OnPouPropertyChanged;
				popUpWin.Close();
			};
			viewModel.PasswordFocuse += delegate (object s, EventArgs e)
			{
				propertiesView.passwordTabItem.Focus();
			};
			popUpWin.KeyDown += delegate (object s, System.Windows.Input.KeyEventArgs args)
			{
				viewModel.OnKeyDown(args);
			};
			popUpWin.ShowDialog();
		}

		/// <summary>
		/// Empties the view cache, so the next GetProgrammingEditor for any POU builds a new view.
		/// </summary>
		public void CloseAllView()
		{
			this.viewCache.ClearCache();
		}

		/// <summary>
		/// Returns the cached view for the POU's GlobalId, or builds one by language, all under
		/// syncPouViewLock. A new view is wired so that its Closed event drops the cache entry. It
		/// is given device info and the POU as its editable object, a namespace and a display name,
		/// and is then added to the cache.
		/// </summary>
		protected virtual UserControl GetProgrammingEditor(POU pou, bool IsGotoPosition = false)
		{
			UserControl view = null;
			lock (this.syncPouViewLock)
			{
				if (this.viewCache.CheckIsInCache(pou.GlobalId, out view))
				{
					return view;
				}
				switch (pou.CodeLanguage)
				{
					case ProgrammingLanguage.LD:
						view = GetLadderView(pou);
						break;
					case ProgrammingLanguage.FBD:
						view = GetFbdView(pou);
						break;
					case ProgrammingLanguage.SFC:
						view = GetSfcView(pou);
						break;
					case ProgrammingLanguage.ST:
						view = GetStView(pou);
						break;
					case ProgrammingLanguage.CFC:
						// Only the extended CFC worksheet type gets an editor.
						if (pou.CodeWorkSheet is global::SolsaVel.Programming.CFC.CFCWorkSheetEx)
						{
							view = GetCfcEditView(pou);
						}
						break;
					case ProgrammingLanguage.IL:
						view = GetIlView(pou);
						break;
					case ProgrammingLanguage.MSM:
						view = GetMsmView(pou);
						break;
					case ProgrammingLanguage.LUA:
						view = GetLuaView(pou);
						break;
					case ProgrammingLanguage.C:
						view = GetCView(pou);
						break;
				}
				// Every language view is expected to carry a DeviceDocumentPanelViewModel. Its
				// Closed event removes the cache entry, so the next open after closing builds a
				// fresh view.
				var vm = view.DataContext as DeviceDocumentPanelViewModel;
				vm.Closed += delegate (object s, EventArgs e)
				{
					this.viewCache.RemoveFromCache(pou.GlobalId);
				};
				vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
				vm.EditableObject = pou;
				// No namespace is shown when the POU uses none. Read-only POUs show their
				// namespace. Otherwise the namespace is shown only when the LD editor offers the
				// function input graph tool. In both showing cases a namespace starting with the
				// dummy prefix is replaced by an empty one.
				if (!pou.IsUsedNameSpace)
				{
					vm.NameSpace = string.Empty;
				}
				else if (pou.IsReadOnly)
				{
					vm.NameSpace = pou.NameSpace.StartsWith(DummyNameSpace.DummyNameSpacePre) ? string.Empty : pou.NameSpace;
				}
				else if (!programmingFunction.LdEditorOption.OnIsToolExisted(LDToolPattern.FUNCTION_INPUT_GRAPH))
				{
					vm.NameSpace = string.Empty;
				}
				else
				{
					vm.NameSpace = pou.NameSpace.StartsWith(DummyNameSpace.DummyNameSpacePre) ? string.Empty : pou.NameSpace;
				}
				// Library POUs get a suffix with the localized library tab title and the version.
				// Version "1.2" on "Fb1" gives "Fb1  [<title> 1.2]", with two spaces before the
				// bracket.
				if (!string.IsNullOrEmpty(pou.LibraryVersionInfo))
				{
					var PostFix = string.Format("  [{0} " + pou.LibraryVersionInfo + "]", UIFrameworkManager.LanguageManager.GetString("PRG_LIB_LIBRARY_MANAGER_TAB_TITLE"));
					vm.DisplayName = pou.Name + PostFix;
				}
				// The language builders already add the view under the same id; this add follows
				// the configuration above while the lock is still held.
				this.viewCache.AddIntoCache(pou.GlobalId, view);
			}
			return view;
		}


		/// <summary>
		/// Joins the instance path from prefix and instance name, e.g. "Main" and "fb1" give
		/// "Main.fb1". If an instance exists at that path, its editor is opened through the FB
		/// instance view manager and the path is stored on the opened view's model.
		/// </summary>
		protected void OnTraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName)
		{
			string FBInstancePrefix = FBInstancePrefixPath + "." + FBinstanceName;
			this.programmingFunction.ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(FBInstancePrefix, out FbInstance fbInstance);
			if (fbInstance != null)
			{
				var view = programmingFunction.FbInstanceViewManager.OnProgrammingEditorInfo(fbInstance, FBname);
				if (view != null)
				{
					this.SyncFBInstancePrefix(view, FBInstancePrefix);
				}
			}
		}

		/// <summary>
		/// An FB name with exactly two dot-separated parts whose first part matches a compiled
		/// library namespace (ignoring case) shows the no-source warning. "Lib.Timer" is checked;
		/// "A.B.C" has three parts and skips the check. Otherwise the FB POU is looked up by its
		/// full name and opened.
		/// </summary>
		protected void OnTraceIntoFBHandler(string FBname)
		{//FB name is NameSpace.FB
			if (FBname.Contains('.'))
			{
				var split = FBname.Split('.');
				if (split.Length == 2)
				{
					foreach (var item in this.programmingFunction.ProgrammingProject.LibraryManager.ProgrammingLibraryList)
					{
						if (item.NameSpace.EqualsIgnoreCase(split[0]) && item.IsCompiled)
						{
							NodeDoubleClick();
							return;
						}
					}
				}
			}
			this.programmingFunction.ProgrammingProject.TryGetFbPouByName(FBname, out POU pou);
			if (pou != null)
			{
				// Opening goes through the project function's PouViewManager rather than this
				// instance directly.
				this.programmingFunction.PouViewManager.OnProgrammingEditor(pou);
			}
		}

		/// <summary>
		/// Same flow as OnTraceIntoFBHandler, but looks the name up among function POUs.
		/// </summary>
		protected void OnTraceIntoFnHandler(string FNname)
		{//FN name is NameSpace.FN
			if (FNname.Contains('.'))
			{
				var split = FNname.Split('.');
				if(split.Length == 2)
				{
					foreach (var item in this.programmingFunction.ProgrammingProject.LibraryManager.ProgrammingLibraryList)
					{
						if (item.NameSpace.EqualsIgnoreCase(split[0]) && item.IsCompiled)
						{
							NodeDoubleClick();
							return;
						}
					}
				}
				
			}
			this.programmingFunction.ProgrammingProject.TryGetFuncPouByName(FNname, out POU pou);
			if (pou != null)
			{
				this.programmingFunction.PouViewManager.OnProgrammingEditor(pou);
			}
		}

		/// <summary>
		/// Only view models that implement IPouEditor receive the instance path; others are left
		/// unchanged.
		/// </summary>
		private void SyncFBInstancePrefix(UserControl view, string FBInstancePrefix)
		{
			if (view.DataContext is IPouEditor viewModel)
			{
				viewModel.FBInstancePrefix = FBInstancePrefix;
			}
		}

		/// <summary>
		/// Builds and caches an FBD view and attaches a variable table for the POU with the three
		/// forwarding delegates. FBD gets no add-symbol view.
		/// </summary>
		protected virtual UserControl GetFbdView(POU pou)
		{
			var view = new Module.GraphEditor.FBDView();
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as FBDViewModel;

			// Each editor gets its own variable table built from the POU and the project-wide
			// managers; the ST variant passes an owner type as an extra last argument.
			var varView = VariableTableViewFactory.Create(
								   programmingFunction.IsLibraryProject,
								   programmingFunction.VariableOptionManager,
								   programmingFunction.ProgrammingProject.PouManager,
								   programmingFunction.ProgrammingProject.DutManager,
								   addressFunction.AddressManager,
								   pou,
								   programmingFunction.VarTypeChecker,
								   programmingFunction.ProgrammingProjectFileReader.VariableReader,
								   programmingFunction.KeyWordManager,
								   programmingFunction.DeviceInfoObject,
								   programmingFunction.ProgrammingProject.GlobalVarManager,
								   programmingFunction.CsvImportManager,
								   programmingFunction.ProjectNotifyCenter,
								   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
								   programmingFunction.ProgrammingProject.LibraryManager,
								   programmingFunction.ProgrammingProject,
								   programmingFunction.AllocationUnitList,
                                   programmingFunction.VarAddressManager,
                                   programmingFunction.ProgrammingProject.VarSubCmtManager);
			
			vm.VariableTableView = varView;
			var varVm = varView.DataContext as VariableTableViewModel;
            varVm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            varVm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            varVm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;

            return view;
		}

		/// <summary>
		/// Builds an inline ST editor for a code block inside another POU; every other language
		/// returns null. A temporary function block POU is made from the interface, named after its
		/// variable worksheet and given an empty ST worksheet. InlineSTOwner must be a POU, since
		/// its type and read-only flag are read through a cast.
		/// </summary>
		public UserControl GetInlineView(ProgrammingLanguage codeLanguage, PouInterface pouInterface, object InlineSTOwner = null)
		{
			UserControl view = null;
			switch (codeLanguage)
			{
				case ProgrammingLanguage.LD:
					break;
				case ProgrammingLanguage.FBD:
					break;
				case ProgrammingLanguage.SFC:
					break;
				case ProgrammingLanguage.ST:
					{
						// The temporary POU takes its name from the interface's variable
						// worksheet.
						string pouName = pouInterface.GetVarWorkSheet().Name;
						var newPou = new POU(pouName, PouType.FUNCTION_BLOCK, new Body(new STWorkSheet()), pouInterface);
						POU oriPou = null;
						if ((InlineSTOwner as POU).PouType == PouType.FUNCTION_BLOCK && (InlineSTOwner as POU).IsReadOnly)
						{
							POU lib = InlineSTOwner as POU;
							// A read-only function block owner is looked up by its qualified name,
							// e.g. namespace "Lib" and name "Fb1" give "Lib.Fb1"; a blank
							// namespace gives just "Fb1".
							string libName = string.IsNullOrWhiteSpace(lib.NameSpace)? lib.Name : (lib.NameSpace + "." + lib.Name);
							if(programmingFunction?.ProgrammingProject.TryGetPouByName(libName, out oriPou)?? false)
							{
								// The temporary POU takes the real POU's GlobalId, so ContentId
								// and the tooltip lookup refer to the real POU.
								newPou.GlobalId = oriPou.GlobalId;
							}
						}
						else if (programmingFunction?.ProgrammingProject?.TryGetPouByName(pouName, out oriPou) == true)
						{
							newPou.GlobalId = oriPou.GlobalId;
						}
						// Passing true for isShowLeftDiff selects the diff view path in GetStView,
						// which is not cached. The owner's POU type goes to the variable table and
						// add-symbol factories.
						view = GetStView(newPou, ((InlineSTOwner as POU).PouType), true);
						(view as STView).IsInlineEditor = true;
						(view as STView).CanDrop = false;
						var vm = view.DataContext as STViewModel;
						// The inline editor shows no variable table of its own and inherits
						// read-only from its owner.
						vm.CanShowVariableTable = false;
						vm.IsInlineST = true;
						vm.InlineSTOwner = InlineSTOwner;
						vm.IsReadOnly = (InlineSTOwner as POU).IsReadOnly;
						// IoC.Get resolves SetRegisterManager from the container; each inline view
						// built adds one more subscription.
						vm.SetRegisterPaneEvent += IoC.Get<SetRegisterManager>().OnSetRegisterPane;
						break;
					}
				case ProgrammingLanguage.IL:
					break;
				case ProgrammingLanguage.LUA:
					break;
				case ProgrammingLanguage.CFC:
					break;
				case ProgrammingLanguage.MSM:
					break;
				case ProgrammingLanguage.C:
					break;
				default:
					break;
			}
			return view;
		}

		/// <summary>
		/// Builds and configures an ST editor. When isShowLeftDiff has a value, the view is a diff
		/// view with its own tooltip and event handler and is not cached. Otherwise it is a normal
		/// STView cached under the POU's GlobalId. Events are attached only after PouOrDut and the
		/// device info are set, and online status and breakpoints are synced last.
		/// </summary>
		public virtual UserControl GetStView(POU pou, Nullable<PouType> ownerType = null, bool? isShowLeftDiff = null)
		{
			UserControl view = null;
			if (isShowLeftDiff.HasValue)
			{
				// The flag's value is passed to the diff view's constructor; the diff-specific
				// tooltip and event handling are set before the common setup below.
				view = new STDiffView(programmingFunction.KeyWordManager, isShowLeftDiff);
				(view.DataContext as STViewModel).GetToolTip = () => (getNodeLayerName?.Invoke(pou.GlobalId));
				(view.DataContext as STViewModel).EventHandlerController = new DiffEventHandler(view as STDiffView);
			}
			else
			{
				view = new STView(programmingFunction.KeyWordManager);
				this.viewCache.AddIntoCache(pou.GlobalId, view);
			}
			var vm = view.DataContext as STViewModel;
			// Only ever turns read-only on; a writable POU keeps the view model's default.
			if (pou.IsReadOnly)
			{
				vm.IsReadOnly = true;
			}
			vm.CanShowNamespaceIntelliSense = CanShowNamespaceIntelliSense;
			// The worksheet is cast; a POU whose worksheet is not ST gives a null worksheet here.
			vm.TextWorkSheet = pou.CodeWorkSheet as STWorkSheet;

			vm.PouOrDut = pou;
			vm.ContentId = pou.GlobalId;
			// Without a POU interface, the local variable worksheet is null and no duplicate-name
			// checker is set.
			vm.LocalVarWorkSheet = pou?.PouInterface?.GetVarWorkSheet();

			if (pou?.PouInterface != null)
			{
				vm.CheckLocalVariableNameDuplicated = pou.CheckVarNameDuplicated;
			}
			vm.ProgrammingProject = programmingFunction.ProgrammingProject;
			vm.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
			vm.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
			vm.IntelliSenseFunction = intelliSenseFunction;
			
			vm.AddressManager = this.addressFunction.AddressManager;
			vm.AddressCommentManager = this.addressFunction.AddressCommentManager;
			vm.VarAddressManager = programmingFunction.VarAddressManager;
			vm.LibraryFunction = libraryFunction;
			vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
			var varView = VariableTableViewFactory.Create(
						   programmingFunction.IsLibraryProject,
								   programmingFunction.VariableOptionManager,
								   programmingFunction.ProgrammingProject.PouManager,
								   programmingFunction.ProgrammingProject.DutManager,
								   addressFunction.AddressManager,
								   pou,
								   programmingFunction.VarTypeChecker,
								   programmingFunction.ProgrammingProjectFileReader.VariableReader,
								   programmingFunction.KeyWordManager,
								   programmingFunction.DeviceInfoObject,
								   programmingFunction.ProgrammingProject.GlobalVarManager,
								   programmingFunction.CsvImportManager,
								   programmingFunction.ProjectNotifyCenter,
								   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
								   programmingFunction.ProgrammingProject.LibraryManager,
								   programmingFunction.ProgrammingProject,
								   programmingFunction.AllocationUnitList,
				programmingFunction.VarAddressManager,
				programmingFunction.ProgrammingProject.VarSubCmtManager,
								   ownerType);
			// The variable table is created with the optional owner type, so inline views built
			// for a function block owner pass that type on.
			vm.VariableTableView = varView;
			var varVm = varView.DataContext as VariableTableViewModel;
            varVm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            varVm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            varVm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;
            vm.AddSymbolView = AddSymbolViewFactory.Create(programmingFunction.VariableOptionManager,
																   programmingFunction.ProgrammingProject.PouManager,
																   programmingFunction.ProgrammingProject.DutManager,
																   addressFunction.AddressManager,
																   pou,
																   programmingFunction.VarTypeChecker,
																   programmingFunction.KeyWordManager,
																   programmingFunction.ProgrammingProject.GlobalVarManager,
																   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
																   programmingFunction.ProgrammingProject.LibraryManager,
																   programmingFunction.ProgrammingProject,
																   programmingFunction.VarAddressManager,
																   ownerType);
			vm.InstructionWizardManager = this.instructionWizardManager;
			vm.HighSpeedCounterOperator.HighSpeedCounterDialog = programmingFunction.ExtraToolManager.GetHighSpeedCounterDialog();
			// Must follow the PouOrDut and DeviceInfoObject assignments, because the attach step
			// subscribes to the POU and registers with the device's monitor adaptor.
			StViewModel_AttachEvents(vm);
			// Help requests from the editor pass the library name to the library manager.
			vm.ShowHelpEvent += libName =>
			{
				this.libraryFunction.ProgrammingLibraryManager.ShowHelp(libName);
			};
			// Runs last, once device info and events are in place, so the editor starts with the
			// current online and breakpoint state.
			vm?.SyncOnlineStatus();
			vm?.ReloadBreakPointAndSetDebugIcon();
			return view;
		}

		/// <summary>
		/// Registers the view model as a monitor observer when a monitor adaptor exists, forwards
		/// POU property changes, and routes go-to requests to the managers held by
		/// programmingFunction. Disposal of the view model runs the matching detach, so the
		/// adaptor, the POU and those managers stop holding it.
		/// </summary>
		protected virtual void StViewModel_AttachEvents(STViewModel vm)
		{
			vm?.DeviceInfoObject?.MonitorAdaptor?.RegisterObserver(vm);

			(vm.PouOrDut as POU).PropertyChanged += vm.PouOrDut_PropertyChanged;
			// These handlers point at programmingFunction.PouViewManager, not necessarily at this
			// instance.
			vm.InvokeFbPouViewEvent += this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
			vm.InvokeFbInstanceViewEvent += this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
			vm.GoToGlobalVariableTableEvent += this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;

			vm.GoToPouDefinitionEvent += this.programmingFunction.PouViewManager.OnProgrammingEditor;
			if(programmingFunction?.DutViewManager != null) vm.GoToDutDefinitionEvent += this.programmingFunction.DutViewManager.OnOpenDutEditor;
			vm.OnDisposedEvent += () =>
			{

				StViewModel_DetachEvents(vm);
			};
		}
		/// <summary>
		/// Undoes each subscription made by StViewModel_AttachEvents, so that step and this one
		/// must be changed together.
		/// </summary>
		protected virtual void StViewModel_DetachEvents(STViewModel vm)
		{
				vm?.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(vm);

				(vm.PouOrDut as POU).PropertyChanged -= vm.PouOrDut_PropertyChanged;
				vm.InvokeFbPouViewEvent -= this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
				vm.InvokeFbInstanceViewEvent -= this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
				vm.GoToGlobalVariableTableEvent -= this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;

				vm.GoToPouDefinitionEvent -= this.programmingFunction.PouViewManager.OnProgrammingEditor;
				if (programmingFunction?.DutViewManager != null) vm.GoToDutDefinitionEvent -= this.programmingFunction.DutViewManager.OnOpenDutEditor;				
		}

		/// <summary>
		/// Builds and caches a C editor wired like GetStView, minus read-only handling, namespace
		/// IntelliSense, instruction wizard, high-speed counter and help.
		/// </summary>
		public virtual UserControl GetCView(POU pou)
		{
			UserControl view = new CView(programmingFunction.KeyWordManager);
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as CViewModel;
			vm.TextWorkSheet = pou.CodeWorkSheet as TextWorkSheet;
			vm.PouOrDut = pou;
			vm.ContentId = pou.GlobalId;
			vm.LocalVarWorkSheet = pou?.PouInterface?.GetVarWorkSheet();

			if (pou?.PouInterface != null)
			{
				vm.CheckLocalVariableNameDuplicated = pou.CheckVarNameDuplicated;
			}
			vm.ProgrammingProject = programmingFunction.ProgrammingProject;
			vm.ProjectReader = programmingFunction.ProgrammingProjectFileReader;
			vm.ProjectNotifyCenter = programmingFunction.ProjectNotifyCenter;
			vm.IntelliSenseFunction = intelliSenseFunction;
			vm.AddressManager = this.addressFunction.AddressManager;
			vm.AddressCommentManager = this.addressFunction.AddressCommentManager;
			vm.VarAddressManager = programmingFunction.VarAddressManager;
			vm.LibraryFunction = libraryFunction;
			vm.DeviceInfoObject = programmingFunction.DeviceInfoObject;
			var varView = VariableTableViewFactory.Create(
						   programmingFunction.IsLibraryProject,
								   programmingFunction.VariableOptionManager,
								   programmingFunction.ProgrammingProject.PouManager,
								   programmingFunction.ProgrammingProject.DutManager,
								   addressFunction.AddressManager,
								   pou,
								   programmingFunction.VarTypeChecker,
								   programmingFunction.ProgrammingProjectFileReader.VariableReader,
								   programmingFunction.KeyWordManager,
								   programmingFunction.DeviceInfoObject,
								   programmingFunction.ProgrammingProject.GlobalVarManager,
								   programmingFunction.CsvImportManager,
								   programmingFunction.ProjectNotifyCenter,
								   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
								   programmingFunction.ProgrammingProject.LibraryManager,
								   programmingFunction.ProgrammingProject,
								   programmingFunction.AllocationUnitList,
				programmingFunction.VarAddressManager,
				programmingFunction.ProgrammingProject.VarSubCmtManager);
			vm.VariableTableView = varView;
			var varVm = varView.DataContext as VariableTableViewModel;
            varVm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            varVm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            varVm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;
            vm.AddSymbolView = AddSymbolViewFactory.Create(programmingFunction.VariableOptionManager,
																   programmingFunction.ProgrammingProject.PouManager,
																   programmingFunction.ProgrammingProject.DutManager,
																   addressFunction.AddressManager,
																   pou,
																   programmingFunction.VarTypeChecker,
																   programmingFunction.KeyWordManager,
																   programmingFunction.ProgrammingProject.GlobalVarManager,
																   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
																   programmingFunction.ProgrammingProject.LibraryManager,
																   programmingFunction.ProgrammingProject,
																   programmingFunction.VarAddressManager);
			
			// Attached after PouOrDut and DeviceInfoObject are set, for the same reason as in
			// GetStView.
			this.CViewModel_AttachEvents(vm);
			vm?.SyncOnlineStatus();
			vm?.ReloadBreakPointAndSetDebugIcon();
			return view;
		}

		/// <summary>
		/// C counterpart of StViewModel_AttachEvents; disposal of the view model runs
		/// CViewModel_DetachEvents.
		/// </summary>
		protected void CViewModel_AttachEvents(CViewModel vm)
		{
			vm?.DeviceInfoObject?.MonitorAdaptor?.RegisterObserver(vm);

			(vm.PouOrDut as POU).PropertyChanged += vm.PouOrDut_PropertyChanged;
			vm.InvokeFbPouViewEvent += this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
			vm.InvokeFbInstanceViewEvent += this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
			vm.GoToGlobalVariableTableEvent += this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;

			vm.GoToPouDefinitionEvent += this.programmingFunction.PouViewManager.OnProgrammingEditor;
			if (programmingFunction?.DutViewManager != null) vm.GoToDutDefinitionEvent += this.programmingFunction.DutViewManager.OnOpenDutEditor;
			vm.OnDisposedEvent += () =>
			{
				CViewModel_DetachEvents(vm);
			};
			vm.GoToPouDefinitionEvent += this.programmingFunction.PouViewManager.OnProgrammingEditor;
		}

		/// <summary>
		/// Removes the subscriptions made in CViewModel_AttachEvents.
		/// </summary>
		private void CViewModel_DetachEvents(CViewModel vm)
		{
			vm?.DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(vm);

			(vm.PouOrDut as POU).PropertyChanged -= vm.PouOrDut_PropertyChanged;
			vm.InvokeFbPouViewEvent -= this.programmingFunction.PouViewManager.OpenEditorAtProgramLocation;
			vm.InvokeFbInstanceViewEvent -= this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
			vm.GoToGlobalVariableTableEvent -= this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;

			vm.GoToPouDefinitionEvent -= this.programmingFunction.PouViewManager.OnProgrammingEditor;
			if (programmingFunction?.DutViewManager != null) vm.GoToDutDefinitionEvent -= this.programmingFunction.DutViewManager.OnOpenDutEditor;
		}


		/// <summary>
		/// Builds and caches a CFC editor for the extended CFC worksheet; any other worksheet type
		/// returns null. All services, the variable table and the add-symbol view are assigned
		/// before Init, and BindingControls runs last.
		/// </summary>
		protected virtual UserControl GetCfcEditView(POU pou)
		{
			global::SolsaVel.Programming.CFC.CFCWorkSheetEx workSheet = pou.CodeWorkSheet as global::SolsaVel.Programming.CFC.CFCWorkSheetEx;
			if (workSheet == null)
			{
				return null;
			}
			CfcEditView view = new CfcEditView(workSheet);
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as CFCEditViewModel;
			vm.Pou = pou;
			vm.ContentId = pou.GlobalId;
			vm.Project = this.programmingFunction.ProgrammingProject;
			vm.ProjectReader = this.programmingFunction.ProgrammingProjectFileReader;
			vm.AddressManager = this.addressFunction.AddressManager;
			vm.AddressCommentManager = this.addressFunction.AddressCommentManager;
			vm.VarAddressManager = programmingFunction.VarAddressManager;
			vm.VariableOptionManager = programmingFunction.VariableOptionManager;
			vm.LibraryFunction = this.libraryFunction;
			// If there is no extra tool manager, the high-speed counter dialog is null.
			vm.HighSpeedCounterDialog = programmingFunction.ExtraToolManager?.GetHighSpeedCounterDialog();
			vm.InstructionWizardManager = this.instructionWizardManager;
			vm.IntelliSenseFunction = intelliSenseFunction;
			vm.DeviceInfoObject = this.programmingFunction.DeviceInfoObject;

			var varView = VariableTableViewFactory.Create(
						   programmingFunction.IsLibraryProject,
								   programmingFunction.VariableOptionManager,
								   programmingFunction.ProgrammingProject.PouManager,
								   programmingFunction.ProgrammingProject.DutManager,
								   addressFunction.AddressManager,
								   pou,
								   programmingFunction.VarTypeChecker,
								   programmingFunction.ProgrammingProjectFileReader.VariableReader,
								   programmingFunction.KeyWordManager,
								   programmingFunction.DeviceInfoObject,
								   programmingFunction.ProgrammingProject.GlobalVarManager,
								   programmingFunction.CsvImportManager,
								   programmingFunction.ProjectNotifyCenter,
								   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
								   programmingFunction.ProgrammingProject.LibraryManager,
								   programmingFunction.ProgrammingProject,
								   programmingFunction.AllocationUnitList,
				programmingFunction.VarAddressManager,
				programmingFunction.ProgrammingProject.VarSubCmtManager);
			vm.VariableTableView = varView;
			var varVm = varView.DataContext as VariableTableViewModel;
            varVm.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            varVm.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            varVm.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;

            var addSymbolView = AddSymbolViewFactory.Create(programmingFunction.VariableOptionManager,
																   programmingFunction.ProgrammingProject.PouManager,
																   programmingFunction.ProgrammingProject.DutManager,
																   addressFunction.AddressManager,
																   pou,
																   programmingFunction.VarTypeChecker,
																   programmingFunction.KeyWordManager,
																   programmingFunction.ProgrammingProject.GlobalVarManager,
																   programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
																   programmingFunction.ProgrammingProject.LibraryManager,
																   programmingFunction.ProgrammingProject,
																   programmingFunction.VarAddressManager);
			vm.AddSymbolView = addSymbolView;
			// Init is called only after every dependency above has been assigned.
			vm.Init();
			vm.GoToPouDefinitionEvent += this.programmingFunction.PouViewManager.OnProgrammingEditor;
			vm.InvokeFbInstanceViewEvent += this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
			vm.GoToGlobalVariableTableEvent += this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
			// On disposal the device info is cleared first, then the three navigation handlers
			// attached just above are removed.
			vm.OnDisposedEvent += () =>
			{
				vm.DeviceInfoObject = null;
				vm.GoToPouDefinitionEvent -= this.programmingFunction.PouViewManager.OnProgrammingEditor;
				vm.InvokeFbInstanceViewEvent -= this.programmingFunction.FbInstanceViewManager.OpenEditorAtProgramLocation;
				vm.GoToGlobalVariableTableEvent -= this.programmingFunction.GlobalVarViewManager.OnGlobalVarEditor;
			};
			// Control bindings are made only after the view model is fully initialized.
			view.BindingControls();
			return view;
		}

		/// <summary>
		/// IL, LUA and MSM views are only created and cached. Their setup is the common part done
		/// by GetProgrammingEditor.
		/// </summary>
		protected virtual UserControl GetIlView(POU pou)
		{
			ILView view = new ILView();
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as ILViewModel;
			return view;
		}
		protected virtual UserControl GetLuaView(POU pou)
		{
			LUAView view = new LUAView();
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as LUAViewModel;
			return view;
		}
		protected virtual UserControl GetMsmView(POU pou)
		{
			MSMView view = new MSMView();
			this.viewCache.AddIntoCache(pou.GlobalId, view);
			var vm = view.DataContext as MSMViewModel;
			return view;
		}
		#region Pou List Event Handling Function
		/// <summary>
		/// Only Remove actions are handled; Add, Replace, Move and Reset leave the cache unchanged.
		/// Each removed POU that has a cached view has its view model closed. Through the Closed
		/// handler from GetProgrammingEditor, that also drops the cache entry.
		/// </summary>
		protected virtual void PouCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{

				foreach (POU pou in e.OldItems)
				{
					UserControl view = null;
					if (this.viewCache.CheckIsInCache(pou.GlobalId, out view))
					{
						(view.DataContext as DocumentPanelViewModel).Close();
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Runs two gates in order and returns whether the editor may open. The project password is
		/// asked only while a project password exists and no login has succeeded yet; success sets
		/// IsProjectLoginOnce so later calls skip it. The POU password is then asked every time the
		/// POU has one, and only if the project gate passed. With neither password, the result is
		/// true without any dialog.
		/// </summary>
		private bool checkPassword(POU pou)
		{
			if ((pou.ForeverLock))
			{
				return false;
			}
			bool isOpeningEditor = true;

			if (securityData.HasProjectPassword && !securityData.IsProjectLoginOnce)
			{
				var passwordmview = new PasswordDialogView();
				// The project dialog's length limits come from the security entry keyed "SEC_Pwd".
				int pwFieldLength = securityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
				int pwFieldMaxLength = securityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;

				var passwordVM = new PasswordDialogViewModel(pwFieldLength, pwFieldMaxLength);
				passwordmview.DataContext = passwordVM;
				var popUpWin = new PopupWindowView();

				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
				popUpWin.CustomContent = passwordmview;
				popUpWin.SizeToContent = SizeToContent.WidthAndHeight;
				popUpWin.Owner = Application.Current.MainWindow;
				popUpWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				popUpWin.ShowIcon = false;
				popUpWin.ResizeMode = ResizeMode.NoResize;

				//check input password
				passwordVM.ValidatePassword = delegate (string pw)
				{
					return pw.CompareTo(securityData.ProjectPassword) == 0;
				};

				//close window
				passwordVM.Closed = popUpWin.Close;
				// Only an OK result passes. Cancel or closing the window sets isOpeningEditor to
				// false, which also skips the POU gate below.
				popUpWin.Closed += delegate (object s, EventArgs e)
				{
					if (passwordVM.DialogResult == MessageBoxResult.OK)
					{
						securityData.IsProjectLoginOnce = true;
					}
					else
					{
						isOpeningEditor = false;
					}
				};
				// ShowDialog blocks until the window closes and its Closed handler has run, so
				// isOpeningEditor is final before it is read below.
				popUpWin.ShowDialog();
			}

			if (isOpeningEditor && pou.SecurityInfo.HasPassword)
			{
				var passwordmview = new PasswordDialogView();

				// POU password dialogs use fixed limits of 4 to 16 characters rather than the
				// project security settings.
				var passwordVM = new PasswordDialogViewModel(4, 16);
				passwordmview.DataContext = passwordVM;
				var popUpWin = new PopupWindowView();

				popUpWin.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
				popUpWin.CustomContent = passwordmview;
				popUpWin.Width = 300;
				popUpWin.SizeToContent = SizeToContent.Height;
				popUpWin.Owner = Application.Current.MainWindow;
				popUpWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				popUpWin.ShowIcon = false;
				popUpWin.ResizeMode = ResizeMode.NoResize;

				//check input password
				passwordVM.ValidatePassword = delegate (string pw)
				{
					return pw.CompareTo(pou.SecurityInfo.Password) == 0;
				};

				//close window
				passwordVM.Closed = popUpWin.Close;
				popUpWin.Closed += delegate (object s, EventArgs e)
				{
					// Any result other than OK refuses the open. No success is recorded, so the
					// POU password is asked again next time.
					if (passwordVM.DialogResult != MessageBoxResult.OK)
					{
						isOpeningEditor = false;
					}
				};
				popUpWin.ShowDialog();
			}
			return isOpeningEditor;
		}

		/// <summary>
		/// Stores the motion project; the constructor leaves motionProject null until this is
		/// called.
		/// </summary>
		public void AppendMotionFunction(MotionProject motionProject)
		{
			this.motionProject = motionProject;
		}

		#region BreakPoint Description Cache
		/// <summary>
		/// Each entry holds a language, a location and its description parts. Lookups scan it
		/// linearly and match locations with IsSameDebugLoction, not with set equality.
		/// </summary>
		HashSet<Tuple<ProgrammingLanguage, ProgramLocation, string[]>> breakPointDescriptionCache;
		/// <summary>
		/// Switching debug mode in either direction empties the whole description cache.
		/// </summary>
		void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(DeviceInfoObject.IsDebugMode)))
			{
				this.ClearBreakPointDescriptionCache();
			}
		}

		/// <summary>
		/// For each removed breakpoint, the first entry with a matching location is dropped,
		/// whatever its language; other changes to the collection are ignored.
		/// </summary>
		void BreakPointCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (BreakPointItem item in e.OldItems)
				{
					var diff = this.breakPointDescriptionCache.FirstOrDefault(x => x.Item2.IsSameDebugLoction(item.ProgramLocation));
					if (diff != null)
					{
						this.breakPointDescriptionCache.Remove(diff);
					}
				}
			}
		}

		private void ClearBreakPointDescriptionCache()
		{
			this.breakPointDescriptionCache?.Clear();
		}

		/// <summary>
		/// params lets LD pass module and position as two strings while ST and CFC pass the array
		/// from their view model. A null array from the view model is stored as is, and a later hit
		/// then yields null parts, which the callers turn into an empty text.
		/// </summary>
		private void AddToBreakPointDescriptionCache(ProgrammingLanguage type, ProgramLocation location, params string[] descriptionCache)
		{
			this.breakPointDescriptionCache.Add(new Tuple<ProgrammingLanguage, ProgramLocation, string[]>(type, location, descriptionCache));
		}

		/// <summary>
		/// Returns the parts of the first entry with the same language and a location that
		/// IsSameDebugLoction matches; otherwise returns false with null parts. A hit may still
		/// carry null or short parts, so callers check length before reading.
		/// </summary>
		private bool TryGetBreakPointDescriptionCache(ProgrammingLanguage type, ProgramLocation location, out string[] descriptionCache)
		{
			descriptionCache = null;
			if (this.breakPointDescriptionCache != null && this.breakPointDescriptionCache.Count > 0)
			{
				foreach (var data in this.breakPointDescriptionCache)
				{
					if (data != null)
					{
						if (data.Item1 == type)
						{
							if (data != null)
							{
								if (data.Item2?.IsSameDebugLoction(location) == true)
								{
									descriptionCache = data.Item3;
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
		#endregion
	}
}
