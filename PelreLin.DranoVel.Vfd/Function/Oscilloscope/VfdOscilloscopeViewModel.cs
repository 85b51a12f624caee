using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Product;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// The oscilloscope document: what VfdOscilloscopeView reads and calls, passed through to the
    /// VfdOscilloscope it shows.
    /// </summary>
    public class VfdOscilloscopeViewModel : DeviceDocumentPanel
    {
        private readonly VfdOscilloscope oscilloscope;
        private VfdDeviceChannel selectedDeviceChannel;
        private ICommand keyPadJogCommand;
        private ICommand keyPadStopCommand;

        public VfdOscilloscopeViewModel(VfdOscilloscope oscilloscope)
        {
            this.oscilloscope = oscilloscope;
            this.Key = VfdOscilloscope.NODE_NAME;
            this.Device = oscilloscope.Device;
            oscilloscope.PropertyChanged += OnModelPropertyChanged;
            if (oscilloscope.AFEKeypadData != null)
            {
                oscilloscope.AFEKeypadData.PropertyChanged += OnModelPropertyChanged;
            }
        }

        public VfdOscilloscope Oscilloscope => oscilloscope;

        public XyOscilloscope DeviceDataXyOscilloscope => oscilloscope.DeviceDataXyOscilloscope;

        public bool IsMNTR => oscilloscope.IsMNTR;

        public VfdSeriesIdCode SeriesIdCode => oscilloscope.OscilloscopeInformation.Id;

        /// <summary>Engineering mode shows the MNTR monitor and value type columns.</summary>
        public bool IsEngineeringMode { get; set; }

        public bool CanEdit => !oscilloscope.IsCapturing;

        public bool CanOpen => !oscilloscope.IsCapturing;

        public VfdChannelGroup ChannelGroup => oscilloscope.ChannelGroup;

        public IEnumerable<VfdChannelGroup> ChannelGroups => oscilloscope.ChannelGroupManager.ChannelGroups;

        public IEnumerable<VfdDeviceChannel> DeviceChannels => oscilloscope.ChannelGroup?.DeviceChannels ?? Enumerable.Empty<VfdDeviceChannel>();

        public IEnumerable<MNTRDefaultItem> MNTRDefaultItems => oscilloscope.MNTRDefaultItems;

        public VfdDeviceChannel SelectedDeviceChannel
        {
            get { return selectedDeviceChannel; }
            set { selectedDeviceChannel = value; RaisePropertyChanged("SelectedDeviceChannel"); }
        }

        #region AFE3000 keypad

        public ICommand KeyPadJogCommand => keyPadJogCommand ?? (keyPadJogCommand = new DelegateCommand(() => oscilloscope.AFEKeypadData?.KeyPadRun()));

        public ICommand KeyPadStopCommand => keyPadStopCommand ?? (keyPadStopCommand = new DelegateCommand(() => oscilloscope.AFEKeypadData?.KeyPadStop()));

        public string KeyPadDispValue
        {
            get { return oscilloscope.AFEKeypadData?.KeyPadDispValue; }
            set { if (oscilloscope.AFEKeypadData != null) oscilloscope.AFEKeypadData.KeyPadDispValue = value; }
        }

        public SetFrequencyInfo KeyPadFInfo => oscilloscope.AFEKeypadData?.KeyPadFInfo;

        public AFEKeyPadDispType KeyPadValueType => oscilloscope.AFEKeypadData?.KeyPadValueType ?? default(AFEKeyPadDispType);

        #endregion

        public string GetUnusedGroupName()
        {
            return oscilloscope.ChannelGroupManager.GetUnusedGroupName();
        }

        public bool CheckChannelGroupNameRepeat(string name)
        {
            return oscilloscope.ChannelGroupManager.ContainChannelGroup(name);
        }

        /// <summary>Adds a customised group holding a copy of the current group's channels and shows it.</summary>
        public void AddGroup(string name)
        {
            var group = VfdChannelGroupsManager.CloneChannelGroup(oscilloscope.ChannelGroup);
            group.Name = name;
            group.ChannelGroupType = VfdChannelGroup.VfdChannelGroupType.Customize;
            oscilloscope.ChannelGroupManager.Add(group);
            oscilloscope.ChannelGroup = group;
            RaisePropertyChanged("ChannelGroups");
        }

        public void ShowFftAnalysisWindow()
        {
            var view = new PelreLin.DranoVel.Product.Function.Oscilloscope.FftAnalysisView(oscilloscope.OscilloscopeInformation.ChannelNumber);
            view.DataContext = new PelreLin.DranoVel.Product.Function.Oscilloscope.FftAnalysisViewModel(new FftOscilloscope(oscilloscope.DeviceDataXyOscilloscope, 256));
            WindowService.CreateWindow("FFT Analysis", view).ShowDialog();
        }

        public void Close()
        {
            oscilloscope.PropertyChanged -= OnModelPropertyChanged;
            if (oscilloscope.AFEKeypadData != null)
            {
                oscilloscope.AFEKeypadData.PropertyChanged -= OnModelPropertyChanged;
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsCapturing":
                    RaisePropertyChanged("CanEdit");
                    RaisePropertyChanged("CanOpen");
                    break;
                case "ChannelGroup":
                    RaisePropertyChanged("ChannelGroup");
                    RaisePropertyChanged("DeviceChannels");
                    break;
                default:
                    RaisePropertyChanged(e.PropertyName);
                    break;
            }
        }
    }
}
