using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    /// <summary>
    /// 提供呼叫顯示錯誤訊息時使用的行為與資料。
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// 開放或禁止自動等待顯示。
        /// </summary>
        /// <remarks>true為開放等待顯示；否則，為false。</remarks>
        bool IsSupportWaittingView { get; }

        /// <summary>
        /// 顯示訊息方塊將包含訊息方塊顯示的文字。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText);

        /// <summary>
        /// 顯示具有指定文字和 <see cref="Window"/> 做為訊息方塊的擁有者。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText);

        /// <summary>
        /// 顯示指定文字及標題的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>        
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption);

        /// <summary>
        /// 顯示指定文字及標題的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>  
        /// <param name="image">訊息方塊圖示。</param> 
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, MessageBoxImage image);

        /// <summary>
        /// 顯示具有指定文字、標題及 <see cref="Window"/> 做為訊息方塊的擁有者。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>        
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption);

        /// <summary>
        /// 顯示具有指定文字、標題及主題資訊的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, string topic);

        /// <summary>
        /// 顯示具有指定文字、標題、主題資訊及 <see cref="Window"/> 做為訊息方塊的擁有者。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic);

        /// <summary>
        /// 顯示具有指定文字、標題、按鈕及主題資訊的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定文字、標題、按鈕、主題資訊及 <see cref="Window"/> 做為訊息方塊的擁有者。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定文字、標題、按鈕、主題資訊及圖示的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="icon">要顯示在訊息方塊的圖示。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定文字、標題、按鈕、主題資訊、圖示及擁有者的訊息方塊。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="icon">要顯示在訊息方塊的圖示。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定的文字、標題、主題資訊、按鈕、圖示及預設結果的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="icon">要顯示在訊息方塊的圖示。</param>
        /// <param name="defaultResult">訊息方塊的預設結果。此結果在使用者按 ENTER 時會傳回。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定的文字、標題、主題資訊、按鈕、圖示、 <see cref="Window"/> 的擁有者及預設結果的訊息方塊。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="button">要顯示在訊息方塊的按鈕。</param>
        /// <param name="icon">要顯示在訊息方塊的圖示。</param>
        /// <param name="defaultResult">訊息方塊的預設結果。此結果在使用者按 ENTER 時會傳回。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定的文字、標題、主題資訊、圖示、語言內容的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="okContext">訊息內容使用的語系。</param>
        /// <param name="cancelContext">訊息內容使用的語系。</param>
        /// <param name="yesContext">訊息內容使用的語系。</param>
        /// <param name="noContext">訊息內容使用的語系。</param>
        /// <param name="button">訊息方塊顯示的按鈕。</param>
        /// <param name="icon">訊息方塊顯示的圖示。</param>
        /// <param name="defaultResult">訊息方塊的預設結果。此結果在使用者按 ENTER 時會傳回。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示具有指定的文字、標題、主題資訊、圖示、語言內容及 <see cref="Window"/> 做為訊息方塊的擁有者的訊息方塊。
        /// </summary>
        /// <param name="owner">要顯示所屬訊息方塊的 <see cref="Window"/>。</param>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <param name="okContext">訊息內容使用的語系。</param>
        /// <param name="cancelContext">訊息內容使用的語系。</param>
        /// <param name="yesContext">訊息內容使用的語系。</param>
        /// <param name="noContext">訊息內容使用的語系。</param>
        /// <param name="button">訊息方塊顯示的按鈕。</param>
        /// <param name="icon">訊息方塊顯示的圖示。</param>
        /// <param name="defaultResult">訊息方塊的預設結果。此結果在使用者按 ENTER 時會傳回。</param>
        /// <param name="defaultFocusButton">訊息方塊要預設焦點的按鈕。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult Show(Window owner, string messageBoxText, string caption, string topic, string okContext, string cancelContext, string yesContext, string noContext, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, ButtonType defaultFocusButton = ButtonType.OK);

        /// <summary>
        /// 顯示等待的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult ShowWaittingDialog(string messageBoxText);

        /// <summary>
        /// 顯示等待的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param> 
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption);

        /// <summary>
        /// 顯示等待的訊息方塊。
        /// </summary>
        /// <param name="messageBoxText">要顯示在訊息方塊的文字。</param>
        /// <param name="caption">訊息方塊的標題。</param>
        /// <param name="topic">要連結的主題資訊。</param>
        /// <returns>訊息方塊傳回值<see cref="MessageBoxResult"/>。</returns>
        MessageBoxResult ShowWaittingDialog(string messageBoxText, string caption, string topic);
    }
}
