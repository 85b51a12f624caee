/*
 * Backs the comparison toolbar of a ladder editor: each lazily created ICommand property runs a
 * private handler that asks Utilities.GetHitType for an insert-in-front hit type on the active
 * editor's object and passes a localized instruction name to OnCompareCommand. OnCompareCommand
 * accepts only names equal to the localized text of a fixed set of keys. When a handler is
 * subscribed to OnDragDropInsertComparisonCommandEvent, it stores the name in TootipCompare,
 * raises the event and swaps the toolbar icon. OnCompareOption replays the stored name, so the
 * main button repeats the last inserted comparison unless the online mode blocks it. The canvas
 * view model and online mode are fetched through constructor-supplied delegates on every use, and
 * OnClosed drops all event subscribers.
 */
using System;
using System.Text;
using System.Windows.Media;
using System.Windows.Input;

using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;
using System.Windows;
using System.Linq.Expressions;
namespace PelreLin.DranoVel.Programming.LadderEditor
{
    /// <summary>
    /// View model for the comparison toolbar; it builds no ladder elements itself and only forwards
    /// instruction names, hit types and block IDs to whoever subscribes to its insert event.
    /// </summary>
    public class LadderEditorVMCommandFunction : UIViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// Called on every read of the LadderCanvasVM property, so the view in use at call time is
        /// picked up rather than the one present at construction.
        /// </summary>
        private Func<object> getLadderCanvasView;
        /// <summary>
        /// Called on every read of OnlineMode; the value is never cached, so a change of online
        /// state takes effect on the next command.
        /// </summary>
        private Func<Model.ProgrammingDef.ONLINE_MODE> getOnlineStatus;
        /// <summary>
        /// Backing fields for the command properties below; each stays null until its property is
        /// first read, then holds the single command instance for that property.
        /// </summary>
        private ICommand _compareOptionCommand;
        private ICommand _compareAndCommand;
        private ICommand _compareOrCommand;
        private ICommand _compareXorCommand;
        private ICommand _compareDAndCommand;
        private ICommand _compareDOrCommand;
        private ICommand _compareDXorCommand;
        private ICommand _logicEqualCommand;
        private ICommand _logicMoreThanCommand;
        private ICommand _logicLessThanCommand;
        private ICommand _logicNotEqualCommand;
        private ICommand _logicMoreThanEqualCommand;
        private ICommand _logicLessThanEqualCommand;
        private ICommand _logicDEqualCommand;
        private ICommand _logicDMoreThanCommand;
        private ICommand _logicDLessThanCommand;
        private ICommand _logicDNotEqualCommand;
        private ICommand _logicDMoreThanEqualCommand;
        private ICommand _logicDLessThanEqualCommand;
        private ICommand _LogicBCommand;
        private ICommand _LogicBICommand;
        private ICommand _LogicDBCommand;
        private ICommand _LogicDBICommand;
        private ICommand _logicFEqualCommand;
        private ICommand _logicFMoreThanCommand;
        private ICommand _logicFLessThanCommand;
        private ICommand _logicFNotEqualCommand;
        private ICommand _logicFMoreThanEqualCommand;
        private ICommand _logicFLessThanEqualCommand;
        private ICommand _logicDFEqualCommand;
        private ICommand _logicDFMoreThanCommand;
        private ICommand _logicDFLessThanCommand;
        private ICommand _logicDFNotEqualCommand;
        private ICommand _logicDFMoreThanEqualCommand;
        private ICommand _logicDFLessThanEqualCommand;
        private ICommand _logicStringEqualCommand;
        private ICommand _logicStringMoreThanCommand;
        private ICommand _logicStringLessThanCommand;
        private ICommand _logicStringNotEqualCommand;
        private ICommand _logicStringMoreThanEqualCommand;
        private ICommand _logicStringLessThanEqualCommand;
        private ICommand _logicNEDCommand;
        private ICommand _logicPEDCommand;
        private ICommand _logicATMRCommand;
        private ICommand _logicATMRHCommand;
        private ICommand _logicATMRMCommand;
        private ICommand _logicZEqualCommand;
        private ICommand _logicZMoreThanCommand;
        private ICommand _logicZLessThanCommand;
        private ICommand _logicZNotEqualCommand;
        private ICommand _logicZMoreThanEqualCommand;
        private ICommand _logicZLessThanEqualCommand;
        private ICommand _logicDZEqualCommand;
        private ICommand _logicDZMoreThanCommand;
        private ICommand _logicDZLessThanCommand;
        private ICommand _logicDZNotEqualCommand;
        private ICommand _logicDZMoreThanEqualCommand;
        private ICommand _logicDZLessThanEqualCommand;
        #endregion

        #region Public Events
        //----------public event----------
        public event DragDropInsertCommandHandler OnDragDropInsertComparisonCommandEvent;
        /// <summary>
        /// Reports how many delegates are attached to the insert event, for example 2 after two
        /// handlers subscribe, and 0 once OnClosed has cleared the event.
        /// </summary>
        public int DragDropInsertComparisonCommandCount {
            get {
                // A null event means no subscribers; GetInvocationList would throw on null, so
                // this check must come first.
                if (this.OnDragDropInsertComparisonCommandEvent == null)
                    return 0;
                else
                    return this.OnDragDropInsertComparisonCommandEvent.GetInvocationList().Length;
            }
        }
        /// <summary>
        /// Starts as the localized text for the PRG_AND key, so before any comparison has been
        /// inserted OnCompareOption replays the AND instruction.
        /// </summary>
        object tootipCompare = UIFrameworkManager.LanguageManager.GetString("PRG_AND");
        /// <summary>
        /// Initial icon matches the initial AND tooltip; OnCompareCommand replaces this field with
        /// a new BitmapImage on each successful insert.
        /// </summary>
        ImageSource iconCompare = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AND.ico"));
        #endregion

        #region Constructor
        /// <summary>
        /// Both delegates are stored unchecked; passing null only fails later, when OnlineMode or
        /// LadderCanvasVM is first read.
        /// </summary>
        public LadderEditorVMCommandFunction(Func<object> getLadderCanvasView, Func<Model.ProgrammingDef.ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }
        #endregion
       
        #region Public Functions
        /// <summary>
        /// Releases nothing itself; subscriber cleanup lives in OnClosed.
        /// </summary>
        public void Dispose()
        {
        }


        /// <summary>
        /// Setting the event to null detaches every subscriber at once, so later commands still
        /// return true from OnCompareCommand but raise nothing and leave the tooltip and icon
        /// unchanged.
        /// </summary>
        public void OnClosed()
        {
            this.OnDragDropInsertComparisonCommandEvent = null;
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Each read invokes the online-status delegate again; OnCompareOption reads it up to three
        /// times in one condition.
        /// </summary>
        private Model.ProgrammingDef.ONLINE_MODE OnlineMode {
            get {
                return this.getOnlineStatus();
            }
        }

        /// <summary>
        /// The view is cast with as, so a view that is not a LadderCanvasView gives null and
        /// reading DataContext then throws NullReferenceException; a DataContext of another type
        /// makes this property return null.
        /// </summary>
        private LadderCanvasVM LadderCanvasVM {
            get {
                return (this.getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM;
            }
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Compare Toolbar功能操作状态刷新
        /// </summary>
        public Boolean CompareOperationEnabled
        {
            get
            {
                // Value lives in the base class's property store keyed by this expression; the
                // only write in this code is the false set by OnCompareOption when the online mode
                // blocks it.
                return GetProperty(() => CompareOperationEnabled);
            }
            set
            {               
                // SetProperty is the base-class path for storing the value and is expected to
                // notify bindings; nothing here sets the flag back to true.
                SetProperty(() => CompareOperationEnabled, value);               
            }
        }


        /// <summary>
        /// Holds the last instruction name sent to subscribers; OnCompareOption converts it with
        /// ToString and feeds it back into OnCompareCommand.
        /// </summary>
        public object TootipCompare {
            get {
                return tootipCompare;
            }
            set {
                // Assigning raises PropertyChanged so a bound tooltip refreshes immediately.
                this.tootipCompare = value;
                this.RaisePropertyChanged("TootipCompare");
            }
        }

        /// <summary>
        /// Read-only for bindings; OnCompareCommand writes the backing field directly and raises
        /// IconCompare change itself.
        /// </summary>
        public ImageSource IconCompare {
            get {
                return this.iconCompare;
            }
        }
        #endregion

        #region MVVM Property

        /// <summary>
        /// Main toolbar button; runs the parameterless OnCompareOption, which checks the online
        /// mode and then replays the stored instruction name.
        /// </summary>
        public ICommand CompareOptionCommand {
            get {
                return this._compareOptionCommand ?? (this._compareOptionCommand = DelegateCommandFactory.Create(() => OnCompareOption(), true));
            }
        }

        /// <summary>
        /// Created once on first read through the null-coalescing assignment; later reads return
        /// the same command object.
        /// </summary>
        public ICommand CompareAndCommand {
            get {
                return this._compareAndCommand ?? (this._compareAndCommand = DelegateCommandFactory.Create(() => OnCompareAndCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created like the other command properties; inserts the PRG_OR instruction.
        /// </summary>
        public ICommand CompareOrCommand {
            get {
                return this._compareOrCommand ?? (this._compareOrCommand = DelegateCommandFactory.Create(() => OnCompareOrCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; inserts the PRG_XOR instruction, which takes the fallback icon in
        /// OnCompareCommand.
        /// </summary>
        public ICommand CompareXorCommand {
            get {
                return this._compareXorCommand ?? (this._compareXorCommand = DelegateCommandFactory.Create(() => OnCompareXorCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; inserts the PRG_DAND instruction, which shares the AND icon.
        /// </summary>
        public ICommand CompareDAndCommand {
            get {
                return this._compareDAndCommand ?? (this._compareDAndCommand = DelegateCommandFactory.Create(() => OnCompareDAndCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; inserts the PRG_DOR instruction, which shares the OR icon.
        /// </summary>
        public ICommand CompareDOrCommand {
            get {
                return this._compareDOrCommand ?? (this._compareDOrCommand = DelegateCommandFactory.Create(() => OnCompareDOrCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; inserts the PRG_DXOR instruction, which takes the fallback icon.
        /// </summary>
        public ICommand CompareDXorCommand {
            get {
                return this._compareDXorCommand ?? (this._compareDXorCommand = DelegateCommandFactory.Create(() => OnCompareDXorCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_Logic_ comparison commands; all of them take the fallback icon.
        /// </summary>
        public ICommand LogicEqualCommand {
            get {
                return this._logicEqualCommand ?? (this._logicEqualCommand = DelegateCommandFactory.Create(() => OnLogicEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_MORE_THAN handler.
        /// </summary>
        public ICommand LogicMoreThanCommand {
            get {
                return this._logicMoreThanCommand ?? (this._logicMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_LESS_THAN handler.
        /// </summary>
        public ICommand LogicLessThanCommand {
            get {
                return this._logicLessThanCommand ?? (this._logicLessThanCommand = DelegateCommandFactory.Create(() => OnLogicLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicNotEqualCommand {
            get {
                return this._logicNotEqualCommand ?? (this._logicNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicMoreThanEqualCommand {
            get {
                return this._logicMoreThanEqualCommand ?? (this._logicMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicLessThanEqualCommand {
            get {
                return this._logicLessThanEqualCommand ?? (this._logicLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_D_ comparison group; each member is cached in its own field after the
        /// first read.
        /// </summary>
        public ICommand LogicDEqualCommand {
            get {
                return this._logicDEqualCommand ?? (this._logicDEqualCommand = DelegateCommandFactory.Create(() => OnLogicDEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_D_MORE_THAN handler.
        /// </summary>
        public ICommand LogicDMoreThanCommand {
            get {
                return this._logicDMoreThanCommand ?? (this._logicDMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicDMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_D_LESS_THAN handler.
        /// </summary>
        public ICommand LogicDLessThanCommand {
            get {
                return this._logicDLessThanCommand ?? (this._logicDLessThanCommand = DelegateCommandFactory.Create(() => OnLogicDLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_D_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicDNotEqualCommand {
            get {
                return this._logicDNotEqualCommand ?? (this._logicDNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicDNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_D_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDMoreThanEqualCommand {
            get {
                return this._logicDMoreThanEqualCommand ?? (this._logicDMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_D_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDLessThanEqualCommand {
            get {
                return this._logicDLessThanEqualCommand ?? (this._logicDLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_B handler.
        /// </summary>
        public ICommand LogicBCommand {
            get {
                return this._LogicBCommand ?? (this._LogicBCommand = DelegateCommandFactory.Create(() => OnLogicBCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_BI handler.
        /// </summary>
        public ICommand LogicBICommand {
            get {
                return this._LogicBICommand ?? (this._LogicBICommand = DelegateCommandFactory.Create(() => OnLogicBICommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_DB handler.
        /// </summary>
        public ICommand LogicDBCommand {
            get {
                return this._LogicDBCommand ?? (this._LogicDBCommand = DelegateCommandFactory.Create(() => OnLogicDBCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Logic_DBI handler.
        /// </summary>
        public ICommand LogicDBICommand {
            get {
                return this._LogicDBICommand ?? (this._LogicDBICommand = DelegateCommandFactory.Create(() => OnLogicDBICommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_F_ comparison group.
        /// </summary>
        public ICommand LogicFEqualCommand {
            get {
                return this._logicFEqualCommand ?? (this._logicFEqualCommand = DelegateCommandFactory.Create(() => OnLogicFEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_F_MORE_THAN handler.
        /// </summary>
        public ICommand LogicFMoreThanCommand {
            get {
                return this._logicFMoreThanCommand ?? (this._logicFMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicFMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_F_LESS_THAN handler.
        /// </summary>
        public ICommand LogicFLessThanCommand {
            get {
                return this._logicFLessThanCommand ?? (this._logicFLessThanCommand = DelegateCommandFactory.Create(() => OnLogicFLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_F_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicFNotEqualCommand {
            get {
                return this._logicFNotEqualCommand ?? (this._logicFNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicFNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_F_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicFMoreThanEqualCommand {
            get {
                return this._logicFMoreThanEqualCommand ?? (this._logicFMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicFMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_F_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicFLessThanEqualCommand {
            get {
                return this._logicFLessThanEqualCommand ?? (this._logicFLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicFLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_DF_ comparison group.
        /// </summary>
        public ICommand LogicDFEqualCommand {
            get {
                return this._logicDFEqualCommand ?? (this._logicDFEqualCommand = DelegateCommandFactory.Create(() => OnLogicDFEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DF_MORE_THAN handler.
        /// </summary>
        public ICommand LogicDFMoreThanCommand {
            get {
                return this._logicDFMoreThanCommand ?? (this._logicDFMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicDFMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DF_LESS_THAN handler.
        /// </summary>
        public ICommand LogicDFLessThanCommand {
            get {
                return this._logicDFLessThanCommand ?? (this._logicDFLessThanCommand = DelegateCommandFactory.Create(() => OnLogicDFLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DF_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicDFNotEqualCommand {
            get {
                return this._logicDFNotEqualCommand ?? (this._logicDFNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicDFNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DF_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDFMoreThanEqualCommand {
            get {
                return this._logicDFMoreThanEqualCommand ?? (this._logicDFMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDFMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DF_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDFLessThanEqualCommand {
            get {
                return this._logicDFLessThanEqualCommand ?? (this._logicDFLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDFLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_STRING_ comparison group.
        /// </summary>
        public ICommand LogicStringEqualCommand {
            get {
                return this._logicStringEqualCommand ?? (this._logicStringEqualCommand = DelegateCommandFactory.Create(() => OnLogicStringEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_STRING_MORE_THAN handler.
        /// </summary>
        public ICommand LogicStringMoreThanCommand {
            get {
                return this._logicStringMoreThanCommand ?? (this._logicStringMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicStringMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_STRING_LESS_THAN handler.
        /// </summary>
        public ICommand LogicStringLessThanCommand {
            get {
                return this._logicStringLessThanCommand ?? (this._logicStringLessThanCommand = DelegateCommandFactory.Create(() => OnLogicStringLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_STRING_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicStringNotEqualCommand {
            get {
                return this._logicStringNotEqualCommand ?? (this._logicStringNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicStringNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_STRING_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicStringMoreThanEqualCommand {
            get {
                return this._logicStringMoreThanEqualCommand ?? (this._logicStringMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicStringMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_STRING_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicStringLessThanEqualCommand {
            get {
                return this._logicStringLessThanEqualCommand ?? (this._logicStringLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicStringLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_NED handler.
        /// </summary>
        public ICommand LogicNEDCommand {
            get {
                return this._logicNEDCommand ?? (this._logicNEDCommand = DelegateCommandFactory.Create(() => OnLogicNEDCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_PED handler.
        /// </summary>
        public ICommand LogicPEDCommand {
            get {
                return this._logicPEDCommand ?? (this._logicPEDCommand = DelegateCommandFactory.Create(() => OnLogicPEDCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the plain PRG_ATMR handler.
        /// </summary>
        public ICommand LogicATMRCommand {
            get {
                return this._logicATMRCommand ?? (this._logicATMRCommand = DelegateCommandFactory.Create(() => OnLogicATMRCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; its handler appends "H" to the PRG_ATMR text.
        /// </summary>
        public ICommand LogicATMRHCommand {
            get {
                return this._logicATMRHCommand ?? (this._logicATMRHCommand = DelegateCommandFactory.Create(() => OnLogicATMRHCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; its handler appends "M" to the PRG_ATMR text.
        /// </summary>
        public ICommand LogicATMRMCommand {
            get {
                return this._logicATMRMCommand ?? (this._logicATMRMCommand = DelegateCommandFactory.Create(() => OnLogicATMRMCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_Z_ comparison group.
        /// </summary>
        public ICommand LogicZEqualCommand {
            get {
                return this._logicZEqualCommand ?? (this._logicZEqualCommand = DelegateCommandFactory.Create(() => OnLogicZEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Z_MORE_THAN handler.
        /// </summary>
        public ICommand LogicZMoreThanCommand {
            get {
                return this._logicZMoreThanCommand ?? (this._logicZMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicZMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Z_LESS_THAN handler.
        /// </summary>
        public ICommand LogicZLessThanCommand {
            get {
                return this._logicZLessThanCommand ?? (this._logicZLessThanCommand = DelegateCommandFactory.Create(() => OnLogicZLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Z_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicZNotEqualCommand {
            get {
                return this._logicZNotEqualCommand ?? (this._logicZNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicZNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Z_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicZMoreThanEqualCommand {
            get {
                return this._logicZMoreThanEqualCommand ?? (this._logicZMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicZMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_Z_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicZLessThanEqualCommand {
            get {
                return this._logicZLessThanEqualCommand ?? (this._logicZLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicZLessThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// First of the PRG_DZ_ comparison group, the last group in the list.
        /// </summary>
        public ICommand LogicDZEqualCommand {
            get {
                return this._logicDZEqualCommand ?? (this._logicDZEqualCommand = DelegateCommandFactory.Create(() => OnLogicDZEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DZ_MORE_THAN handler.
        /// </summary>
        public ICommand LogicDZMoreThanCommand {
            get {
                return this._logicDZMoreThanCommand ?? (this._logicDZMoreThanCommand = DelegateCommandFactory.Create(() => OnLogicDZMoreThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DZ_LESS_THAN handler.
        /// </summary>
        public ICommand LogicDZLessThanCommand {
            get {
                return this._logicDZLessThanCommand ?? (this._logicDZLessThanCommand = DelegateCommandFactory.Create(() => OnLogicDZLessThanCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DZ_NOT_EQUAL handler.
        /// </summary>
        public ICommand LogicDZNotEqualCommand {
            get {
                return this._logicDZNotEqualCommand ?? (this._logicDZNotEqualCommand = DelegateCommandFactory.Create(() => OnLogicDZNotEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DZ_MORE_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDZMoreThanEqualCommand {
            get {
                return this._logicDZMoreThanEqualCommand ?? (this._logicDZMoreThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDZMoreThanEqualCommand(), true));
            }
        }

        /// <summary>
        /// Lazily created; bound to the PRG_DZ_LESS_THAN_OR_EQUAL handler.
        /// </summary>
        public ICommand LogicDZLessThanEqualCommand {
            get {
                return this._logicDZLessThanEqualCommand ?? (this._logicDZLessThanEqualCommand = DelegateCommandFactory.Create(() => OnLogicDZLessThanEqualCommand(), true));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Passes the question straight to the current canvas view model, so it goes through the
        /// same view cast as every other canvas access.
        /// </summary>
        public bool IsFocusOnNetworkOnly() {
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }

        /// <summary>
        /// Parameterless entry used by the main toolbar button; it supplies the HIT_ON hit type and
        /// block 0 instead of computing a position from the active editor.
        /// </summary>
        public void OnCompareOption() {
            // In the MODE, EDITOR or POUMONITORING online states the button is disabled and
            // nothing is inserted; any other state falls through to the replay.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE || OnlineMode == ProgrammingDef.ONLINE_MODE.EDITOR || OnlineMode == ProgrammingDef.ONLINE_MODE.POUMONITORING) {
                // Disabling here takes effect through the binding; this code never re-enables the
                // flag.
                CompareOperationEnabled = false;
                return;
            }

            // Example: after a PRG_OR insert, TootipCompare holds the OR text, so this call sends
            // the OR instruction again with HIT_ON and block 0.
            OnCompareOption(HIT_TYPE.HIT_ON, 0);
        }

        /// <summary>
        /// Also callable from outside with an explicit hit type and target block, for example from
        /// a drop onto a specific block.
        /// </summary>
        public void OnCompareOption(HIT_TYPE hitType, long targetBlockID = 0) {

            #region 与或非 交换逻辑按钮
            // A null TootipCompare throws here; if the stored text no longer equals any current
            // localized name, OnCompareCommand returns false and nothing happens.
            OnCompareCommand(TootipCompare.ToString(), hitType, targetBlockID);
            #endregion
        }

        /// <summary>
        /// Handlers below share one shape: the hit type for inserting in front of the active
        /// editor's object, then a localized instruction name, with target block 0. A null
        /// ActiveEditor throws before anything is sent.
        /// </summary>
        private void OnCompareAndCommand() {
           
            // The insert direction is fixed to front for every toolbar command; only the active
            // object's type changes the result.
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // PRG_AND matches the guard in OnCompareCommand and, with subscribers, selects the AND
            // icon; the bool result is ignored here and in every handler below.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_AND"), DropPos);
 
        }

        /// <summary>
        /// Follows the shared handler shape; PRG_OR selects the OR icon.
        /// </summary>
        private void OnCompareOrCommand() {
  
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // Same text as the OR branch test in OnCompareCommand, so the icon switches to the OR
            // image.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_OR"), DropPos);
        }

        /// <summary>
        /// Follows the shared handler shape with the PRG_XOR name.
        /// </summary>
        private void OnCompareXorCommand() {
   
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);
               
            // XOR is in neither icon branch, so it gets the fallback icon.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_XOR"), DropPos);

        }

        /// <summary>
        /// Follows the shared handler shape with the PRG_DAND name.
        /// </summary>
        private void OnCompareDAndCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // PRG_DAND is tested alongside PRG_AND, so it shows the AND icon.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DAND"), DropPos);
        }

        /// <summary>
        /// Follows the shared handler shape with the PRG_DOR name.
        /// </summary>
        private void OnCompareDOrCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // PRG_DOR is tested alongside PRG_OR, so it shows the OR icon.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DOR"), DropPos);
        }

        /// <summary>
        /// Follows the shared handler shape with the PRG_DXOR name.
        /// </summary>
        private void OnCompareDXorCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // Like plain XOR, this name reaches the fallback icon branch.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DXOR"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_Logic_ handlers; each sends its own key's text and gets the fallback
        /// icon.
        /// </summary>
        private void OnLogicEqualCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // Equality comparison name; resolved fresh from the language manager on every click.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_MORE_THAN text.
        /// </summary>
        private void OnLogicMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_LESS_THAN text.
        /// </summary>
        private void OnLogicLessThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_NOT_EQUAL text.
        /// </summary>
        private void OnLogicNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_D_ handlers; all six take the fallback icon.
        /// </summary>
        private void OnLogicDEqualCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_D_MORE_THAN text.
        /// </summary>
        private void OnLogicDMoreThanCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_D_LESS_THAN text.
        /// </summary>
        private void OnLogicDLessThanCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_D_NOT_EQUAL text.
        /// </summary>
        private void OnLogicDNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_D_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_D_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_D_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_B text.
        /// </summary>
        private void OnLogicBCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_B"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_BI text.
        /// </summary>
        private void OnLogicBICommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_BI"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_DB text.
        /// </summary>
        private void OnLogicDBCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_DB"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Logic_DBI text.
        /// </summary>
        private void OnLogicDBICommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Logic_DBI"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_F_ handlers.
        /// </summary>
        private void OnLogicFEqualCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_F_MORE_THAN text.
        /// </summary>
        private void OnLogicFMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_F_LESS_THAN text.
        /// </summary>
        private void OnLogicFLessThanCommand() {

            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_F_NOT_EQUAL text.
        /// </summary>
        private void OnLogicFNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_F_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicFMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_F_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicFLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_F_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_DF_ handlers.
        /// </summary>
        private void OnLogicDFEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DF_MORE_THAN text.
        /// </summary>
        private void OnLogicDFMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DF_LESS_THAN text.
        /// </summary>
        private void OnLogicDFLessThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DF_NOT_EQUAL text.
        /// </summary>
        private void OnLogicDFNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DF_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDFMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DF_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDFLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DF_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_STRING_ handlers.
        /// </summary>
        private void OnLogicStringEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_STRING_MORE_THAN text.
        /// </summary>
        private void OnLogicStringMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_STRING_LESS_THAN text.
        /// </summary>
        private void OnLogicStringLessThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_STRING_NOT_EQUAL text.
        /// </summary>
        private void OnLogicStringNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_STRING_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicStringMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_STRING_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicStringLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_STRING_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_NED text.
        /// </summary>
        private void OnLogicNEDCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_NED"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_PED text.
        /// </summary>
        private void OnLogicPEDCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_PED"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the plain PRG_ATMR text with no suffix.
        /// </summary>
        private void OnLogicATMRCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_ATMR"), DropPos);
        }

        /// <summary>
        /// Same shape as the plain ATMR handler.
        /// </summary>
        private void OnLogicATMRHCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // The suffix is appended after localization, so the name is the PRG_ATMR text followed
            // by "H"; OnCompareCommand builds the same concatenation to match it.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_ATMR") + "H", DropPos);
        }

        /// <summary>
        /// Same shape as the plain ATMR handler.
        /// </summary>
        private void OnLogicATMRMCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            // Localized PRG_ATMR text followed by "M", matched by the matching concatenation in
            // OnCompareCommand's guard.
            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_ATMR") + "M", DropPos);
        }

        /// <summary>
        /// Start of the PRG_Z_ handlers.
        /// </summary>
        private void OnLogicZEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Z_MORE_THAN text.
        /// </summary>
        private void OnLogicZMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Z_LESS_THAN text.
        /// </summary>
        private void OnLogicZLessThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Z_NOT_EQUAL text.
        /// </summary>
        private void OnLogicZNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Z_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicZMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_Z_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicZLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_Z_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Start of the PRG_DZ_ handlers, the last group.
        /// </summary>
        private void OnLogicDZEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DZ_MORE_THAN text.
        /// </summary>
        private void OnLogicDZMoreThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_MORE_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DZ_LESS_THAN text.
        /// </summary>
        private void OnLogicDZLessThanCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_LESS_THAN"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DZ_NOT_EQUAL text.
        /// </summary>
        private void OnLogicDZNotEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_NOT_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DZ_MORE_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDZMoreThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_MORE_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Same shape; sends the PRG_DZ_LESS_THAN_OR_EQUAL text.
        /// </summary>
        private void OnLogicDZLessThanEqualCommand() {
            HIT_TYPE DropPos = Utilities.GetHitType(this.LadderCanvasVM.ActiveEditor.ObjectType, INSERT_DIRECTION.INSERT_FRONT);

            OnCompareCommand(UIFrameworkManager.LanguageManager.GetString("PRG_DZ_LESS_THAN_OR_EQUAL"), DropPos);
        }

        /// <summary>
        /// Returns whether CommandName is a recognized comparison instruction; true does not mean
        /// anything was inserted, since with no subscribers the name is accepted but nothing is
        /// raised.
        /// </summary>
        public bool OnCompareCommand(string CommandName, HIT_TYPE hitType, long targetBlockID = 0) {
            // Matching uses ordinal string equality against text fetched from the language manager
            // on every call, so a name stored earlier matches only while GetString still returns
            // that same text; an unmatched name, for example an empty string, returns false.
            if (CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_AND") || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_OR")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_XOR") || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DAND")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DOR") || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DXOR")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_D_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_B")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_BI")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_DB")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Logic_DBI")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_F_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DF_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_STRING_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_Z_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_MORE_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_LESS_THAN")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_NOT_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_MORE_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DZ_LESS_THAN_OR_EQUAL")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_PED")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_NED")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_ATMR")
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_ATMR") + "H"
                || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_ATMR") + "M") {

                // Without subscribers the tooltip, icon and event are all skipped, yet the method
                // still returns true below.
                if (this.OnDragDropInsertComparisonCommandEvent != null) {
                    // Stored before raising so that a subscriber reading TootipCompare, or a later
                    // OnCompareOption replay, sees this name.
                    TootipCompare = CommandName;
                    this.RaisePropertyChanged("TootipCompare");
                    // Subscribers receive the localized name, the hit type and the target block ID
                    // unchanged; toolbar handlers always pass block 0.
                    this.OnDragDropInsertComparisonCommandEvent(CommandName, hitType, targetBlockID);

                    // Icon choice: AND and DAND share one image, OR and DOR share another, and
                    // every other accepted name, including XOR, DXOR and all comparison groups,
                    // falls to the third.
                    if (CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_AND") || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DAND")) {
                        // A new BitmapImage is created on each insert rather than reused from the
                        // initial field value.
                        iconCompare = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AND.ico"));
                    }
                    else if (CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_OR") || CommandName == UIFrameworkManager.LanguageManager.GetString("PRG_DOR")) {
                        // OR-family icon, reached for PRG_OR and PRG_DOR only.
                        iconCompare = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OR.ico"));
                    }
                    else {
                        // Fallback icon; for example the PRG_ATMR text with "H" appended ends up
                        // here.
                        iconCompare = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OUT.ico"));
                    }
                    
                    // Needed because IconCompare has no setter that would announce the change
                    // itself.
                    this.RaisePropertyChanged("IconCompare");
                                      
                }

                // Reached for every recognized name, whether or not an event was raised.
                return true;

            }
            else {
                // Unrecognized names change nothing: no event, no tooltip or icon update.
                return false;

            }

        }

        #endregion
    }
}
