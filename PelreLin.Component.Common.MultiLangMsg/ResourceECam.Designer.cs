namespace PelreLin.Component.Common.MultiLangMsg
{
    /// <summary>
    /// Strongly typed access to the ResourceECam texts. The texts themselves are not in the tree:
    /// ResourceECam.resx is an empty placeholder, so every lookup returns null.
    /// </summary>
    public class ResourceECam
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceECam()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Component.Common.MultiLangMsg.ResourceECam", typeof(ResourceECam).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AccLowerLimit => ResourceManager.GetString("AccLowerLimit", resourceCulture);

        public static string AccUpperLimit => ResourceManager.GetString("AccUpperLimit", resourceCulture);

        public static string AskModifyStartPosition => ResourceManager.GetString("AskModifyStartPosition", resourceCulture);

        public static string DoYouWantToAutoDeleteTheControlPointsThatAreNotInTheRange => ResourceManager.GetString("DoYouWantToAutoDeleteTheControlPointsThatAreNotInTheRange", resourceCulture);

        public static string DownloadCaption => ResourceManager.GetString("DownloadCaption", resourceCulture);

        public static string ECamAreaNumLessThanDefault => ResourceManager.GetString("ECamAreaNumLessThanDefault", resourceCulture);

        public static string EcamAreaNum => ResourceManager.GetString("EcamAreaNum", resourceCulture);

        public static string EcamNumberExceedsLimit => ResourceManager.GetString("EcamNumberExceedsLimit", resourceCulture);

        public static string ExceedMaxControlPoints => ResourceManager.GetString("ExceedMaxControlPoints", resourceCulture);

        public static string ExceedMaxTappetGroups => ResourceManager.GetString("ExceedMaxTappetGroups", resourceCulture);

        public static string ExceedMaxTappetPoints => ResourceManager.GetString("ExceedMaxTappetPoints", resourceCulture);

        public static string FREndPosition => ResourceManager.GetString("FREndPosition", resourceCulture);

        public static string FREndPositionExceedLimit => ResourceManager.GetString("FREndPositionExceedLimit", resourceCulture);

        public static string FRStartPosition => ResourceManager.GetString("FRStartPosition", resourceCulture);

        public static string JerkLowerLimit => ResourceManager.GetString("JerkLowerLimit", resourceCulture);

        public static string JerkUpperLimit => ResourceManager.GetString("JerkUpperLimit", resourceCulture);

        public static string LessThanMinControlPoints => ResourceManager.GetString("LessThanMinControlPoints", resourceCulture);

        public static string LessThanMinTeppetGroups => ResourceManager.GetString("LessThanMinTeppetGroups", resourceCulture);

        public static string MasterEndPosition => ResourceManager.GetString("MasterEndPosition", resourceCulture);

        public static string MenuItem_AddALine => ResourceManager.GetString("MenuItem_AddALine", resourceCulture);

        public static string MenuItem_AddATappetPoint => ResourceManager.GetString("MenuItem_AddATappetPoint", resourceCulture);

        public static string MenuItem_AddControlPoint => ResourceManager.GetString("MenuItem_AddControlPoint", resourceCulture);

        public static string MenuItem_InsertATrack => ResourceManager.GetString("MenuItem_InsertATrack", resourceCulture);

        public static string MenuItem_Properties => ResourceManager.GetString("MenuItem_Properties", resourceCulture);

        public static string MenuItem_RemoveALine => ResourceManager.GetString("MenuItem_RemoveALine", resourceCulture);

        public static string MenuItem_RemoveATrack => ResourceManager.GetString("MenuItem_RemoveATrack", resourceCulture);

        public static string MenuItem_RemoveControlPoint => ResourceManager.GetString("MenuItem_RemoveControlPoint", resourceCulture);

        public static string MenuItem_RemoveTappetPoint => ResourceManager.GetString("MenuItem_RemoveTappetPoint", resourceCulture);

        public static string MenuItem_SetToALine => ResourceManager.GetString("MenuItem_SetToALine", resourceCulture);

        public static string NotSelectTpGroup => ResourceManager.GetString("NotSelectTpGroup", resourceCulture);

        public static string OneOrMoreControlPointsAreOutsideTheSpecifiedRange => ResourceManager.GetString("OneOrMoreControlPointsAreOutsideTheSpecifiedRange", resourceCulture);

        public static string Period => ResourceManager.GetString("Period", resourceCulture);

        public static string PositionLowerLimit => ResourceManager.GetString("PositionLowerLimit", resourceCulture);

        public static string PositionUpperLimit => ResourceManager.GetString("PositionUpperLimit", resourceCulture);

        public static string ServoEndPosition => ResourceManager.GetString("ServoEndPosition", resourceCulture);

        public static string ServoEndPositionExceedLimit => ResourceManager.GetString("ServoEndPositionExceedLimit", resourceCulture);

        public static string ServoStartPosition => ResourceManager.GetString("ServoStartPosition", resourceCulture);

        public static string SlaveEndPosition => ResourceManager.GetString("SlaveEndPosition", resourceCulture);

        public static string SlaveStartPosition => ResourceManager.GetString("SlaveStartPosition", resourceCulture);

        public static string UploadCaption => ResourceManager.GetString("UploadCaption", resourceCulture);

        public static string V1CannotBeGreaterThanOrEqualToV2 => ResourceManager.GetString("V1CannotBeGreaterThanOrEqualToV2", resourceCulture);

        public static string VelocityLowerLimit => ResourceManager.GetString("VelocityLowerLimit", resourceCulture);

        public static string VelocityUpperLimit => ResourceManager.GetString("VelocityUpperLimit", resourceCulture);
    }
}
