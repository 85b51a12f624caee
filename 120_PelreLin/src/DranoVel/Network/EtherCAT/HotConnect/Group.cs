/*
 * Describes an observable hot-connect group that is either a group master or a group member. The
 * private constructors force creation through two factories: a master carries an identification
 * offset and value, and a member carries only its name. Setters raise a change notification only
 * when the value actually changes, while ConnectOrder raises none.
 */
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT.HotConnect
{
    public class Group: PropertyObservable, IGroup
    {
        private string _groupName;

        private ushort _identificationValue;

        private ulong _identificationOffset;

        #region Constructor

        /// <summary>
        /// Private so that IsGroupMaster, which is get-only, can only be set through
        /// GetGroupMaster.
        /// </summary>
        private Group(string groupName,ulong identificationOffset, ushort identificationValue=0)
        {
            GroupName = groupName;
            IsGroupMaster = true;
            IdentificationOffset = identificationOffset;
            IdentificationValue = identificationValue;

        }

        /// <summary>
        /// A member leaves IdentificationOffset and IdentificationValue at 0.
        /// </summary>
        private Group(string groupName)
        {
            GroupName = groupName;
            IsGroupMaster = false;
        }

        #endregion

        #region Public property

        public string GroupName 
        {
            get => _groupName;
            // Only this assembly can rename a group; assigning the same name raises no
            // notification.
            internal set
            {
                if (value == _groupName)
                {
                    return;
                }
                _groupName = value;
                OnPropertyChanged(nameof(GroupName));
            }
        }
        public bool IsGroupMaster { get; } =false;

        /// <summary>
        /// Plain auto-property, so bindings are not told when it changes.
        /// </summary>
        public int ConnectOrder { get; set; }

        public ushort IdentificationValue
        {
            get => _identificationValue;
            set
            {
                if (value == _identificationValue)
                {
                    return;
                }
                _identificationValue = value;
                OnPropertyChanged(nameof(IdentificationValue));
            }
        }

        /// <summary>
        /// 群組成員唯讀 的識別比較位置
        /// </summary>
        public ulong IdentificationOffset
        {
            get => _identificationOffset;
            set
            {
                if (value == _identificationOffset)
                {
                    return;
                }
                _identificationOffset = value;
                OnPropertyChanged(nameof(IdentificationOffset));
            }
        } 

        #endregion

        #region Pubilc Fucntions
        public static Group GetGroupMaster(string groupName, ulong identificationOffset, ushort identificationValue = 0)
        {
            return new Group(groupName,identificationOffset,identificationValue);
        }


        public static Group GetGroupMember(string groupName)
        {
            return new Group(groupName);
        }

        #endregion
    }
}
