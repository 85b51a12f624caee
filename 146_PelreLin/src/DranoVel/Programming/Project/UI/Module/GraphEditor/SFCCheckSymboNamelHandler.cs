namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 檢查符號表名稱處理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public delegate bool? SFCCheckSymboNamelHandler(object sender, CheckAddSymbolEventArgs e);
}
