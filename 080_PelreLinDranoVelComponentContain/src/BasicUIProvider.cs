/*
 * Connects a component adapter to the shared UI framework through three delegates. One toggles the
 * loading indicator, one writes messages into the framework's compiler error list, and one shows a
 * framework message box. Each delegate is converted from a private method. The two MessageArg
 * properties are read when a message is raised, not when the delegate is fetched, so set them
 * first.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class BasicUIProvider : IBasicUIProvider
    {
        /// <summary>
        /// Put as-is into the device column of every error-list entry; the empty default gives an
        /// empty column.
        /// </summary>
        public string MessageArg_DeviceName { get; set; } = string.Empty;
        /// <summary>
        /// Used as a language-resource key, not as display text; it is passed to
        /// LanguageManager.GetString for every message, so the shown name follows the current
        /// language.
        /// </summary>
        public string MessageArg_FunctionName { get; set; } = string.Empty;

        /// <summary>
        /// Each get converts the method group into a new delegate instance, so delegates from
        /// separate reads aren't the same reference.
        /// </summary>
        public Action<bool> OnLoading
        {
            get => IsLoading;
        }

        public Action<ShowGeneralMessageArgs> ShowGeneralMessage 
        { 
            get => ShowMessageLog;
        }

        public Func<MessageBoxArgs, System.Windows.Forms.DialogResult> ShowMessageBox
        {
            get => ShowDIAMessageBox;
        }

        /// <summary>
        /// Converts adapter severities into framework severities. A ComponentErrorListItemType
        /// value missing from this map makes ShowMessageLog add nothing and leave the error list
        /// hidden.
        /// </summary>
        private IReadOnlyDictionary<ComponentErrorListItemType, ErrorListItemType> _errorTypeMap =  
            new Dictionary<ComponentErrorListItemType, ErrorListItemType>()
        {
            { ComponentErrorListItemType.Information, ErrorListItemType.Information },
            { ComponentErrorListItemType.Warning, ErrorListItemType.Warning },
            { ComponentErrorListItemType.Error, ErrorListItemType.Error },
        };

        private void IsLoading(bool isLoading)
        {
            // Every call goes straight to the manager; starts and stops are not counted here.
            if (isLoading)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
            }
            else
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
        }

        private void ShowMessageLog(ShowGeneralMessageArgs messageArgs)
        {
            // A null argument is ignored, so no entry is added and the error list stays hidden.
            if (messageArgs != null) 
            {
                ShowMessageLog(messageArgs.ItemType, 
                    UIFrameworkManager.LanguageManager.GetString(MessageArg_FunctionName), 
                    MessageArg_DeviceName, 
                    messageArgs.Description);
            }
        }

        private void ShowMessageLog(
            ComponentErrorListItemType errorListItemType, 
            string functionName, 
            string deviceName, 
            string errMessage)
        {
            if (_errorTypeMap.ContainsKey(errorListItemType))
            {
                // Argument order is message, function, device, then an empty final field; every
                // entry goes to the Compiler list.
                UIFrameworkManager.ErrorListManager.AddItem(
                    new ErrorListItem(ErrorListType.Compiler, 
                        _errorTypeMap[errorListItemType], 
                        errMessage, 
                        functionName,
                        deviceName, 
                        string.Empty));

                // Runs after every successful add, so each logged message also brings the Compiler
                // list into view.
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }
        }

        private System.Windows.Forms.DialogResult ShowDIAMessageBox(MessageBoxArgs messageBoxArgs)
        {
            var dialogResult = System.Windows.Forms.DialogResult.None;

            if (messageBoxArgs != null)
            {
                // The button and icon enums are converted by value name, e.g. a value named YesNo
                // becomes MessageBoxButton.YesNo. If either name fails to parse, no box is shown
                // and None is returned.
                if (Enum.TryParse<MessageBoxButton>(
                    messageBoxArgs.MessageBoxButton.ToString(), out MessageBoxButton messageBoxButton))
                {
                    if (Enum.TryParse<MessageBoxImage>(
                        messageBoxArgs.MessageBoxIcon.ToString(), out MessageBoxImage messageBoxIcon))
                    {
                        // The box's result is converted back into DialogResult by name. The return
                        // value of TryParse is ignored, and on failure it writes the default
                        // DialogResult, which is None.
                        Enum.TryParse<System.Windows.Forms.DialogResult>(
                            MessageBoxService.Show(
                            messageBoxArgs.MessageBoxText,
                            messageBoxArgs.Caption,
                            messageBoxArgs.Topic,
                            messageBoxButton,
                            messageBoxIcon,
                            ButtonType.Default).ToString(),
                            out dialogResult);
                    }
                }
            }

            return dialogResult;
        }
    }
}
