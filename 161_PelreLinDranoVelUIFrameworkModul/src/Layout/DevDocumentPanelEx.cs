/*
 * A DevExpress document panel that turns its own selection state into a bindable flag and copies
 * the resulting visibility onto a DocumentPanelViewModel held in its DataContext. A change in
 * selection sets IsShowOnScreen. The property-changed callback then works out the view model's
 * flag as IsShowOnScreen or IsActive, and forces it to true when the panel is the last item of its
 * parent DocumentGroup. Because WPF runs the callback only when the value really changes, setting
 * the same value twice does not work out the view model flag again.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Docking;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
  /// <summary>
  /// Dev文档面板
  /// </summary>
  public class DevDocumentPanelEx : DocumentPanel
  {
    #region properity
    /// <summary>
    /// 显示绑定界面
    /// </summary>
    public static readonly DependencyProperty IsShowOnScreenProperty =
      DependencyProperty.Register("IsShowOnScreen", typeof(bool), typeof(DevDocumentPanelEx), new PropertyMetadata(false, IsShowOnScreenPropertyChanged));

    /// <summary>
    /// 显示绑定界面
    /// </summary>
    public bool IsShowOnScreen
    {
      get
      {
        return (bool)GetValue(IsShowOnScreenProperty);
      }
      set
      {
        SetValue(IsShowOnScreenProperty, value);
      }
    }
    #endregion

    #region protected method
    /// <summary>
    /// Item被选中
    /// </summary>
    protected override void OnIsSelectedItemChanged()
    {
      base.OnIsSelectedItemChanged();

      // This assignment reaches IsShowOnScreenPropertyChanged only when the selection differs from
      // the stored value, so selecting an already shown panel again leaves the view model
      // untouched.
      IsShowOnScreen = IsSelectedItem; //设置是否显示
    }
    #endregion

    #region private method
    /// <summary>
    /// 显示在屏幕上属性，值改变时产生触发
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    private static void IsShowOnScreenPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      DevDocumentPanelEx docPanel = obj as DevDocumentPanelEx;
      // The callback is registered only for this type, but the cast guards against other owners; a
      // null result means nothing is updated.
      if (docPanel == null)
        return;

      DocumentPanelViewModel uc = null ;
      if (docPanel.DataContext != null)
      {
        #region Content control
        // A DataContext of any other type is ignored, so panels bound to other view models never
        // receive the flag.
        uc = docPanel.DataContext as DocumentPanelViewModel;
        if (uc != null)
        {
          // IsActive is combined with OR, so a panel that is active but not the selected item
          // still reports itself as shown. For example, IsShowOnScreen false and IsActive true
          // gives true.
          uc.IsShowOnScreen = docPanel.IsShowOnScreen || docPanel.IsActive;  //也需要激活的
          //文档界面最后一个，不能被关闭。
          //Dev 版本的文档界面容器本身不要求一定有内容
          if (uc.IsShowOnScreen == false 
            && docPanel.Parent is DocumentGroup 
            && (docPanel.Parent as DocumentGroup).Items.Count <= 1)
          {
            // Example: a group with Items.Count 1 whose panel is deselected gives false above, and
            // this line turns it back to true. An empty group (count 0) is covered by the same <=
            // 1 test.
            uc.IsShowOnScreen = true;
          }
        }
        #endregion
      }
    }
    #endregion
  }
}
