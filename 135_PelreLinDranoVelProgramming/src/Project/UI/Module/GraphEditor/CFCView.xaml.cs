/*
 * Builds the CFC editor view. It creates a Windows Forms CanvasForm, sets a CFCViewModel over that
 * canvas and the worksheet as the DataContext, and hosts the form in a stretched WindowsFormsHost
 * added to MainDock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.UI.Utility;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interaction logic for CFCView.xaml
    /// </summary>
    public partial class CFCView : UserControl
    {
        public CFCView( CFCWorkSheet cfcWorkSheet )
        {
            // Runs first so that MainDock, declared in the XAML, exists before the host is added
            // to it.
            this.InitializeComponent();

            this.canvasForm = new CanvasForm();

            this.DataContext = new CFCViewModel( this.canvasForm, cfcWorkSheet );

            mainWinFormHost = new WindowsFormsHost();
            mainWinFormHost.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            mainWinFormHost.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            // An application-wide Windows Forms setting, applied again each time a view is built.
            System.Windows.Forms.Application.EnableVisualStyles();
            mainWinFormHost.Child = this.canvasForm;

            this.MainDock.Children.Add( mainWinFormHost );
        }

        #region Override method

        #endregion

        WindowsFormsHost mainWinFormHost;

        String selectedItem = "";

        CanvasForm canvasForm;
    }
}
