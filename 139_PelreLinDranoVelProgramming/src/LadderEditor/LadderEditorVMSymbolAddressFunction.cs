/*
 * Holds the ladder editor's operand display mode (symbol, symbol plus address, or address only)
 * and the register and variable comment flags. It keeps them in step with the canvas and with the
 * ProgrammingSettingOption singleton. The current mode is stored only as a language resource key
 * in tootipContent: TootipContent translates it on every read, and SymbolMode maps the translated
 * text back to a SYMBOL_MODE. Each mode method sets the key and the icon, queues the canvas update
 * on the WPF dispatcher at Render priority, and saves the mode. The constructor restores the saved
 * mode and comment flags through the same setters a user action uses.
 */
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMSymbolAddressFunction : UIViewModelBase
    {
        /// <summary>
        /// Holds a resource key, not display text. The getter of TootipContent translates it, and
        /// SymbolMode is derived from it.
        /// </summary>
        string tootipContent = "PRG_SymbolMode";

        ImageSource iconContent = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OnVariableMode.ico"));

        Func<object> getLadderCanvasView;

        Func<ONLINE_MODE> getOnlineStatus;

        #region ICommand
        ICommand _contentOptionCommand;

        ICommand _contentSymbolAndAddressCommand;

        ICommand _contentSymbolCommand;

        ICommand _contentAddressCommand;
        #endregion ICommand

        #region Constructor
        public LadderEditorVMSymbolAddressFunction(Func<object> getLadderCanvasView, Func<ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;

            // Assigning through SymbolMode runs the matching OnContent... method. That sets the
            // key and icon, queues the canvas update and writes the same mode back to the
            // settings.
            var symbolMode = ProgrammingSettingOption.Instance().SymbolMode;
            SymbolMode = symbolMode;

            IsShowRegisterComment = ProgrammingSettingOption.Instance().IsShowRegisterComment;
            IsShowVarComment = ProgrammingSettingOption.Instance().IsShowVarComment;
        }

        string tooltipRawContent;

        /// <summary>
        /// Exposes the untranslated key last given to TootipContent. It raises change notification
        /// only when the key actually differs.
        /// </summary>
        public string TooltipRawContect
        {
            get
            {
                return tooltipRawContent;
            }

            set
            {
                if (value != tooltipRawContent)
                {
                    tooltipRawContent = value;
                    RaisePropertyChanged(nameof(TooltipRawContect));
                }
            }
        }

        #endregion Constructor

        #region Property
        public string TootipContent
        {
            get
            {
                // Translates on every read, so a language switch needs only a fresh notification,
                // which LanguageChanged raises.
                return UIFrameworkManager.LanguageManager.GetString(tootipContent);
            }
            set
            {
                tootipContent = value;
                TooltipRawContect = tootipContent;
                RaisePropertyChanged("TootipContent");
            }
        }

        public bool SymbolAddressModeSwitchingEnabled
        {
            get
            {
                return GetProperty(() => SymbolAddressModeSwitchingEnabled);
            }

            set
            {
                SetProperty(() => SymbolAddressModeSwitchingEnabled, value);
            }
        }

        private ONLINE_MODE OnlineMode
        {
            get
            {
                return getOnlineStatus();
            }
        }

        private LadderCanvasVM LadderCanvasVM
        {
            get
            {
                // Yields null when no canvas view or view model is available. The dispatcher
                // callbacks use ?. on it and skip the update, but IsFocusOnNetworkOnly does not.
                return (getLadderCanvasView() as LadderCanvasView)?.DataContext as LadderCanvasVM;
            }
        }

        #endregion Property

        #region ICommand
        public ICommand ContentOptionCommand
        {
            get
            {
                return _contentOptionCommand ?? (_contentOptionCommand = DelegateCommandFactory.Create(OnContentOption));
            }
        }

        public ICommand ContentSymbolAndAddressCommand
        {
            get
            {
                return _contentSymbolAndAddressCommand ?? (_contentSymbolAndAddressCommand = DelegateCommandFactory.Create(OnContentSymbolAndAddress));
            }
        }

        public ICommand ContentSymbolCommand
        {
            get
            {
                return _contentSymbolCommand ?? (_contentSymbolCommand = DelegateCommandFactory.Create(OnContentSymbol));
            }
        }

        public ICommand ContentAddressCommand
        {
            get
            {
                return _contentAddressCommand ?? (_contentAddressCommand = DelegateCommandFactory.Create(OnContentAddress));
            }
        }

        public ImageSource IconContent
        {
            get
            {
                return iconContent;
            }

            set
            {
                iconContent = value;
                RaisePropertyChanged(nameof(IconContent));
            }
        }

        public bool IsShowRegisterComment
        {
            get
            {
                return GetProperty(() => IsShowRegisterComment);
            }

            set
            {
                // The setting is written before SetProperty, so it is saved even when the value is
                // unchanged.
                ProgrammingSettingOption.Instance().IsShowRegisterComment = value;
                // The change callback OnShowHideRegisterComment pushes the flag to the canvas
                // through the dispatcher.
                SetProperty(() => IsShowRegisterComment, value, OnShowHideRegisterComment);
            }
        }

        bool _isShowVarComment;

        /// <summary>
        /// Uses its own backing field instead of GetProperty. Notification, persistence and the
        /// canvas update all happen only when the value actually changes.
        /// </summary>
        public bool IsShowVarComment
        {
            get
            {
                return _isShowVarComment;
            }

            set
            {
                if (value != _isShowVarComment)
                {
                    _isShowVarComment = value;
                    RaisePropertyChanged(nameof(IsShowVarComment));

                    ProgrammingSettingOption.Instance().IsShowVarComment = _isShowVarComment;

                    // Deferred to Render priority. The lambda reads _isShowVarComment and resolves
                    // the canvas when it runs, so the latest value is applied even after several
                    // quick toggles.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        LadderCanvasVM?.OnShowHideVarComment(_isShowVarComment);
                    }));
                }
            }
        }

        #endregion ICommand

        public bool IsFocusOnNetworkOnly()
        {
            // No null check here, so this requires a live canvas view model.
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }

        public void LanguageChanged()
        {
            RaisePropertyChanged("TootipContent");
        }

        public SYMBOL_MODE SymbolMode
        {
            get
            {
                // Defaults to symbol mode when the translated tooltip matches none of the three
                // keys. The checks run in order, so if two keys ever translate to the same text,
                // the earlier branch wins. For example, a key of "PRG_LD_ADDRESS_MODE" translates
                // to the address text and yields SM_ADDRESS.
                var symbolMode = SYMBOL_MODE.SM_SYMBOL;

                if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_SymbolAndAddressMode"))
                {
                    symbolMode = SYMBOL_MODE.SM_SYMBOL_ADDRESS;
                }
                else if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_SymbolMode"))
                {
                    symbolMode = SYMBOL_MODE.SM_SYMBOL;
                }
                else if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_LD_ADDRESS_MODE"))
                {
                    symbolMode = SYMBOL_MODE.SM_ADDRESS;
                }

                return symbolMode;
            }
            set
            {
                // A value other than the three listed modes is ignored and leaves the current mode
                // unchanged.
                if (value == SYMBOL_MODE.SM_SYMBOL)
                {
                    OnContentSymbol();
                }
                else if (value == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                {
                    OnContentSymbolAndAddress();
                }               
                else if (value == SYMBOL_MODE.SM_ADDRESS)
                {
                    OnContentAddress();
                }
            }
        }

        /// <summary>
        /// Re-applies the mode the tooltip currently names instead of moving to another mode. For
        /// example, while the key is "PRG_LD_ADDRESS_MODE", this calls OnContentAddress again. An
        /// unmatched tooltip falls back to symbol mode.
        /// </summary>
        public void OnContentOption()
        {
            if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_SymbolAndAddressMode"))
            {
                OnContentSymbolAndAddress();
            }
            else if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_SymbolMode"))
            {
                OnContentSymbol();
            }
            else if (TootipContent == UIFrameworkManager.LanguageManager.GetString("PRG_LD_ADDRESS_MODE"))
            {
                OnContentAddress();
            }
            else
            {
                OnContentSymbol();
            }
        }

        public void OnContentSymbolAndAddress()
        {
            TootipContent = "PRG_SymbolAndAddressMode";
            // A new BitmapImage is decoded on every mode switch and assigned through the notifying
            // setter.
            IconContent = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OnVariableAddressMode.ico"));

            // The canvas update is queued rather than run inline, so it happens after this method
            // returns and after the new tooltip and icon have been set.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                LadderCanvasVM?.OnContentSymbolAndAddressMode(SYMBOL_MODE.SM_SYMBOL_ADDRESS);
            }));

            ProgrammingSettingOption.Instance().SymbolMode = SYMBOL_MODE.SM_SYMBOL_ADDRESS;
        }

        public void OnContentSymbol()
        {
            TootipContent = "PRG_SymbolMode";
            IconContent = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OnVariableMode.ico"));

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                LadderCanvasVM?.OnContentSymbolAndAddressMode(SYMBOL_MODE.SM_SYMBOL);
            }));

            // Symbol-only mode forces register comments off. Going through the property also saves
            // the flag and queues its own canvas update, after the mode update queued above, at
            // the same priority.
            if (IsShowRegisterComment)
            {
                IsShowRegisterComment = false;
            }

            ProgrammingSettingOption.Instance().SymbolMode = SYMBOL_MODE.SM_SYMBOL;
        }

        public void OnContentAddress()
        {
            TootipContent = "PRG_LD_ADDRESS_MODE";
            IconContent = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_OnAddressMode.ico"));

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                LadderCanvasVM?.OnContentSymbolAndAddressMode(SYMBOL_MODE.SM_ADDRESS);
            }));

            // Address-only mode forces variable comments off by the same route, through the
            // property setter, which saves the flag and queues a canvas update.
            if (IsShowVarComment)
            {
                IsShowVarComment = false;
            }

            ProgrammingSettingOption.Instance().SymbolMode = SYMBOL_MODE.SM_ADDRESS;
        }

        #region Private Methods
        private void OnShowHideRegisterComment()
        {
            // The flag is read when the queued action runs, not when it is queued, so the canvas
            // receives the value current at Render time.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                LadderCanvasVM?.OnShowHideRegisterComment(IsShowRegisterComment);
            }));
        }
        #endregion Private Methods
    }
}
