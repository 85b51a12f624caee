/*
 * Observable status holders for toolbar and ribbon buttons. UiButtonStatus keeps an enabled flag
 * and a visibility value and raises PropertyChanged by name on every assignment; it also carries a
 * PerformClick delegate. Each group class bundles one UiButtonStatus per button and creates them
 * all in its constructor, so none starts out null. Every group except FileGroup lets its buttons
 * be replaced later. DiagramViewBase owns one instance of each group and clears every PerformClick
 * delegate when it is disposed.
 */
using System;

using DevExpress.XtraBars;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Shared
{
    public class UiButtonStatus : PropertyObservable
    {
        #region Members
        /// <summary>
        /// Until first assigned, these hold false and the enum's default value.
        /// </summary>
        private bool _enabled;
        private BarItemVisibility _visibility;
        #endregion

        #region Initial
        public UiButtonStatus()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged, so listeners can get
        /// repeated notifications.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // The string must match the property name; renaming the property without updating
                // it stops bound listeners from reacting.
                OnPropertyChanged("Enabled");
            }
        }

        public BarItemVisibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Null until assigned, and its changes raise no notification; it returns a bool, and
        /// DiagramViewBase nulls it on dispose.
        /// </summary>
        public Func<bool> PerformClick { get; set; }
        #endregion
    }

    /// <summary>
    /// Replacing one of these buttons through its setter does not carry over listeners attached to
    /// the old instance.
    /// </summary>
    public class BarStatus
    {
        #region Initial
        public BarStatus()
        {
            Communication = new UiButtonStatus();
            IsOnlineText = new UiButtonStatus();
            CommSetting = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus Communication { get; set; }
        public UiButtonStatus IsOnlineText { get; set; }
        public UiButtonStatus CommSetting { get; set; }
        #endregion
    }

    /// <summary>
    /// Same pattern: every button is created up front and can be swapped through its setter.
    /// </summary>
    public class CommunicationGroup
    {
        #region Initial
        public CommunicationGroup()
        {
            Upload = new UiButtonStatus();
            Download = new UiButtonStatus();
            Scan = new UiButtonStatus();
            OnlineMode = new UiButtonStatus();
            CommunicationSetting = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus Upload { get; set; }
        public UiButtonStatus Download { get; set; }
        public UiButtonStatus Scan { get; set; }
        public UiButtonStatus OnlineMode { get; set; }
        public UiButtonStatus CommunicationSetting { get; set; }
        #endregion
    }

    /// <summary>
    /// Buttons start non-null; DiagramViewBase clears their PerformClick delegates on dispose.
    /// </summary>
    public class EditGroup
    {
        #region Initial
        public EditGroup()
        {

            Paste = new UiButtonStatus();
            Cut = new UiButtonStatus();
            Copy = new UiButtonStatus();
            Delete = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus Paste { get; set; }
        public UiButtonStatus Cut { get; set; }
        public UiButtonStatus Copy { get; set; }
        public UiButtonStatus Delete { get; set; }
        #endregion
    }

    /// <summary>
    /// Unlike the other groups, these properties are getter-only, so the buttons are fixed once
    /// constructed.
    /// </summary>
    public class FileGroup
    {
        #region Initial
        public FileGroup()
        {
            AddDevice = new UiButtonStatus();
            New = new UiButtonStatus();
            Open = new UiButtonStatus();
            Save = new UiButtonStatus();
            SaveAs = new UiButtonStatus();
            Print = new UiButtonStatus();
            Exit = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus AddDevice { get; }
        public UiButtonStatus New { get; }
        public UiButtonStatus Open { get; }
        public UiButtonStatus Save { get; }
        public UiButtonStatus SaveAs { get; }
        public UiButtonStatus Print { get; }
        public UiButtonStatus Exit { get; }
        #endregion
    }

    /// <summary>
    /// Three buttons, all created in the constructor.
    /// </summary>
    public class HelpGroup
    {
        #region Initial
        public HelpGroup()
        {
            About = new UiButtonStatus();
            RevisionHistory = new UiButtonStatus();
            Help = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus About { get; set; }
        public UiButtonStatus RevisionHistory { get; set; }
        public UiButtonStatus Help { get; set; }
        #endregion
    }

    /// <summary>
    /// Six buttons, all created in the constructor and replaceable afterwards.
    /// </summary>
    public class ToolGroup
    {
        #region Initial
        public ToolGroup()
        {
            DeviceDescriptionFileManager = new UiButtonStatus();
            Environment = new UiButtonStatus();
            POList = new UiButtonStatus();
            PingTestTool = new UiButtonStatus();
            IpManagerTool = new UiButtonStatus();
            DhcpServer = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus DeviceDescriptionFileManager { get; set; }
        public UiButtonStatus Environment { get; set; }
        public UiButtonStatus POList { get; set; }
        public UiButtonStatus PingTestTool { get; set; }
        public UiButtonStatus IpManagerTool { get; set; }
        public UiButtonStatus DhcpServer { get; set; }
        #endregion
    }

    /// <summary>
    /// Two buttons, both created in the constructor.
    /// </summary>
    public class ViewGroup
    {
        #region Initial
        public ViewGroup()
        {
            OutputWindow = new UiButtonStatus();
            ResetLayout = new UiButtonStatus();
        }
        #endregion

        #region Properties
        public UiButtonStatus OutputWindow { get; set; }
        public UiButtonStatus ResetLayout { get; set; }
        #endregion

    }
}
