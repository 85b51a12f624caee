/*
 * Hosts the certificate list UI by wrapping the given CertificationManagement in a
 * CertificationViewModel and binding that as the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.DevExpressExtension.Grid;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification
{
    /// <summary>
    /// Interaction logic for CertificationView.xaml
    /// </summary>
    public partial class CertificationView : UserControl, IDisposable
    {
        private readonly CertificationViewModel _certificationViewModel;

        public CertificationView(CertificationManagement serverCertification)
        {
            InitializeComponent();
            _certificationViewModel = new CertificationViewModel(serverCertification);

            DataContext = _certificationViewModel;
        }

        /// <summary>
        /// Forwards to the view model, which detaches its handlers from the model's lists; until
        /// this runs, the model's collections keep the view model reachable.
        /// </summary>
        public void Dispose()
        {
            _certificationViewModel.Dispose();
        }
    }
}
