/*
 * Declares a contract to record exceptions with their source, report project-open failures and
 * build a detail message.
 */
using System;
using System.Windows;

namespace PelreLin.DIAStudio.Interface
{
    public interface IProjectExceptionManager
    {
        bool HasOpenProjectException { get; }

        void AddException(String source, Exception e, Boolean bIsShowDetailException = false);

        String GetDetailExceptionMsg();
    }
}
