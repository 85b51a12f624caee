/*
 * A view model behind a ladder editor's contact toolbar button. It turns the button's commands
 * into insert calls on the current canvas view model, and it remembers the last contact kind the
 * user picked. That choice is stored only as the localized tooltip text plus a matching icon. Each
 * typed handler (A, B, P, N, inverse P, inverse N, parallel under or above) first rewrites that
 * tooltip and icon, then forwards to LadderCanvasVM, then raises change notifications.
 * OnContactOption, IsInsertUnderAbove and GetInsertDirection later read the tooltip back by
 * comparing it against the same localized strings to decide what to do.
 */
using System;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    /// <summary>
    /// Holds no reference to the canvas itself; both outside dependencies are callbacks that are
    /// invoked again on every use.
    /// </summary>
    public class LadderEditorVMContactFunction : UIViewModelBase
    {
        /// <summary>
        /// Called on each access to LadderCanvasVM, so every command acts on whatever canvas view
        /// this callback returns at that moment.
        /// </summary>
        Func<object> getLadderCanvasView;
        /// <summary>
        /// Read through OnlineMode; OnContactOption calls it once per comparison, so it may run up
        /// to three times per press.
        /// </summary>
        private Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus;

        #region Definition            
        #region ICommand           

        /// <summary>
        /// Backing fields for the lazily built commands below; each stays null until its property
        /// is first read.
        /// </summary>
        private ICommand _contactOptionCommand;
        private ICommand _contactACommand;
        private ICommand _contactBCommand;
        private ICommand _contactPCommand;
        private ICommand _contactNCommand;
        private ICommand _contactInversePCommand;
        private ICommand _contactInverseNCommand;
        private ICommand _contactParallelUnderCommand;
        private ICommand _contactParallelAboveCommand;       
        
        #endregion   

        #region object
        /// <summary>
        /// Doubles as the remembered contact mode: its text is compared in OnContactOption,
        /// IsInsertUnderAbove and GetInsertDirection. It starts as the normally-open text in the
        /// language active when the object is built.
        /// </summary>
        object tootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNO") + " " + LadderEditorKeyGesture.ContactOptionString;
        /// <summary>
        /// Starts as the normally-open icon to match the initial tooltip; later handlers replace it
        /// with a new BitmapImage and raise IconContact.
        /// </summary>
        ImageSource iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNO.ico"));        
        #endregion
        #endregion

        /// <summary>
        /// Only stores the two callbacks; neither is invoked here, so the canvas view does not need
        /// to exist yet.
        /// </summary>
        public LadderEditorVMContactFunction(
            Func<object> getLadderCanvasView,
            Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        private ProgrammingDef.ONLINE_MODE OnlineMode => getOnlineStatus();
        /// <summary>
        /// Requires the callback to return a LadderCanvasView whose DataContext is a
        /// LadderCanvasVM, because every handler below dereferences the result directly.
        /// </summary>
        private LadderCanvasVM LadderCanvasVM => (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM;

        /// <summary>
        /// Delegates to the canvas; the parameterless typed handlers use this answer to pick
        /// HIT_NETWORK instead of HT_NONE.
        /// </summary>
        public bool IsFocusOnNetworkOnly()
        {
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }

        #region Property       
        /// <summary>
        /// OnContactOption sets this to false when insertion is not allowed; this class never sets
        /// it back to true.
        /// </summary>
        public bool ContactEnabled
        {
            get
            {                
                return GetProperty(() => ContactEnabled);
            }
            set
            {              
                SetProperty(() => ContactEnabled, value);
            }
        }


        public bool ContactParallelEnabled
        {
            get
            {
                return GetProperty(() => ContactParallelEnabled);
            }
            set
            {
                SetProperty(() => ContactParallelEnabled, value);
            }
        }
        /// <summary>
        /// Setting it raises TootipContact, and the typed handlers raise it a second time after
        /// calling the canvas.
        /// </summary>
        public object TootipContact
        {
            get
            {
                return tootipContact;
            }

            set
            {
                tootipContact = value;                
                RaisePropertyChanged("TootipContact");
            }
        }

        /// <summary>
        /// Read-only: handlers assign the iconContact field directly, so the only notification for
        /// it is their explicit RaisePropertyChanged("IconContact").
        /// </summary>
        public ImageSource IconContact
        {
            get
            {
                return iconContact;
            }
        }        
       
        /// <summary>
        /// Each command property builds its command on the first read and caches it in its backing
        /// field, so later reads return the same instance.
        /// </summary>
        public ICommand ContactOptionCommand
        {
            get
            {
                return _contactOptionCommand ?? (_contactOptionCommand = DelegateCommandFactory.Create(OnContactOption, true));
            }
        }

        public ICommand ContactACommand
        {
            get
            {
                return _contactACommand ?? (_contactACommand = DelegateCommandFactory.Create(OnContactA, true));
            }
        }

        public ICommand ContactBCommand
        {
            get
            {
                return _contactBCommand ?? (_contactBCommand = DelegateCommandFactory.Create(OnContactB, true));
            }
        }

        public ICommand ContactPCommand
        {
            get
            {
                return _contactPCommand ?? (_contactPCommand = DelegateCommandFactory.Create(OnContactP, true));
            }
        }

        public ICommand ContactNCommand
        {
            get
            {
                return _contactNCommand ?? (_contactNCommand = DelegateCommandFactory.Create(OnContactN, true));
            }
        }

        public ICommand ContactInversePCommand
        {
            get
            {
                return _contactInversePCommand ?? (_contactInversePCommand = DelegateCommandFactory.Create(OnContactInverseP, true));
            }
        }

        public ICommand ContactInverseNCommand
        {
            get
            {
                return _contactInverseNCommand ?? (_contactInverseNCommand = DelegateCommandFactory.Create(OnContactInverseN, true));
            }
        }

        public ICommand ContactParallelUnderCommand
        {
            get
            {
                return _contactParallelUnderCommand ?? (_contactParallelUnderCommand = DelegateCommandFactory.Create(OnContactParallelUnder, true));
            }
        }

        public ICommand ContactParallelAboveCommand
        {
            get
            {
                return _contactParallelAboveCommand ?? (_contactParallelAboveCommand = DelegateCommandFactory.Create(OnContactParallelAbove, true));
            }
        }

        #endregion

        
        /// <summary>
        /// Entry for the main contact button: it repeats the remembered contact kind unless the
        /// editor is online or read-only.
        /// </summary>
        public void OnContactOption()
        {
            // Resolves to false when the callback is null, returns something other than a
            // LadderCanvasView, or has a different DataContext, instead of throwing.
            var isReadOnly = (getLadderCanvasView?.Invoke() as LadderCanvasView)?.DataContext is LadderCanvasVM ladderCanvasVM && ladderCanvasVM.IsReadOnlyMode();

            // The non-short-circuit | evaluates both sides, but isReadOnly is already computed, so
            // this only combines two booleans. Any of the three online modes, or read-only, blocks
            // insertion.
            if ((OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MONITOR 
                || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MODIFY
                || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SIMULATOR) | isReadOnly)
            {
                // Nothing is inserted in this branch; the button is only marked disabled.
                ContactEnabled =  false;
            }
            else
            {
                // HT_NONE with block 0 and no drag-drop lets the canvas choose the position from
                // its own selection.
                OnContactOption(HIT_TYPE.HT_NONE);
            }
        }

        /// <summary>
        /// Chooses the handler by matching the current tooltip text, so the last picked contact
        /// kind is repeated. hitType and targetBlockID reach only the six contact kinds; the two
        /// parallel branches ignore them.
        /// </summary>
        public void OnContactOption(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            // Ends up true only for a drag-drop whose hit maps to INSERT_UPPER or UNDER. For
            // example, isDragDrop true with a hit that GetDirection turns into UNDER gives true,
            // so the handler keeps the tooltip and icon. Any other direction gives false and they
            // are rewritten.
            var isDirectionIn = false;
            var insertDirection = Programming.Model.Utilities.GetDirection(hitType, true);
            if (isDragDrop)
            {
                if (insertDirection == INSERT_DIRECTION.INSERT_UPPER || insertDirection == INSERT_DIRECTION.UNDER)
                {
                    isDirectionIn = isDragDrop;
                }
            }
            
            // Each comparison rebuilds the localized string, so a tooltip built under a different
            // language text matches no branch and falls to the final else.
            if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNO") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactA(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNC") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactB(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactPositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactP(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactN(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactInversePositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactInverseP(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactInverseNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactInverseN(hitType, targetBlockID, isDirectionIn);
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactUnder") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                // The parallel handlers take no hit or block arguments and apply their own guards
                // before changing anything.
                OnContactParallelUnder();
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactAbove") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                OnContactParallelAbove();
            }
            else
            {
                // Fallback for any unmatched tooltip: inserts a normally-open contact and, because
                // the last argument is false, resets the tooltip and icon to normally open.
                OnContactA(hitType, targetBlockID, false);
            }
        }

        /// <summary>
        /// True only when the remembered mode is one of the two parallel-insert choices, judged
        /// from the tooltip text alone.
        /// </summary>
        public bool IsInsertUnderAbove()
        {
            bool isUnderAbove = false;
            if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactUnder") + " " + LadderEditorKeyGesture.ContactOptionString
                    || TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactAbove") + " " + LadderEditorKeyGesture.ContactOptionString)
            {                
                isUnderAbove = true;
            }

            return isUnderAbove;
        }

        /// <summary>
        /// Maps the remembered mode to a direction. All six plain contact kinds give IDIR_LEFT,
        /// parallel under gives UNDER, and parallel above gives INSERT_UPPER.
        /// </summary>
        public INSERT_DIRECTION GetInsertDirection()
        {
            INSERT_DIRECTION insertDirection = INSERT_DIRECTION.INSERT_NONE;
            
            if ((TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNO") + " " + LadderEditorKeyGesture.ContactOptionString)
                || (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNC") + " " + LadderEditorKeyGesture.ContactOptionString)
                || (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactPositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
                || (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
                || (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactInversePositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString)
                || (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_ContactInverseNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString))
            {
                insertDirection = INSERT_DIRECTION.IDIR_LEFT;
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactUnder") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                insertDirection = INSERT_DIRECTION.UNDER;
            }
            else if (TootipContact.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactAbove") + " " + LadderEditorKeyGesture.ContactOptionString)
            {
                insertDirection = INSERT_DIRECTION.INSERT_UPPER;
            }

            // Still INSERT_NONE when the tooltip matches none of the eight strings.
            return insertDirection;
        }
        /// <summary>
        /// Keyboard and command entry: focus on the network alone becomes HIT_NETWORK, and anything
        /// else becomes HT_NONE. The HIT_TYPE argument selects the overload that takes a hit type,
        /// not the one that takes a string.
        /// </summary>
        public void OnContactA()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactA(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactA(HIT_TYPE.HT_NONE);
            }
        }
        /// <summary>
        /// Overload that passes a caller-given value through to the canvas and always rewrites the
        /// remembered mode, with no drag-drop exception.
        /// </summary>
        public void OnContactA(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            // Going through the property raises TootipContact at once, before the canvas insert
            // runs.
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNO") + " " + LadderEditorKeyGesture.ContactOptionString;
            // Sets the field, not a property, so the view learns of the new icon only from the
            // raise after the canvas call.
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNO.ico"));            
            // The tooltip and icon are already updated here, so the mode changes even if the
            // canvas declines or fails the insert.
            LadderCanvasVM.OnContactA(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// When isDragDrop is true, the tooltip and icon stay as they were, so a dropped contact
        /// does not change what the main button repeats. The notifications below are raised either
        /// way.
        /// </summary>
        public void OnContactA(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNO") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNO.ico"));
            }
            // Passes an empty value; only the string overload lets a caller supply one.
            LadderCanvasVM.OnContactA("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Same focus-to-hit-type choice as OnContactA, for the normally-closed kind.
        /// </summary>
        public void OnContactB()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactB(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactB(HIT_TYPE.HT_NONE);
            }
        }
        /// <summary>
        /// Unlike the A version, value has no default, so callers must pass it explicitly.
        /// </summary>
        public void OnContactB(string value, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {

            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNC") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNC.ico"));
            LadderCanvasVM.OnContactB(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Same drag-drop rule as OnContactA: the remembered mode changes only when isDragDrop is
        /// false.
        /// </summary>
        public void OnContactB(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNC") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNC.ico"));
            }
            LadderCanvasVM.OnContactB("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Picks the hit type from network focus, then runs the positive-transition insert.
        /// </summary>
        public void OnContactP()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactP(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactP(HIT_TYPE.HT_NONE);
            }
        }
        /// <summary>
        /// Rewrites the mode to positive transition, forwards the given value to the canvas, then
        /// notifies both properties.
        /// </summary>
        public void OnContactP(string value, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactPositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactPositiveTransition_new.png"));
            LadderCanvasVM.OnContactP(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Drag-drop calls insert a positive-transition contact but leave the button's remembered
        /// mode unchanged.
        /// </summary>
        public void OnContactP(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactPositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactPositiveTransition_new.png"));
            }
            LadderCanvasVM.OnContactP("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Picks the hit type from network focus, then runs the negative-transition insert.
        /// </summary>
        public void OnContactN()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactN(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactN(HIT_TYPE.HT_NONE);
            }
        }
        /// <summary>
        /// Rewrites the mode to negative transition before the canvas call, then notifies both
        /// properties.
        /// </summary>
        public void OnContactN(string value, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNegativeTransition_new.png"));
            LadderCanvasVM.OnContactN(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Drag-drop calls leave the remembered mode as is; the canvas always gets an empty value.
        /// </summary>
        public void OnContactN(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNegativeTransition_new.png"));
            }
            LadderCanvasVM.OnContactN("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Picks the hit type from network focus, then runs the inverse positive-transition insert.
        /// </summary>
        public void OnContactInverseP()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactInverseP(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactInverseP(HIT_TYPE.HT_NONE);
            }
        }

        /// <summary>
        /// Rewrites the mode to inverse positive transition and forwards value, hit and block to
        /// the canvas.
        /// </summary>
        public void OnContactInverseP(string value, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactInversePositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInversePositiveTransition_new.png"));
            LadderCanvasVM.OnContactInverseP(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// The remembered mode is kept when isDragDrop is true; both properties are still raised.
        /// </summary>
        public void OnContactInverseP(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactInversePositiveTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInversePositiveTransition_new.png"));
            }
            LadderCanvasVM.OnContactInverseP("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Picks the hit type from network focus, then runs the inverse negative-transition insert.
        /// </summary>
        public void OnContactInverseN()
        {
            if (IsFocusOnNetworkOnly())
            {
                OnContactInverseN(HIT_TYPE.HIT_NETWORK);
            }
            else
            {
                OnContactInverseN(HIT_TYPE.HT_NONE);
            }
        }
        /// <summary>
        /// Rewrites the mode to inverse negative transition, then lets the canvas insert with the
        /// given value.
        /// </summary>
        public void OnContactInverseN(string value, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactInverseNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInverseNegativeTransition_new.png"));
            LadderCanvasVM.OnContactInverseN(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Drag-drop calls insert without changing the remembered mode; the canvas always receives
        /// an empty value.
        /// </summary>
        public void OnContactInverseN(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (!isDragDrop) 
            {
                TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_ContactInverseNegativeTransition") + " " + LadderEditorKeyGesture.ContactOptionString;
                iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInverseNegativeTransition_new.png"));
            }
            LadderCanvasVM.OnContactInverseN("", hitType, targetBlockID);
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }
        /// <summary>
        /// Unlike the contact handlers, this can return before touching anything, in which case the
        /// tooltip, icon and canvas all stay unchanged.
        /// </summary>
        public void OnContactParallelUnder()
        {
            // While the canvas is in active vertical-line mode, the press is ignored.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) return;
            // With focus on the network alone, an active area selection must be showing; otherwise
            // there is nothing to insert beside, and the press is ignored.
            if(IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) return;

            // Only after both guards pass does parallel-under become the remembered mode that
            // OnContactOption and GetInsertDirection will read.
            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactUnder") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelContactUnder.ico"));
            LadderCanvasVM.OnContactParallelUnder();
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

        /// <summary>
        /// Mirrors OnContactParallelUnder with the same two early returns, but records and inserts
        /// parallel-above, which GetInsertDirection maps to INSERT_UPPER.
        /// </summary>
        public void OnContactParallelAbove()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) return;
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) return;

            TootipContact = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelContactAbove") + " " + LadderEditorKeyGesture.ContactOptionString;
            iconContact = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelContactAbove.ico"));
            LadderCanvasVM.OnContactParallelAbove();
            RaisePropertyChanged("TootipContact");
            RaisePropertyChanged("IconContact");
        }

    }
}
