using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Pastes the copied networks several times; each copy moves every address of the networks on by its
    /// parameter's offset (copy n by n offsets).
    /// </summary>
    public class NetworkContinuousPasteManager : INetworkContinuousPasteManager
    {
        /// <summary>The most copies one paste makes.</summary>
        public const int MaxPastingTimes = 1000;

        private static readonly Regex AddressPattern = new Regex(@"^(?<prefix>[A-Za-z%]+)(?<number>\d+)$");

        private readonly XElement element;
        private readonly AddressManager addressManager;

        public NetworkContinuousPasteManager(XElement element, AddressManager addressManager)
        {
            this.element = element;
            this.addressManager = addressManager;
        }

        public string PastingTimes { get; set; } = "1";

        public string BatchOffset { get; set; } = "0";

        public int PastingTimesForFindingInvalid { get; set; }

        public bool AnyOffsetInvalid { get; set; }

        public ObservableCollection<NetworkParamOffset> ParamOffsets { get; set; } = new ObservableCollection<NetworkParamOffset>();

        public event Action ReloadTableEvent;

        /// <summary>Lists each address that the networks name, with the batch offset.</summary>
        public void SyncNetworkParamOffsets()
        {
            var addresses = element.DescendantNodes().OfType<XText>().Select(t => t.Value.Trim())
                .Where(IsAddress).Distinct(StringComparer.OrdinalIgnoreCase);
            ParamOffsets = new ObservableCollection<NetworkParamOffset>(addresses.Select(a => new NetworkParamOffset { Param = a, Offset = BatchOffset }));
            ReloadTableEvent?.Invoke();
        }

        public void SyncNetworkParamOffset(NetworkParamOffset paramOffset)
        {
            paramOffset.Offset = BatchOffset;
            ReloadTableEvent?.Invoke();
        }

        public bool ValidatePastingTimes()
        {
            return int.TryParse(PastingTimes, out int times) && times >= 1 && times <= MaxPastingTimes;
        }

        public CheckPastedNetworkElementState TryGetValidPasteNetworkElements(out List<XElement> result, out NetworkParamOffset invalidItem)
        {
            result = new List<XElement>();
            invalidItem = null;
            AnyOffsetInvalid = false;
            if (!ValidatePastingTimes())
            {
                return CheckPastedNetworkElementState.OverPastingLimit;
            }

            int times = int.Parse(PastingTimes);
            for (int copy = 1; copy <= times; copy++)
            {
                var moved = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (NetworkParamOffset param in ParamOffsets)
                {
                    string address = MoveAddress(param, copy);
                    if (address == null)
                    {
                        invalidItem = param;
                        PastingTimesForFindingInvalid = copy;
                        AnyOffsetInvalid = true;
                        return CheckPastedNetworkElementState.FindInvalidWhenPasting;
                    }
                    moved[param.Param] = address;
                }

                XElement pasted = new XElement(element);
                foreach (XText text in pasted.DescendantNodes().OfType<XText>())
                {
                    if (moved.TryGetValue(text.Value.Trim(), out string address))
                        text.Value = address;
                }
                result.AddRange(pasted.DescendantsAndSelf("ldNetwork"));
            }
            return CheckPastedNetworkElementState.Valid;
        }

        /// <summary>The address of the parameter in the copy; null when the offset is not a number or the address does not exist.</summary>
        private string MoveAddress(NetworkParamOffset param, int copy)
        {
            Match match = AddressPattern.Match(param.Param ?? string.Empty);
            if (!match.Success || !int.TryParse(param.Offset, out int offset))
                return null;
            long number = long.Parse(match.Groups["number"].Value) + (long)offset * copy;
            string address = number < 0 ? null : match.Groups["prefix"].Value + number;
            return address != null && IsAddress(address) ? address : null;
        }

        private bool IsAddress(string text)
        {
            return AddressPattern.IsMatch(text) && (addressManager == null || addressManager.IsValidAddress(text));
        }

        public void Dispose()
        {
            ReloadTableEvent = null;
        }
    }

    /// <summary>
    /// The continuous paste dialog: times, batch offset and the offsets of the parameters.
    /// </summary>
    public class NetworkContinuousPasteVM : IDisposable
    {
        private readonly INetworkContinuousPasteManager manager;

        public NetworkContinuousPasteVM(INetworkContinuousPasteManager manager)
        {
            this.manager = manager;
        }

        public event Action ExecutionEvent;
        public event Action CancelEvent;
        public event Action SetBatchOffsetEvent;

        public string PastingTimes
        {
            get { return manager.PastingTimes; }
            set { manager.PastingTimes = value; }
        }

        public string BatchOffset
        {
            get { return manager.BatchOffset; }
            set { manager.BatchOffset = value; }
        }

        public ObservableCollection<NetworkParamOffset> ParamOffsets => manager.ParamOffsets;

        public void Execute() => ExecutionEvent?.Invoke();

        public void Cancel() => CancelEvent?.Invoke();

        public void SetBatchOffset() => SetBatchOffsetEvent?.Invoke();

        public void Dispose()
        {
            ExecutionEvent = null;
            CancelEvent = null;
            SetBatchOffsetEvent = null;
        }
    }

    /// <summary>
    /// The batch offset dialog: the offset typed is given to every parameter.
    /// </summary>
    public class NetworkContinuousPasteOffsetVM : IDisposable
    {
        private readonly INetworkContinuousPasteManager manager;

        public NetworkContinuousPasteOffsetVM(INetworkContinuousPasteManager manager)
        {
            this.manager = manager;
        }

        public event Action ExecutionEvent;
        public event Action CancelEvent;

        public string BatchOffset
        {
            get { return manager.BatchOffset; }
            set { manager.BatchOffset = value; }
        }

        public void Execute()
        {
            manager.SyncNetworkParamOffsets();
            ExecutionEvent?.Invoke();
        }

        public void Cancel() => CancelEvent?.Invoke();

        public void Dispose()
        {
            ExecutionEvent = null;
            CancelEvent = null;
        }
    }

    /// <summary>
    /// Content of the batch offset dialog, bound to its view model.
    /// </summary>
    public class NetworkContinuousPasteOffsetView : UserControl
    {
        public NetworkContinuousPasteOffsetView(object viewModel)
        {
            DataContext = viewModel;
            var offset = new TextBox();
            offset.SetBinding(TextBox.TextProperty, new Binding("BatchOffset") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Content = offset;
        }
    }
}
