/*
 * Gives the UI localized names and default values for the two tappet pass-direction settings. Each
 * enum lists the same four actions, numbered 0 to 3, with a resource key in Display for localized
 * text and a plain Description. The methods forward to EnumHelper for the culture-specific name
 * lists and single display values. Separate defaults are returned for each direction.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PelreLin.Component.Motion.ECam.Model.TappetPoint
{
    public class TappetTypeCollection
    {
        /// <summary>
        /// The two enums are distinct types with matching members and values, so a value of one
        /// must be cast before it is passed to the other direction's methods.
        /// </summary>
        public enum ECamTappetPassPositiveDirection
        {
            [Display(Name ="TappetClose", ResourceType = typeof(ResourceECam))]
            [Description("Close")]TappetClose=0,
            [Display(Name = "TappetOn", ResourceType = typeof(ResourceECam))]
            [Description("On")] TappetOn=1,
            [Display(Name = "TappetOff", ResourceType = typeof(ResourceECam))]
            [Description("Off")] TappetOff=2,
            [Display(Name = "TappetInvert", ResourceType = typeof(ResourceECam))]
            [Description("Invert")] TappetInvert=3
        }

        public enum ECamTappetPassNegativeDirection
        {
            [Display(Name = "TappetClose", ResourceType = typeof(ResourceECam))]
            [Description("Close")]TappetClose=0,
            [Display(Name = "TappetOn", ResourceType = typeof(ResourceECam))]
            [Description("On")]TappetOn=1,
            [Display(Name = "TappetOff", ResourceType = typeof(ResourceECam))]
            [Description("Off")]TappetOff=2,
            [Display(Name = "TappetInvert", ResourceType = typeof(ResourceECam))]
            [Description("Invert")]TappetInvert=3
        }



        public TappetTypeCollection()
        {

        }

        /// <summary>
        /// Delegates to EnumHelper for this enum's culture-specific display names.
        /// </summary>
        public IEnumerable<string> GetPassInPositiveDirectionNamesWithCurture()
        {

            return EnumHelper<ECamTappetPassPositiveDirection>.GetDisplayNamesWithCulture();
        }
        public string GetPassInPositiveDirectionDisplayValueById(ECamTappetPassPositiveDirection id)
        {
            return EnumHelper<ECamTappetPassPositiveDirection>.GetDisplayValueWithCulture(id);
        }

        public IEnumerable<string> GetPassInNegativeDirectionNamesWithCurture()
        {

            return EnumHelper<ECamTappetPassNegativeDirection>.GetDisplayNamesWithCulture();
        }

        /// <summary>
        /// The positive-direction default is TappetOn (1), while the negative direction defaults to
        /// TappetOff (2).
        /// </summary>
        public ECamTappetPassPositiveDirection GetDefaultPassInPositiveDirectionIndex()
        {
            return ECamTappetPassPositiveDirection.TappetOn;
        }

        public string GetPassInNegativeDirectionDisplayValueById(ECamTappetPassNegativeDirection id)
        {
            return EnumHelper<ECamTappetPassNegativeDirection>.GetDisplayValueWithCulture(id);
        }

        public ECamTappetPassNegativeDirection GetDefaultPassInNegativeDirectionIndex()
        {
            return ECamTappetPassNegativeDirection.TappetOff;
        }
    }
}
