/*
 * Base automation peer for the diagram subclasses. Each Get*Core override first asks
 * DiagramAutomationHelper for the matching AutomationProperties attached value, read from the
 * objects that GetAttachedAutomationPropertySource returns. When no value is found, it falls back
 * to the FrameworkElementAutomationPeer result. Class name and localized control type both come
 * from the owner's runtime type name. GetLampStatus encodes an ImageSource as PNG, hashes the
 * bytes with SHA-1 and maps the Base64 hash to a fixed status label.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    public abstract class BaseDiagramAutomationPeer : FrameworkElementAutomationPeer
    {
        /// <summary>
        /// Runs ClearAutomationEventsHelper.ClearAutomationEvents each time a peer is constructed.
        /// </summary>
        protected BaseDiagramAutomationPeer(FrameworkElement element) : base(element)
        {
            ClearAutomationEventsHelper.ClearAutomationEvents();
        }

        /// <summary>
        /// Shared lookup for all overrides below. succeeded tells whether the helper found a value,
        /// and result is used only when it is true.
        /// </summary>
        protected object TryGetAutomationPropertyValue(DependencyProperty attachedAutomationProperty, out bool succeeded)
            => DiagramAutomationHelper.TryGetAutomationPropertyValue(attachedAutomationProperty, out succeeded, GetAttachedAutomationPropertySource());

        /// <summary>
        /// The default source list holds only the owning element; subclasses override it to read
        /// attached properties from other objects.
        /// </summary>
        protected virtual Func<DependencyObject>[] GetAttachedAutomationPropertySource() => new Func<DependencyObject>[] { () => Owner };

        /// <summary>
        /// A found value is cast to string, so the helper must supply a string or null; the same
        /// cast rule holds for the other string overrides.
        /// </summary>
        protected override string GetNameCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.NameProperty, out succeeded);
            return succeeded ? (string)result : base.GetNameCore();
        }
        /// <summary>
        /// The resolved id, attached or from the base, is passed with Owner and this peer to
        /// CreateAutomationID, and the final id is whatever that helper builds from them.
        /// </summary>
        protected override string GetAutomationIdCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.AutomationIdProperty, out succeeded);
            return DiagramAutomationHelper.CreateAutomationID(Owner,this, succeeded ? (string)result : base.GetAutomationIdCore());
        }
        protected override string GetAcceleratorKeyCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.AcceleratorKeyProperty, out succeeded);
            return succeeded ? (string)result : base.GetAcceleratorKeyCore();
        }
        protected override string GetAccessKeyCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.AccessKeyProperty, out succeeded);
            return succeeded ? (string)result : base.GetAccessKeyCore();
        }
        protected override string GetHelpTextCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.HelpTextProperty, out succeeded);
            return succeeded ? (string)result : base.GetHelpTextCore();
        }
        /// <summary>
        /// A found value is cast to bool, so it must be a boolean; a found null would throw here.
        /// </summary>
        protected override bool IsRequiredForFormCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.IsRequiredForFormProperty, out succeeded);
            return succeeded ? (bool)result : base.IsRequiredForFormCore();
        }
        protected override string GetItemStatusCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.ItemStatusProperty, out succeeded);
            return succeeded ? (string)result : base.GetItemStatusCore();
        }
        protected override string GetItemTypeCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.ItemTypeProperty, out succeeded);
            return succeeded ? (string)result : base.GetItemTypeCore();
        }
        /// <summary>
        /// A found UIElement is wrapped in a peer created for it. Any other found value is cast to
        /// AutomationPeer, and a found null gives no labeler.
        /// </summary>
        protected override AutomationPeer GetLabeledByCore()
        {
            bool succeeded;
            object result = TryGetAutomationPropertyValue(AutomationProperties.LabeledByProperty, out succeeded);
            return succeeded ? (result is UIElement ? UIElementAutomationPeer.CreatePeerForElement((UIElement)result) : (AutomationPeer)result) : base.GetLabeledByCore();
        }
        /// <summary>
        /// Runtime type name of the owner; a DiagramShapeEx owner gives "DiagramShapeEx".
        /// </summary>
        protected override string GetClassNameCore()
        {
            return Owner != null ? Owner.GetType().Name : base.GetClassNameCore();
        }

        /// <summary>
        /// Reports the same text as GetClassNameCore, so clients see the type name as the control
        /// type.
        /// </summary>
        protected override string GetLocalizedControlTypeCore()
        {
            return Owner != null ? GetClassNameCore() : base.GetLocalizedControlTypeCore();
        }

        /// <summary>
        /// Returns null when the source is not a BitmapSource. The frame is appended to the given
        /// encoder, so callers pass a fresh encoder for each conversion, as GetLampStatus does.
        /// </summary>
        protected byte[] ImageSourceToBytes(BitmapEncoder encoder, ImageSource imageSource)
        {
            byte[] bytes = null;
            BitmapSource source = imageSource as BitmapSource;
            if (source != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(source));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    bytes = stream.ToArray();
                }
            }
            return bytes;
        }

        /// <summary>
        /// Base64 of the 20-byte SHA-1 digest, which is always 28 characters long.
        /// </summary>
        protected string BytesToImageHash(byte[] imageByte)
        {
            var sha1 = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(sha1.ComputeHash(imageByte));
        }



        /// <summary>
        /// Gives the status label for a known image. The match is on the exact PNG-encoded bytes,
        /// so any change in pixels or encoding gives null, and so does a non-bitmap source.
        /// </summary>
        protected string GetLampStatus(ImageSource imagesource)
        {

            var bytes = ImageSourceToBytes(new PngBitmapEncoder(), imagesource);
            if (bytes == null)
                return null;
            var imageHash = BytesToImageHash(bytes);
            switch (imageHash)
            {
                case "jYNFx9dbz+v0CHiqtittszKI8oY=":
                    return "Unknown";
                case "4fiMpgNJJE5xXwzt9r5N61Ss4N8=":
                    return "Ok";
                case "+48U9Npcp3UQQ+mXivN7DhFS+aM=":
                    return "Warning";
                case "NvsHOBZQTucWGdTBsUewSXsENcQ=":
                    return "Conneting";
                case "BT+Ed1aGly9FpKMuhh2HYZvaXV0=":
                    return "Diagnosis";
                case "g0YZEXxZ1u190YqgZgtGHGxVC4I=":
                    return "Error";
                case "FAd1ybMrjQUQmnrW3Tt10QcpFu0=":
                    return "Error_Diagnosis";
                case "XHpgMc8MVvSciGrNwAaKWYHwmZM=":
                    return "NoLicense";
                case "U0Gd/5gLGmN3GncfZqvlfo9wb+w=":
                    return "NoLicense_Diagnosis";
                case "NJs6xxVdENMoin9ane5cNva4ri8=":
                    return "RedundancyPassive";
                case "+TdcycXAy8DfqQht9Uu7+ouS/Oo=":
                    return "RedundancyPassive_Diagnosis";
                case "noGd1ArOjVPqQKbVx65KJCZ0DTo=":
                    return "Warning_Diagnosis";
                case "0YuHLgfLVATIp6ePBUi1chAXVEg=":
                    return "Diagnosis_Cleared";
                case "lpSEiG+AIvNXKNflaLTuCyzpMiA=":
                    return "Error_Diagnosis_Cleared";
                case "/mrucGJXz0KLTn6eRSigGcXpKYw=":
                    return "NoLicense_Diagnosis_Cleared";
                case "+ByzLvhyxQs8/wRNMuUCpa9ZqtU=":
                    return "RedundancyPassive_Diagnosis_Cleared";
                case "I1WIoaeLqvxs5D6HERiMcS3PZPQ=":
                    return "Warning_Diagnosis_Cleared";
                // Any hash not listed maps to null, the same result as an image that could not be
                // converted.
                default:
                    return null;

            }

        }

    }
}
