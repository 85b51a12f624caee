/*
 * View model for the ladder editor's jump-insertion button. The stored TootipJump key also serves
 * as the mode: "PRG_Jump", "PRG_InsertParallelJumpUnder" or "PRG_InsertParallelJumpAbove". The
 * getter localizes that key, so the comparisons in OnJumpOption, IsInsertUnderAbove and
 * GetInsertDirection compare localized text on both sides. The parallel commands switch the key
 * and icon and then call the canvas; OnJumpOption repeats whichever mode is current, and a plain
 * jump resets the mode to "PRG_Jump". The canvas view model and online mode are obtained through
 * constructor delegates each time they are needed.
 */
#region using
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
#endregion using

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMJumpFunction : UIViewModelBase
    {
        /// <summary>
        /// Returns the canvas view; LadderCanvasVM casts it to LadderCanvasView on each access.
        /// </summary>
        Func<Object> getLadderCanvasView = null;
        Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus = null;

        public LadderEditorVMJumpFunction(Func<Object> getLadderCanvasView, Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        /// <summary>
        /// Calls the delegate on each read, so the value is always the current mode.
        /// </summary>
        ProgrammingDef.ONLINE_MODE OnlineMode
        {
            get { return getOnlineStatus(); }
        }

        /// <summary>
        /// Fails with NullReferenceException if the delegate returns anything other than a
        /// LadderCanvasView, because the `as` cast yields null.
        /// </summary>
        LadderCanvasVM LadderCanvasVM
        {
            get { return (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM; }
        }
        
        #region 按鈕的Tooltip
        /// <summary>
        /// Holds a language key, not display text; it is localized only when TootipJump is read.
        /// </summary>
        private String tootipJump = "PRG_Jump";
        /// <summary>
        /// 跳轉
        /// </summary>
        public String TootipJump
        {
            get
            {
                // Translated on every read, so raising change notification (as LanguageChanged
                // does) is enough to show the new language.
                return UIFrameworkManager.LanguageManager.GetString(tootipJump);
            }
            set
            {
                tootipJump = value;
                RaisePropertyChanged("TootipJump");
            }
        }

        private ImageSource iconJump = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Jump.ico"));
        /// <summary>
        /// 跳轉
        /// </summary>
        public ImageSource IconJump
        {
            get
            {
                return iconJump;
            }
            set
            {
                iconJump = value;
                RaisePropertyChanged("IconJump");
            }
        }

        /// <summary>
        /// OnJumpOption sets this to false in the debug modes; nothing in this class sets it back
        /// to true.
        /// </summary>
        public bool JumpEnabled
        {
            get { return GetProperty(() => JumpEnabled); }
            set { SetProperty(() => JumpEnabled, value); }
        }

        public bool JumpParallelEnabled
        {
            get { return GetProperty(() => JumpParallelEnabled); }
            set { SetProperty(() => JumpParallelEnabled, value); }
        }

        private ICommand _jumpOptionCommand;
        public ICommand JumpOptionCommand
        {
            get
            {
                // Each command is created on first read and the same instance is returned
                // afterwards.
                if (_jumpOptionCommand == null)
                {
                    _jumpOptionCommand = DelegateCommandFactory.Create(OnJumpOption);
                }
                return _jumpOptionCommand;
            }
        }

        private ICommand _jumpCommand;
        public ICommand JumpCommand
        {
            get
            {
                if (_jumpCommand == null)
                {
                    _jumpCommand = DelegateCommandFactory.Create(OnJump);
                }
                return _jumpCommand;
            }
        }

        private ICommand _jumpParallelUnderCommand;
        public ICommand JumpParallelUnderCommand
        {
            get
            {
                if (_jumpParallelUnderCommand == null)
                {
                    _jumpParallelUnderCommand = DelegateCommandFactory.Create(OnJumpParallelUnder);
                }
                return _jumpParallelUnderCommand;
            }
        }

        private ICommand _jumpParallelAboveCommand;
        public ICommand JumpParallelAboveCommand
        {
            get
            {
                if (_jumpParallelAboveCommand == null)
                {
                    _jumpParallelAboveCommand = DelegateCommandFactory.Create(OnJumpParallelAbove);
                }
                return _jumpParallelAboveCommand;
            }
        }
        #endregion

        public bool IsFocusOnNetworkOnly()
        {
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }

        /// <summary>
        /// Only notifies; the getter then returns the key translated into the current language.
        /// </summary>
        public void LanguageChanged()
        {
            RaisePropertyChanged("TootipJump");
        }

        /// <summary>
        /// Resets the mode to plain jump, lets the canvas insert using the given text, hit type and
        /// target block, and returns the canvas result.
        /// </summary>
        public bool OnJump(string value = "",  HIT_TYPE hitType = HIT_TYPE.HITTYPE_NA, long targetBlockID = 0)
        {
            TootipJump = "PRG_Jump";
            // The field is assigned directly, so no IconJump notification is sent until after the
            // canvas call.
            iconJump = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Jump.ico"));
            bool result = LadderCanvasVM.OnJump(value, hitType, targetBlockID);
            RaisePropertyChanged("TootipJump");
            RaisePropertyChanged("IconJump");
            return result;
        }

        //一鍵跳轉
        private void OnJump()
        {           
            // Passing a HIT_TYPE with no string selects the private OnJump(HIT_TYPE, long, bool)
            // overload, since the enum does not convert to the public overload's string parameter.
            // HITTYPE_SELECTEDNETWORK is used when focus is only on a network, and HITTYPE_NA
            // otherwise.
            if (IsFocusOnNetworkOnly())
            {
                OnJump(HIT_TYPE.HITTYPE_SELECTEDNETWORK);
            }
            else
            {
                OnJump(HIT_TYPE.HITTYPE_NA);
            }
        }

        public void OnJumpOption()
        {
            // In DEBUG_RUN, DEBUG_STOP or DEBUG_PROGRAM_DOWNLOAD_FINISH, the button is disabled
            // and nothing is inserted.
            if(OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_RUN || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP
                || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_PROGRAM_DOWNLOAD_FINISH)
            {
                JumpEnabled = false;
                return;
            }

            OnJumpOption(HIT_TYPE.HITTYPE_NA);
        }

        /// <param name="isDragDrop">drag and drop在這裡不處理執行，因為被取消的drag and drop過程會被認為有執行</param>
        public void OnJumpOption(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            // The direction is used only by the drag-and-drop check that follows.
            INSERT_DIRECTION direction = Model.Utilities.GetDirection(hitType, true);

            if (isDragDrop)
            {
                // A drag-drop onto a parallel front or next position does a plain jump with
                // isDragDrop true, which leaves the current mode and icon as they were.
                if (direction == INSERT_DIRECTION.DIRECTION_NETWORK_PARALLEL_FRONT ||
                direction == INSERT_DIRECTION.DIRECTION_NETWORK_PARALLEL_NEXT)
                {
                    OnJump(hitType, targetBlockID, true);
                    return;
                }
            }

            // Repeats the current mode. The parallel branches ignore hitType and targetBlockID,
            // and text that matches none of the three keys falls back to a plain jump.
            if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_Jump"))
            {
                OnJump(hitType, targetBlockID);
            }
            else if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpUnder"))
            {
                OnJumpParallelUnder();
            }
            else if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpAbove"))
            {
                OnJumpParallelAbove();
            }
            // default
            else
            {
                OnJump(hitType, targetBlockID);
            }
        }

        public bool IsInsertUnderAbove()
        {
            bool isInsert = false;
            // True only when the mode is one of the two parallel variants.
            if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpUnder") ||
                TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpAbove"))
            {
                isInsert = true;
            }

            return isInsert;
        }

        /// <summary>
        /// Maps the mode to a direction: plain jump gives DIRECTION_INSERT_SIGNAL, under gives
        /// DIRECTION_NETWORK_PARALLEL_NEXT, above gives DIRECTION_NETWORK_PARALLEL_FRONT, and
        /// anything else gives DIRECTION_NA.
        /// </summary>
        public INSERT_DIRECTION GetInsertDirection()
        {
            INSERT_DIRECTION direction = INSERT_DIRECTION.DIRECTION_NA;

            if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_Jump"))
            {
                direction = INSERT_DIRECTION.DIRECTION_INSERT_SIGNAL;
            }
            else if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpUnder"))
            {
                direction = INSERT_DIRECTION.DIRECTION_NETWORK_PARALLEL_NEXT;
            }
            else if (TootipJump == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelJumpAbove"))
            {
                direction = INSERT_DIRECTION.DIRECTION_NETWORK_PARALLEL_FRONT;
            }

            return direction;
        }

        private void OnJump(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            // Except during drag-and-drop, resets the mode to plain jump. It always passes an
            // empty value string to the canvas and discards the canvas result.
            if (!isDragDrop)
            {
                TootipJump = "PRG_Jump";
                iconJump = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Jump.ico"));
            }
            LadderCanvasVM.OnJump("", hitType, targetBlockID);
            RaisePropertyChanged("TootipJump");
            RaisePropertyChanged("IconJump");
        }

        private void OnJumpParallelUnder()
        {
            // When the canvas is in active vertical-line mode, returns before changing the mode,
            // so the button stays as it was.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) return;

            //如果是試算區就不要動大圖上的內容
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection())
            {
                return;
            }

            // The mode is switched before the canvas call, so a later OnJumpOption repeats the
            // under insertion.
            TootipJump = "PRG_InsertParallelJumpUnder";
            iconJump = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelJumpUnder.ico"));
            LadderCanvasVM.OnJumpParallelUnder();
            RaisePropertyChanged("TootipJump");
            RaisePropertyChanged("IconJump");
        }

        private void OnJumpParallelAbove()
        {
            // Uses the same two guards as OnJumpParallelUnder before switching to the above mode.
            if (LadderCanvasVM.IsOnActiveVerticalLineMode()) return;

            //如果是試算區就不要動大圖上的內容
            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection())
            {
                return;
            }

            // Stores the above key, so GetInsertDirection then reports
            // DIRECTION_NETWORK_PARALLEL_FRONT.
            TootipJump = "PRG_InsertParallelJumpAbove";
            iconJump = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelJumpAbove.ico"));
            LadderCanvasVM.OnJumpParallelAbove();
            RaisePropertyChanged("TootipJump");
            RaisePropertyChanged("IconJump");
        }
    }
}
