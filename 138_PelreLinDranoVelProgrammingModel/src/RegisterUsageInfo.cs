/*
 * Records where register addresses are used in a graphic-language program: the owning object,
 * network index, object id and name, the addresses, a program location, and inline-block line
 * data. Records are built directly through the constructors or through GetInlineAddressInfoList.
 * That method turns each token of an ST inline block into one record, with the token text as its
 * only address and a location spanning the token's offset and length. Instance gives a lazily
 * created shared object, and its conversion methods read none of its own properties.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows.Shapes;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Programming.Model
{
    public class RegisterUsageInfo : IGraphicLangAddressUsageInfo
    {
        #region Members

        private static object lockHelper = new object();

        /// <summary>
        /// Marked volatile for the same double-checked locking used in Instance, so readers outside
        /// the lock never see a partly built object.
        /// </summary>
        private static volatile RegisterUsageInfo instance;

        #endregion Members

        #region Properties

        /// <summary>
        /// Object
        /// </summary>
        public IObject Obj { get; set; }

        /// <summary>
        /// 目前network index
        /// </summary>
        public long NetworkIndex { get; set; }

        /// <summary>
        /// 所屬物件id
        /// </summary>
        public long ObjectID { get; set; }

        /// <summary>
        /// 所屬物件名稱
        /// e.g. Body, Rung, Head, Assignment, Contact, Shortcut, Label, ADD ... etc.
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// 所用到的address 
        /// e.g. ，一個rung上面可能使用到多個contact
        /// </summary>
        public List<string> Addresses { get; set; }

        /// <summary>
        /// 記錄program語言位置
        /// </summary>
        public ProgramLocation Location { get; set; }

        /// <summary>
        /// 記錄inline blcok index
        /// </summary>
        public int InlineBlockIndex { get; set; }

        /// <summary>
        /// 記錄inline line number
        /// </summary>
        public int InlineLineNumber { get; set; }

        #endregion

        #region  Constructor

        /// <summary>
        /// Leaves Addresses null, so callers must assign a list before adding to it.
        /// </summary>
        public RegisterUsageInfo()
        {
            
        }

        public static RegisterUsageInfo Instance()
        {
            if (instance == null)
            {
                // The second null check inside the lock keeps two racing threads from each
                // creating an instance.
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new RegisterUsageInfo();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="obj">目前畫面上的物件</param>
        /// <param name="networkIndex">所屬的network</param>
        /// <param name="objectID">所屬物件id</param>
        /// <param name="objectName">所屬物件名稱</param>
        public RegisterUsageInfo(IObject obj, long networkIndex, long objectID, string objectName,  string address)
        {
            Obj = obj;
            NetworkIndex = networkIndex;
            ObjectID = objectID;
            ObjectName = objectName;

            // Wraps the single address in a new list, so the record owns its own list.
            Addresses = new List<string>();
            Addresses.Add(address);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="obj">目前畫面上的物件</param>
        /// <param name="networkIndex">所屬的network</param>
        /// <param name="objectID">所屬物件id</param>
        /// <param name="objectName">所屬物件名稱</param>
        public RegisterUsageInfo(IObject obj, long networkIndex, long objectID, string objectName, List<string> addresses)
        {
            Obj = obj;
            NetworkIndex = networkIndex;
            ObjectID = objectID;
            ObjectName = objectName;
            // Stores the caller's list reference as-is, so later changes the caller makes to that
            // list show up here, and a null stays null.
            Addresses = addresses;
        }

        #endregion

        /// <summary>
        /// 取得ST inline block使用到address info
        /// </summary> 
        /// <param name="tokenList"></param>
        /// <param name="objId"></param>
        /// <returns></returns>
        public List<RegisterUsageInfo> GetInlineAddressInfoList(List<StToken> tokenList, Guid objId)
        {
            List<RegisterUsageInfo> infoList = new List<RegisterUsageInfo>();

            // A null token list yields an empty list, never null.
            if (tokenList != null)
            {
                RegisterUsageInfo info;

                foreach (StToken token in tokenList)
                {
                    info = GetInlineAddressUsingInfo(token, objId);

                    // Null tokens produce null from the helper and are left out, so the result can
                    // be shorter than tokenList.
                    if (info != null)
                    {
                        infoList.Add(info);
                    }
                }
            }

            return infoList;
        }

        private RegisterUsageInfo GetInlineAddressUsingInfo(StToken token, Guid objId)
        {
            RegisterUsageInfo info = null;

            if (token != null)
            {
                string address = token.Text;

                // The location starts from empty names, zero, and Guid.Empty, and then covers the
                // token's text span. For example, a token at StartIndex 12 with text "ABC" gives
                // TextOffset 12 and TextLength 3. The showing key is read from the inline-block
                // alias setting each time a token is converted.
                var loc = new ProgramLocation(string.Empty, string.Empty, 0, Guid.Empty)
                {
                    TextOffset = token.StartIndex,
                    TextLength = address.Length,
                    StartLocation = 1,
                    LocationShowingKey =
                        ProgrammingSettingOption.Instance().InlineBlockAlias
                };


                // Obj is null, NetworkIndex is 0, and the name is fixed. ObjectID is passed to the
                // constructor and then assigned the same value again by the initializer.
                // InlineBlockIndex is never set here and stays 0.
                info = new RegisterUsageInfo(null, 0, Utilities.GuidToLong(objId), "PRG_InlineST", address)
                {
                    ObjectID = Utilities.GuidToLong(objId),
                    Location = loc,
                    InlineLineNumber = token.Line,
                };
            }
            // Returns null only when the token is null.
            return info;
        }
    }
}
