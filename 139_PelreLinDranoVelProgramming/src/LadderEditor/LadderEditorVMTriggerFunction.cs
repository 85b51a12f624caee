using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
namespace PelreLin.DranoVel.Programming.LadderEditor {
    using PelreLin.DranoVel.Programming.Model;
    using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
    using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// View model for the trigger part of the ladder toolbar. The combined button remembers the
    /// last trigger inserted as a resource key in tootipTrigger, and that key also decides what the
    /// next click on the button does.
    /// </summary>
    public class LadderEditorVMTriggerFunction : PelreLin.DranoVel.UIFramework.UIViewModelBase {

        #region properties

        /// <summary>
        /// delegate for get LadderCanvasView instance from ILadderEditorModeVM
        /// </summary>
        private Func<object> getLadderCanvasView;

        /// <summary>
        /// delegate for get current Online status from ProjectModel
        /// </summary>
        private Func<ONLINE_MODE> getOnlineStatus;
        /// <summary>
        ///  delegate for get current FB Instance status from LadderCanvasVM class  
        /// </summary>
        private Func<bool> isFbInstance;

        /// <summary>
        /// command trigger option
        /// </summary>
        private ICommand _triggerOptionCommand;

        /// <summary>
        /// command R trigger
        /// </summary>
        private ICommand _triggerRCommand;

        /// <summary>
        /// command F trigger
        /// </summary>
        private ICommand _triggerFCommand;

        /// <summary>
        /// command not trigger
        /// </summary>
        private ICommand _triggerNotCommand;

        /// <summary>
        /// command insert parallel trigger under
        /// </summary>
        private ICommand _triggerParallelUnderCommand;

        /// <summary>
        /// command insert parallel trigger above
        /// </summary>
        private ICommand _triggerParallelAboveCommand;

        /// <summary>
        /// command FB R trigger
        /// </summary>
        private ICommand _triggerFbRCommand;

        /// <summary>
        /// command FB F trigger
        /// </summary>
        private ICommand _triggerFbFCommand;

        /// <summary>
        /// command insert FB parallel trigger under
        /// </summary>
        private ICommand _triggerFbParallelUnderCommand;

        /// <summary>
        /// command insert FB parallel trigger above
        /// </summary>
        private ICommand _triggerFbParallelAboveCommand;

        /// <summary>
        /// tootip trigger constant
        /// </summary>
        private string tootipTrigger = "PRG_TriggerNormallyTransitionPositive";

        /// <summary>
        /// icon trigger constant
        /// </summary>
        private ImageSource iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionPositive.ico"));

        #endregion

        /// <summary>
        /// constructor of LadderEditorVMTriggerFunction class
        /// </summary>
        /// <param name="getLadderCanvasView">delegate for get LadderCanvasView instance from ILadderEditorModeVM</param>
        /// <param name="getOnlineStatus">delegate for get current Online status from ProjectModel</param>
        /// <param name="isFbInstance">delegate for get current FB Instance status from LadderCanvasVM class</param>
        public LadderEditorVMTriggerFunction(Func<object> getLadderCanvasView, Func<ONLINE_MODE> getOnlineStatus, Func<bool> isFbInstance) {
            // The delegates are stored, not their results, so each access reads the current
            // canvas, online mode and FB-instance state.
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
            this.isFbInstance = isFbInstance;
        }


        #region Binding property

        /// <summary>
        /// get the Tootip Trigger property
        /// </summary>
        public string TootipTrigger {
            get {
                // tootipTrigger holds a resource key, not display text. Callers always see the
                // localized string, so every comparison against TootipTrigger must also localize
                // its key.
                return PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString(tootipTrigger);
            }
            set {
                // Store only a resource key here. A literal display text would be localized again
                // by the getter, and none of the dispatch comparisons would match it.
                tootipTrigger = value;
                RaisePropertyChanged("TootipTrigger");
            }
        }

        /// <summary>
        /// get the Icon Trigger property
        /// </summary>
        public ImageSource IconTrigger {
            get {
                // The handlers assign iconTrigger directly, which raises no notification. They
                // then raise "IconTrigger" themselves after the canvas call.
                return iconTrigger;
            }
            set {
                iconTrigger = value;
                RaisePropertyChanged("IconTrigger");
            }
        }

        /// <summary>
        /// get or set the boolean value for trigger option property
        /// </summary>
        public bool TriggerOptionEnabled
        {
            get { return GetProperty<bool>(() => TriggerOptionEnabled); }
            set { SetProperty(() => TriggerOptionEnabled, value); }
        }

        /// <summary>
        /// get or set the boolean value for trigger Visible property
        /// </summary>
        public bool TriggerVisible
        {
            get { return GetProperty<bool>(() => TriggerVisible); }
            set { SetProperty(() => TriggerVisible, value); }
        }

        /// <summary>
        /// get or set the boolean value for trigger enabled property
        /// </summary>
        public bool TriggerEnabled
        {
            get { return GetProperty<bool>(() => TriggerEnabled); }
            set { SetProperty(() => TriggerEnabled, value); }
        }

        /// <summary>
        /// get or set the boolean value for trigger parallel enabled property
        /// </summary>
        public bool TriggerParallelEnabled
        {
            get { return GetProperty<bool>(() => TriggerParallelEnabled); }
            set { SetProperty(() => TriggerParallelEnabled, value); }
        }

        /// <summary>
        /// get or set the boolean value for fb trigger Visible property
        /// </summary>
        public bool TriggerFbVisible
        {
            get { return GetProperty<bool>(() => TriggerFbVisible); }
            set { SetProperty(() => TriggerFbVisible, value); }
        }

        /// <summary>
        /// get or set the boolean value for fb trigger enabled property
        /// </summary>
        public bool TriggerFbEnabled
        {
            get { return GetProperty<bool>(() => TriggerFbEnabled); }
            set { SetProperty(() => TriggerFbEnabled, value); }
        }

        /// <summary>
        /// get or set the boolean value for fb trigger parallel enabled property
        /// </summary>
        public bool TriggerFbParallelEnabled
        {
            get { return GetProperty<bool>(() => TriggerFbParallelEnabled); }
            set { SetProperty(() => TriggerFbParallelEnabled, value); }
        }

        /// <summary>
        /// get or set the boolean value for trigger basic Visible property
        /// </summary>
        public bool TriggerBasicVisible
        {
            get { return GetProperty<bool>(() => TriggerBasicVisible); }
            set { SetProperty(() => TriggerBasicVisible, value); }
        }

        /// <summary>
        /// get or set the boolean value for fb trigger basic Visible property
        /// </summary>
        public bool TriggerFbBasicVisible
        {
            get { return GetProperty<bool>(() => TriggerFbBasicVisible); }
            set { SetProperty(() => TriggerFbBasicVisible, value); }
        }

        /// <summary>
        /// get or set the boolean value for trigger basic enabled property
        /// </summary>
        public bool TriggerBasicEnable
        {
            get { return GetProperty<bool>(() => TriggerBasicEnable); }
            set { SetProperty(() => TriggerBasicEnable, value); }
        }

        /// <summary>
        /// get or set the boolean value for fb trigger basic enabled property
        /// </summary>
        public bool TriggerFbBasicEnable
        {
            get { return GetProperty<bool>(() => TriggerFbBasicEnable); }
            set { SetProperty(() => TriggerFbBasicEnable, value); }
        }

        /// <summary>
        /// get the online status of project
        /// </summary>
        private ONLINE_MODE OnlineMode {
            // Reads the live mode on every access, so a single expression can see different values
            // if the mode changes in between.
            get { return this.getOnlineStatus.Invoke(); }
        }

        /// <summary>
        /// get the boolean value for FB Instance property
        /// </summary>
        private bool IsFbInstance {
            // Evaluated on every access. Only the fallback branch of OnTriggerOption uses it.
            get { return this.isFbInstance.Invoke(); }
        }

        /// <summary>
        /// get the LadderCanvasVM instance 
        /// </summary>
        private LadderCanvasVM LadderCanvasVM 
        {
            // The "as" cast gives null when the view is not a LadderCanvasView, and the member
            // access on that null then throws NullReferenceException. The result is also null when
            // the view's DataContext is not a LadderCanvasVM.
            get { return (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM; }
        }
        #endregion Binding property


        #region Command property

        /// <summary>
        /// get the Trigger option command property
        /// </summary>
        public ICommand TriggerOptionCommand {
            // Each command is created once, on first access, and the same instance is returned
            // after that. The true argument matches every other command here.
            get { return this._triggerOptionCommand ?? (this._triggerOptionCommand = DelegateCommandFactory.Create(this.OnTriggerOption, true)); }
        }

        /// <summary>
        /// get the Trigger R command property
        /// </summary>
        public ICommand TriggerRCommand {
            get { return this._triggerRCommand ?? (this._triggerRCommand = DelegateCommandFactory.Create(this.OnTriggerR, true)); }
        }

        /// <summary>
        /// get the Trigger F command property
        /// </summary>
        public ICommand TriggerFCommand {
            get { return this._triggerFCommand ?? (this._triggerFCommand = DelegateCommandFactory.Create(this.OnTriggerF, true)); }
        }

        /// <summary>
        /// get the Trigger Not command property
        /// </summary>
        public ICommand TriggerNotCommand {
            get { return this._triggerNotCommand ?? (this._triggerNotCommand = DelegateCommandFactory.Create(this.OnTriggerNot, true)); }
        }

        /// <summary>
        /// get the Trigger parallel under command property
        /// </summary>
        public ICommand TriggerParallelUnderCommand {
            get { return this._triggerParallelUnderCommand ?? (this._triggerParallelUnderCommand = DelegateCommandFactory.Create(this.OnTriggerParallelUnder, true)); }
        }

        /// <summary>
        /// get the Trigger parallel above command property
        /// </summary>
        public ICommand TriggerParallelAboveCommand {
            get { return this._triggerParallelAboveCommand ?? (this._triggerParallelAboveCommand = DelegateCommandFactory.Create(this.OnTriggerParallelAbove, true)); }
        }

        /// <summary>
        /// get the FB Trigger R command property
        /// </summary>
        public ICommand TriggerFbRCommand {
            get { return this._triggerFbRCommand ?? (this._triggerFbRCommand = DelegateCommandFactory.Create(this.OnTriggerFbR, true)); }
        }

        /// <summary>
        /// get the FB Trigger F command property
        /// </summary>
        public ICommand TriggerFbFCommand {
            get { return this._triggerFbFCommand ?? (this._triggerFbFCommand = DelegateCommandFactory.Create(this.OnTriggerFbF, true)); }
        }

        /// <summary>
        /// get the FB Trigger parallel under command property
        /// </summary>
        public ICommand TriggerFbParallelUnderCommand {
            get { return this._triggerFbParallelUnderCommand ?? (this._triggerFbParallelUnderCommand = DelegateCommandFactory.Create(this.OnTriggerFbParallelUnder, true)); }
        }

        /// <summary>
        /// get the FB Trigger parallel above command property
        /// </summary>
        public ICommand TriggerFbParallelAboveCommand {
            get { return this._triggerFbParallelAboveCommand ?? (this._triggerFbParallelAboveCommand = DelegateCommandFactory.Create(this.OnTriggerFbParallelAbove, true)); }
        }
        #endregion Command property

        /// <summary>
        /// determine focus on networks only area
        /// </summary>
        /// <returns>true: focus on network, false: focus other</returns>
        public bool IsFocusOnNetworkOnly() {
            // When this is true, the R, F, Not and FB handlers pass UI_BUTTON_NETWORK instead of
            // UI_BUTTON.
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }

        #region Function

        /// <summary>
        /// change text and icon for trigger when language is changed
        /// </summary>
        public void LanguageChanged() {
            // Raising these change events makes bindings call the TootipTrigger getter again,
            // which localizes the stored key in the new language. The key itself does not change.
            RaisePropertyChanged("IconTrigger");
            RaisePropertyChanged("TootipTrigger");
        }

        /// <summary>
        /// on trigger option command
        /// </summary>
        public void OnTriggerOption() {
            // Edits are blocked in RUN, MONITOR and SIMULATION. The combined option is switched
            // off and nothing is inserted.
            if (this.OnlineMode == ONLINE_MODE.RUN || this.OnlineMode == ONLINE_MODE.MODE_MONITOR || this.OnlineMode == ONLINE_MODE.SIMULATION) {
                this.TriggerOptionEnabled = false;
                return;
            }

            // A toolbar click dispatches as a UI_BUTTON_NETWORK hit when the focus is on the
            // network area only, and as a plain UI_BUTTON hit otherwise.
            if (IsFocusOnNetworkOnly()) {
                OnTriggerOption(HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerOption(HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on trigger option by HitType
        /// </summary>
        /// <param name="hitType">HIT_TYPE</param>
        /// <param name="targetBlockID">target block id</param>
        public void OnTriggerOption(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false) {
            // The drag-drop flag is passed on only for UNDER or ABOVE directions. Other drops are
            // handled like clicks, so they also update the remembered choice.
            bool _isDragDrop = false;
            // The direction is used only to filter the drag-drop flag. The handler that is chosen
            // depends only on the remembered tooltip.
            INSERT_DIRECTION insertDirectionType = Model.Utilities.GetDirection(hitType, true);
            if (isDragDrop) {
                if (insertDirectionType == INSERT_DIRECTION.UNDER
                    || insertDirectionType == INSERT_DIRECTION.ABOVE) {
                    _isDragDrop = isDragDrop;
                }
            }
            // Dispatch compares localized texts, so it works in any language. If two keys
            // translate to the same text, the first branch that matches wins.
            if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNormallyTransitionPositive")) {
                OnTriggerR(hitType, targetBlockID, _isDragDrop);
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNormallyTransitionNegative")) {
                OnTriggerF(hitType, targetBlockID, _isDragDrop);
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNotTransition")) {
                OnTriggerNot(hitType, targetBlockID, _isDragDrop);
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerUnder")) {
                // The parallel handlers take no hit type, target block or drag-drop flag. Those
                // values are dropped here.
                OnTriggerParallelUnder();
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerAbove")) {
                OnTriggerParallelAbove();
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_FBTriggerNormallyTransitionPositive")) {
                OnTriggerFbR(string.Empty, hitType, targetBlockID, _isDragDrop);
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_FBTriggerNormallyTransitionNegative")) {
                OnTriggerFbF(string.Empty, hitType, targetBlockID, _isDragDrop);
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerUnder")) {
                OnTriggerFbParallelUnder();
                return;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerAbove")) {
                OnTriggerFbParallelAbove();
                return;
            }
            else {
                // This branch runs only for an unrecognized tooltip. It inserts the FB or plain
                // rising-edge trigger depending on the current FB-instance state, and always as a
                // non-drag-drop insert.
                if (this.IsFbInstance) {
                    OnTriggerFbR(string.Empty, hitType, targetBlockID);
                    return;
                }
                OnTriggerR(hitType, targetBlockID);
            }
        }

        /// <summary>
        /// determine word of current button is Insert parallel Trigger(FB) Under/Above or not
        /// </summary>
        /// <returns>true: current button inserts a parallel trigger under or above</returns>
        public bool IsInsertUnderAbove() {
            // This compares localized text, just like the dispatch in OnTriggerOption.
            bool result = false;
            if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerUnder") ||
                TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerAbove") ||
                TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerUnder") ||
                TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerAbove"))
                result = true;
            return result;
        }

        /// <summary>
        /// get the insert direction of the current button
        /// </summary>
        /// <returns>direction to insert the active cell</returns>
        public INSERT_DIRECTION GetInsertDirection() {
            // NONE is returned only when the tooltip matches none of the known keys.
            INSERT_DIRECTION insertDirectionType = INSERT_DIRECTION.INSERT_NONE;
            if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNormallyTransitionPositive")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNormallyTransitionNegative")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TriggerNotTransition")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_FBTriggerNormallyTransitionPositive")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_FBTriggerNormallyTransitionNegative")) {
                // Series inserts (R, F, Not and their FB forms) go to the right of the active
                // cell.
                insertDirectionType = INSERT_DIRECTION.IDIR_RIGHT;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerUnder")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerUnder")) {
                insertDirectionType = INSERT_DIRECTION.UNDER;
            }
            else if (TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelTriggerAbove")
                || TootipTrigger == PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelFBTriggerAbove")) {
                insertDirectionType = INSERT_DIRECTION.ABOVE;
            }
            return insertDirectionType;
        }

        /// <summary>
        /// on trigger R
        /// </summary>
        public void OnTriggerR() {
            if (IsFocusOnNetworkOnly()) {
                OnTriggerR(HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerR(HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on trigger R
        /// </summary>
        public void OnTriggerR(String value, HIT_TYPE hitType = HIT_TYPE.UI_BUTTON, long targetBlockID = 0) {
            // This overload always updates the remembered choice. It has no drag-drop flag.
            this.TootipTrigger = "PRG_TriggerNormallyTransitionPositive";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionPositive.ico"));
            // The insert is done before notifying. The tooltip setter has already raised
            // "TootipTrigger", so that event fires twice.
            LadderCanvasVM.OnTriggerR(value, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger R
        /// </summary>
        public void OnTriggerR(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false) {
            // A drag-drop insert leaves the remembered choice and icon as they were, so dragging
            // does not change what the combined button does.
            if (isDragDrop == false) {
                this.TootipTrigger = "PRG_TriggerNormallyTransitionPositive";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionPositive.ico"));
            }
            // The plain overload always passes an empty value to the canvas.
            LadderCanvasVM.OnTriggerR(String.Empty, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger F
        /// </summary>
        public void OnTriggerF() {
            if (IsFocusOnNetworkOnly()) {
                OnTriggerF(HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerF(HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on trigger F
        /// </summary>
        public void OnTriggerF(String value, HIT_TYPE hitType = HIT_TYPE.UI_BUTTON, long targetBlockID = 0) {
            // Like the string R overload, this always updates the remembered choice before the
            // insert.
            this.TootipTrigger = "PRG_TriggerNormallyTransitionNegative";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionNegative.ico"));
            LadderCanvasVM.OnTriggerF(value, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger F
        /// </summary>
        public void OnTriggerF(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false) {
            // Same drag-drop rule as OnTriggerR: the remembered choice is kept during drag-drop.
            if (isDragDrop == false) {
                this.TootipTrigger = "PRG_TriggerNormallyTransitionNegative";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionNegative.ico"));
            }
            LadderCanvasVM.OnTriggerF(String.Empty, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger Not
        /// </summary>
        public void OnTriggerNot() {
            if (IsFocusOnNetworkOnly()) {
                OnTriggerNot(HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerNot(HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on trigger Not
        /// </summary>
        public void OnTriggerNot(String value, HIT_TYPE hitType = HIT_TYPE.UI_BUTTON, long targetBlockID = 0) {
            // This always updates the remembered choice, the same way the other string overloads
            // do.
            this.TootipTrigger = "PRG_TriggerNotTransition";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNotTransition.ico"));
            LadderCanvasVM.OnTriggerNot(value, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger Not
        /// </summary>
        public void OnTriggerNot(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false) {
            // The remembered choice is kept during drag-drop.
            if (isDragDrop == false) {
                this.TootipTrigger = "PRG_TriggerNotTransition";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNotTransition.ico"));
            }
            LadderCanvasVM.OnTriggerNot(String.Empty, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger parallel under
        /// </summary>
        public void OnTriggerParallelUnder() {
            // With only the network area focused and no active area selection, there is nothing to
            // insert beside. The method returns before the remembered choice changes.
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) {
                return;
            }
            // The choice is remembered only after the guard has passed, so a rejected click leaves
            // the button unchanged.
            this.TootipTrigger = "PRG_InsertParallelTriggerUnder";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelTriggerUnder.ico"));
            LadderCanvasVM.OnTriggerParallelUnder();

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on trigger parallel above
        /// </summary>
        public void OnTriggerParallelAbove() {
            // Same guard as OnTriggerParallelUnder: no change and no insert without an active area
            // selection.
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) {
                return;
            }
            this.TootipTrigger = "PRG_InsertParallelTriggerAbove";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelTriggerAbove.ico"));
            LadderCanvasVM.OnTriggerParallelAbove();

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on FB trigger R
        /// </summary>
        public void OnTriggerFbR() {
            // Focus on the network area maps to UI_BUTTON_NETWORK, as it does for the plain
            // triggers.
            if (IsFocusOnNetworkOnly()) {
                OnTriggerFbR(string.Empty, HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerFbR(string.Empty, HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on FB trigger R
        /// </summary>
        public void OnTriggerFbR(String value, HIT_TYPE hitType = HIT_TYPE.UI_BUTTON, long targetBlockID = 0, bool isDragDrop = false) {
            // Unlike the plain triggers, the FB string overload also takes the drag-drop flag.
            // When that flag is set, the remembered choice is kept.
            if (isDragDrop == false) {
                this.TootipTrigger = "PRG_FBTriggerNormallyTransitionPositive";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FBTriggerNormallyTransitionPositive.ico"));
            }
            // value is passed through unchanged. Every call in this class passes an empty string.
            LadderCanvasVM.OnTriggerFbR(value, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on FB trigger F
        /// </summary>
        public void OnTriggerFbF() {
            // This mirrors OnTriggerFbR for the falling-edge FB trigger.
            if (IsFocusOnNetworkOnly()) {
                OnTriggerFbF(string.Empty, HIT_TYPE.UI_BUTTON_NETWORK);
            }
            else {
                OnTriggerFbF(string.Empty, HIT_TYPE.UI_BUTTON);
            }
        }

        /// <summary>
        /// on FB trigger F
        /// </summary>
        public void OnTriggerFbF(String value, HIT_TYPE hitType = HIT_TYPE.UI_BUTTON, long targetBlockID = 0, bool isDragDrop = false) {
            // A drag-drop insert leaves the remembered choice unchanged.
            if (isDragDrop == false) {
                this.TootipTrigger = "PRG_FBTriggerNormallyTransitionNegative";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FBTriggerNormallyTransitionNegative.ico"));
            }
            LadderCanvasVM.OnTriggerFbF(value, hitType, targetBlockID);

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on FB trigger parallel under
        /// </summary>
        public void OnTriggerFbParallelUnder() {
            // Only the FB parallel inserts are refused in active vertical-line mode. The plain
            // parallel handlers do not check it.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) {
                return;
            }
            // Both guards return before the remembered choice is touched.
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) {
                return;
            }

            this.TootipTrigger = "PRG_InsertParallelFBTriggerUnder";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelFBTriggerUnder.ico"));
            LadderCanvasVM.OnTriggerFbParallelUnder();

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// on FB trigger parallel above
        /// </summary>
        public void OnTriggerFbParallelAbove() {
            // The same vertical-line guard as OnTriggerFbParallelUnder.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) {
                return;
            }
            // No selection on a network-only focus means no insert and no change to the button.
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection()) {
                return;
            }
            this.TootipTrigger = "PRG_InsertParallelFBTriggerAbove";
            this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelFBTriggerAbove.ico"));
            LadderCanvasVM.OnTriggerFbParallelAbove();

            this.RaisePropertyChanged("TootipTrigger");
            this.RaisePropertyChanged("IconTrigger");
        }

        /// <summary>
        /// initializes trigger function
        /// </summary>
        /// <param name="isTriggerVisible">enable/disable to use trigger</param>
        public void Initialization(bool isTriggerVisible = true) {
            // When triggers are hidden, the default becomes Not, replacing the rising-edge default
            // set at the field initializer. When the argument is true, the current choice is kept.
            if (!isTriggerVisible) {
                // The field is written directly and both events are raised by hand, so each event
                // fires exactly once.
                this.tootipTrigger = "PRG_TriggerNotTransition";
                this.iconTrigger = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNotTransition.ico"));
                this.RaisePropertyChanged("TootipTrigger");
                this.RaisePropertyChanged("IconTrigger");
            }
        }

        /// <summary>
        /// Get firware platform of Sm600, Sm300 or Dvp
        /// </summary>
        /// <returns>type of platform</returns>
        public DeviceOption.E_FW_PLATFORM GetDeviceInfo() {
            // Without device info the platform cannot be worked out from product type and series.
            if (LadderCanvasVM.DeviceInfoObject != null)
                return DeviceOption.GetFwPlatform(LadderCanvasVM.DeviceInfoObject.ProductType, LadderCanvasVM.DeviceInfoObject.ProductSeries);

            // DVP is the default platform when the canvas has no device info.
            return DeviceOption.E_FW_PLATFORM.E_DVP;
        }
        #endregion Function
    }
}
