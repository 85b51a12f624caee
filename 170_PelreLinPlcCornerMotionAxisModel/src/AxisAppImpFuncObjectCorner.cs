/*
 * Extends the application implementation object for corner axes with callback hooks that the
 * application side supplies. Four of the five events only forward their add and remove to one
 * encoder data-source identifier selection object, so handlers attached here are stored on that
 * object and are invoked from it. The fifth, which maps device GUIDs to device IDs, is kept in a
 * private delegate field and is called through GetDeviceGuidMappingDeviceIdDictionary. The corner
 * pool manager attaches all five handlers in one step and detaches them in the same way.
 */
using System;
using System.Collections.Generic;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.EnumDef;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class AxisAppImpFuncObjectCorner : Component.Motion.Axis.Model.AxisAppImpFuncObject
    {
        #region Fields

        /// <summary>
        /// Backing delegate for GetDeviceGuidMappingDeviceIdDictionaryEvent. It is multicast, so if
        /// several handlers are attached, invoking it returns only the last handler's dictionary.
        /// </summary>
        private Func<IEnumerable<string>, Dictionary<string,ushort>> GetDeviceGuidMappingDeviceIdDictionaryEvt;

        /// <summary>
        /// Created once with this object and never replaced, so handlers added through the
        /// forwarding events stay on the same instance that the
        /// EncoderDataSourceIdengifierSelectionObj property returns.
        /// </summary>
        private AppFuncEncoderDataSourceIdentifierSelection _EncoderDataSourceIdengifierSelectionObj = new AppFuncEncoderDataSourceIdentifierSelection();

        #endregion Fields

        #region Constructors

        public AxisAppImpFuncObjectCorner()
        {
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// A forwarding event with no storage of its own: subscribing here is the same as
        /// subscribing directly on the selection object's delegate, and removing here removes it
        /// there.
        /// </summary>
        public event Func<string, IEnumerable<DataTypeDef>, IEnumerable<ISuggestedItem>> GetSpecifyDataTypeIdentifierSuggestedListEvent
        {
            add
            {
                _EncoderDataSourceIdengifierSelectionObj.GetSpecifyDataTypeIdentifierSuggestedListEvt += value;
            }
            remove
            {
                _EncoderDataSourceIdengifierSelectionObj.GetSpecifyDataTypeIdentifierSuggestedListEvt -= value;
            }
        }

        public event Action<Component.Motion.Axis.Model.AxisSetting, IEnumerable<DataTypeDef>, string> ShowDataTypeIdentifierSelectedViewEvent
        {
            add
            {
                _EncoderDataSourceIdengifierSelectionObj.ShowDataTypeIdentifierSelectedViewEvt += value;
            }
            remove
            {
                _EncoderDataSourceIdengifierSelectionObj.ShowDataTypeIdentifierSelectedViewEvt -= value;
            }
        }

        public event Func<IEnumerable<DataTypeDef>, string, bool> IsEncoderAxisIdentifierFullNameValidEvent
        {
            add
            {
                _EncoderDataSourceIdengifierSelectionObj.IsIdentifierFullNameValidEvt += value;
            }
            remove
            {
                _EncoderDataSourceIdengifierSelectionObj.IsIdentifierFullNameValidEvt -= value;
            }
        }

        public event Func<string, string> GetAddresAsciiByIdentifierFullNameEvent
        {
            add
            {
                _EncoderDataSourceIdengifierSelectionObj.GetAddresAsciiByIdentifierFullNameEvt += value;
            }
            remove
            {
                _EncoderDataSourceIdengifierSelectionObj.GetAddresAsciiByIdentifierFullNameEvt -= value;
            }
        }

        /// <summary>
        /// Unlike the four events above, this one is stored on this class, because the mapping is
        /// invoked from here rather than from the selection object.
        /// </summary>
        public event Func<IEnumerable<string>, Dictionary<string, ushort>> GetDeviceGuidMappingDeviceIdDictionaryEvent
        {
            add
            {
                GetDeviceGuidMappingDeviceIdDictionaryEvt += value;
            }
            remove
            {
                GetDeviceGuidMappingDeviceIdDictionaryEvt -= value;
            }
        }

        #endregion Events

        #region Properties

        public AppFuncEncoderDataSourceIdentifierSelection EncoderDataSourceIdengifierSelectionObj
        {
            get
            {
                return _EncoderDataSourceIdengifierSelectionObj;
            }
        }

        #endregion Properties

        #region Methods

        internal Dictionary<string, ushort> GetDeviceGuidMappingDeviceIdDictionary(IEnumerable<string> deviceGuid)
        {
            // With no handler attached this throws instead of returning null, so a missing
            // registration shows up as an exception; a handler can still return null itself.
            if (GetDeviceGuidMappingDeviceIdDictionaryEvt == null)
            {
                throw new Exception("There is no implementation (_GetDeviceGuidMappingDeviceIdDictionary)!");
            }
            return GetDeviceGuidMappingDeviceIdDictionaryEvt?.Invoke(deviceGuid);
        }
        #endregion Methods
    }
}
