/*
 * A DevExpress window used as a modal message box, with static Show overloads in the style of
 * System.Windows.MessageBox that add a topic, custom button texts, a fixed size and a button to
 * focus first. Overloads without an owner return None when there is no Application. Otherwise they
 * run on the UI dispatcher, using MainWindow as owner. The owner overloads build a new window,
 * attach a MessageBoxViewModel, and route its four click events plus the Escape and Enter keys to
 * one handler that only closes the window. They then queue focus, show the window modally and
 * return ViewModel.Result. The value returned is whatever the view model holds when the window
 * closes, because this class never sets Result itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Core;

namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
  /// <summary>
  /// MessageBoxView.xaml 的交互逻辑
  /// </summary>
  public partial class MessageBoxView : DXWindow
  {
    /// <summary>
    /// Returns null until DataContext holds a MessageBoxViewModel; every static path assigns the
    /// DataContext before it first reads this property.
    /// </summary>
    public MessageBoxViewModel ViewModel
    {
      get
      {
        return this.DataContext as MessageBoxViewModel;
      }
    }

    public MessageBoxView()
    {
      InitializeComponent();

    }

    /// <summary>
    /// This constructor attaches no click or key handlers, so a window built through it does not
    /// close on button clicks the way the static Show paths arrange.
    /// </summary>
    public MessageBoxView(MessageBoxViewModel vm)
    {
      InitializeComponent();

      DataContext = vm;
    }

    /// <summary>
    /// 根据按钮类型定位焦点
    /// </summary>
    /// <param name="type"></param>
    public void FocusButtonByType(ButtonType type)
    {
      // ButtonType.Default, and any value not listed, focuses OKButton.
      switch (type)
      {
        case ButtonType.OK:
          OKButton.Focus();
          break;
        case ButtonType.Yes:
          YesButton.Focus();
          break;
        case ButtonType.No:
          NoButton.Focus();
          break;
        case ButtonType.Cancel:
          CancelButton.Focus();
          break;
        default:
          OKButton.Focus();
          break;
      }
    }

    /// <summary>
    /// The short overloads fill in empty caption and topic strings, an OK button and no icon, and
    /// pass down until they reach the overload without an owner or the one with an owner that both
    /// take a default result.
    /// </summary>
    public static MessageBoxResult Show(string messageBoxText)
    {
      return Show(messageBoxText, string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText)
    {
      return Show(owner, messageBoxText, string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(string messageBoxText, string caption)
    {
      return Show(messageBoxText, caption, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxImage image)
    {
      return Show(messageBoxText, caption, string.Empty, MessageBoxButton.OK, image);
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
    {
      return Show(owner, messageBoxText, caption, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(string messageBoxText, string caption, string topic)
    {
      return Show(messageBoxText, caption, topic, MessageBoxButton.OK, MessageBoxImage.None);
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic)
    {
      return Show(owner, messageBoxText, caption, topic, MessageBoxButton.OK, MessageBoxImage.None);
    }

    /// <summary>
    /// These chain with MessageBoxImage.None and then MessageBoxResult.None as the default result.
    /// </summary>
    public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.Default)
    {
      return Show(messageBoxText, caption, topic, button, MessageBoxImage.None, defaultFocusButton);
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.Default)
    {
      return Show(owner, messageBoxText, caption, topic, button, MessageBoxImage.None, defaultFocusButton);
    }

    public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.Default)
    {
      return Show(messageBoxText, caption, topic, button, icon, MessageBoxResult.None, defaultFocusButton);
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.Default)
    {
      return Show(owner, messageBoxText, caption, topic, button, icon, MessageBoxResult.None, defaultFocusButton);
    }

    public static MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      // Without a running WPF Application there is no dispatcher or main window, so the call
      // returns None and nothing is shown.
      if (Application.Current == null)
        return MessageBoxResult.None;

      // On the UI thread the dialog is shown directly. From any other thread Dispatcher.Invoke
      // blocks the caller until the dialog closes and hands back its result.
      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, button, icon, defaultResult, defaultFocusButton);
        });
      }
    }

    /// <summary>
    /// 提示框
    /// </summary>
    /// <param name="messageBoxText"></param>
    /// <param name="caption"></param>
    /// <param name="topic"></param>
    /// <param name="button"></param>
    /// <param name="icon"></param>
    /// <param name="defaultResult"></param>
    /// <param name="width">窗口显示宽</param>
    /// <param name="height">窗口显示高</param>
    /// <param name="defaultFocusButton"></param>
    /// <returns></returns>
    public static MessageBoxResult Show(string messageBoxText, string caption, string topic, double width, double height, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      // This is the same dispatching pattern, forwarding width and height to the owner overload
      // that takes a fixed size.
      if (Application.Current == null)
        return MessageBoxResult.None;

      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, width, height, button, icon, defaultResult, defaultFocusButton);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, width, height, button, icon, defaultResult, defaultFocusButton);
        });
      }
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      // Each call creates a new window and view model, so no state is carried between calls.
      MessageBoxView dlg = new MessageBoxView();
      // Only this overload makes the dialog Topmost; the overloads with custom texts, fixed size
      // and waiting do not set it.
      dlg.Topmost = true;
      dlg.DataContext = new MessageBoxViewModel(messageBoxText, caption, button, icon, defaultResult)
      {
        Topic = topic
      };
      // All four buttons go to the same handler, which only closes the window, so the handler
      // itself does not record which button was pressed.
      dlg.ViewModel.YesClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.NoClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.OkClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.CancelClick += dlg.ViewModel_ButtonClick;
      // Escape and Enter both close the dialog in the same way. This code does not tell them
      // apart, so the result is the view model's current value.
      dlg.KeyDown += (sender, e) =>
      {
        if (e.Key == Key.Escape)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
        else if (e.Key == Key.Enter)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
      };
      // The window sizes itself to its content, which suits text of varying length.
      dlg.SizeToContent = SizeToContent.WidthAndHeight;
      dlg.Owner = owner;
      dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      dlg.ShowIcon = false;
      dlg.ResizeMode = ResizeMode.NoResize;

      // BeginInvoke queues the focus call, and it runs inside the message loop that ShowDialog
      // starts, once the window is shown. Focusing directly here would happen before ShowDialog is
      // called.
      Application.Current.Dispatcher.BeginInvoke((Action)(() => { dlg.FocusButtonByType(defaultFocusButton); }));
      dlg.ShowDialog();
      // This is read only after ShowDialog returns, that is, after the window has closed.
      return dlg.ViewModel.Result;

    }

    /// <summary>
    /// This overload takes custom texts for the OK, Cancel, Yes and No buttons; apart from them it
    /// follows the same Application check and dispatching as the plain overload.
    /// </summary>
    public static MessageBoxResult Show(string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      if (Application.Current == null)
        return MessageBoxResult.None;

      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.Show(Application.Current.MainWindow, messageBoxText, caption, topic, okContext, cancelContext, yesContext, noContext, button, icon, defaultResult, defaultFocusButton);
        });
      }
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      MessageBoxView dlg = new MessageBoxView();
      dlg.DataContext = new MessageBoxViewModel(messageBoxText, caption, button, icon, defaultResult)
      {
        Topic = topic
      };
      dlg.ViewModel.YesClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.NoClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.OkClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.CancelClick += dlg.ViewModel_ButtonClick;
      // The button texts are assigned after the view model is built but before ShowDialog, so they
      // are in place when the window first renders.
      dlg.ViewModel.OkContext = okContext;
      dlg.ViewModel.CancelContext = cancelContext;
      dlg.ViewModel.YesContext = yesContext;
      dlg.ViewModel.NoContext = noContext;
      dlg.KeyDown += (sender, e) =>
      {
        if (e.Key == Key.Escape)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
        else if (e.Key == Key.Enter)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
      };
      dlg.SizeToContent = SizeToContent.WidthAndHeight;
      dlg.Owner = owner;
      dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      dlg.ShowIcon = false;
      dlg.ResizeMode = ResizeMode.NoResize;

      Application.Current.Dispatcher.BeginInvoke((Action)(() => { dlg.FocusButtonByType(defaultFocusButton); }));
      dlg.ShowDialog();
      return dlg.ViewModel.Result;
    }

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, double width, double height, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.Default)
    {
      MessageBoxView dlg = new MessageBoxView();
      // Width and height go to the view model constructor instead of being set on the window
      // directly.
      dlg.DataContext = new MessageBoxViewModel(messageBoxText, caption, width, height, button, icon, defaultResult)
      {
        Topic = topic
      };
      dlg.ViewModel.YesClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.NoClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.OkClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.CancelClick += dlg.ViewModel_ButtonClick;
      dlg.KeyDown += (sender, e) =>
      {
        if (e.Key == Key.Escape)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
        else if (e.Key == Key.Enter)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
      };
      // Manual, unlike the other overloads, so the window does not resize itself to fit its
      // content.
      dlg.SizeToContent = SizeToContent.Manual;
      dlg.Owner = owner;
      dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      dlg.ShowIcon = false;
      dlg.ResizeMode = ResizeMode.NoResize;

      Application.Current.Dispatcher.BeginInvoke((Action)(() => { dlg.FocusButtonByType(defaultFocusButton); }));
      dlg.ShowDialog();
      return dlg.ViewModel.Result;

    }

    /// <summary>
    /// These waiting-dialog wrappers use the same Application check and UI-dispatcher routing,
    /// filling in empty caption or topic strings.
    /// </summary>
    public static MessageBoxResult ShowWaittingDialog(string messageBoxText)
    {
      if (Application.Current == null)
        return MessageBoxResult.None;

      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, string.Empty, string.Empty);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, string.Empty, string.Empty);
        });
      }
    }

    public static MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption)
    {
      if (Application.Current == null)
        return MessageBoxResult.None;

      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, caption, string.Empty);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, caption, string.Empty);
        });
      }
    }

    public static MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption, string topic)
    {
      if (Application.Current == null)
        return MessageBoxResult.None;

      if (Application.Current.Dispatcher.CheckAccess())
      {
        return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, caption, topic);
      }
      else
      {
        return Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
        {
          return MessageBoxView.ShowWaittingDialog(Application.Current.MainWindow, messageBoxText, caption, topic);
        });
      }
    }

    public static MessageBoxResult ShowWaittingDialog(Window owner, string messageBoxText, string caption, string topic, ButtonType defaultFocusButton = ButtonType.Default)
    {
      MessageBoxView dlg = new MessageBoxView();
      // This uses the three-argument view model constructor with true, in place of the button,
      // icon and default result that the other overloads pass.
      dlg.DataContext = new MessageBoxViewModel(messageBoxText, caption, true)
      {
        Topic = topic
      };
      dlg.ViewModel.YesClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.NoClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.OkClick += dlg.ViewModel_ButtonClick;
      dlg.ViewModel.CancelClick += dlg.ViewModel_ButtonClick;
      dlg.KeyDown += (sender, e) =>
      {
        if (e.Key == Key.Escape)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
        else if (e.Key == Key.Enter)
          (sender as MessageBoxView)?.ViewModel_ButtonClick(sender, e);
      };
      dlg.SizeToContent = SizeToContent.WidthAndHeight;
      dlg.Owner = owner;
      dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      dlg.ShowIcon = false;
      dlg.ResizeMode = ResizeMode.NoResize;

      Application.Current.Dispatcher.BeginInvoke((Action)(() => { dlg.FocusButtonByType(defaultFocusButton); }));
      dlg.ShowDialog();
      return dlg.ViewModel.Result;

    }
    /// <summary>
    /// This is shared by the click events and the key handler; in both cases it only closes the
    /// window.
    /// </summary>
    private void ViewModel_ButtonClick(object sender, EventArgs e)
    {
      // Click events arrive with plain EventArgs. Only the key path is marked Handled, which stops
      // the Escape or Enter key event from reaching later handlers.
      if (e is KeyEventArgs)
        (e as KeyEventArgs).Handled = true;
      this.Close();
    }
  }
}
