/*
 * Collects the callbacks the application supplies to the axis component and hands them to the
 * component's own code. The identifier-check and servo-device events store no handlers here: their
 * add and remove accessors forward to two helper objects. The component reaches those helpers
 * through IdentifierCheckHelper and ServoDeviceInfoHelper to run the application's checks and
 * queries. Data-change notification runs the other way: component code such as AxisSetting calls
 * InformApplicationDataChanged, which raises the handlers attached through InformDataChangeEvent.
 */
using System;
using System.Collections.Generic;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 因為Model與application彼此之間為來自同一個解決方案下的兩個不同專案，
    /// 由Model造成collapse 先行提出model。之後一般而言個別function object會自己型成數個抽屬核心物件
    /// </summary>
    public abstract class AxisAppImpFuncObject : IAppImpFuncObject,
       IAppImpIdentifeCheck_EventHandler,
       IAppImpServoDeviceInformation_EventHandler,
       IAppImpDataChangedEventHandler,
       ICommponentDataChangedMethod
    {
        /// <summary>
        /// 檢查轴参数名/转换用装置轴参数名 重複/規則(變數命名規則)的helper
        /// </summary>
        /// <remarks>
        /// 檢查轴参数名/转换用装置轴参数名 重複/規則更新時觸發事件函數給application
        /// </remarks>
        private AppFuncIdentifierCheckHelper identifierChecker = new AppFuncIdentifierCheckHelper();

        /// <summary>
        /// 取得關於伺服設備相關資訊回報的helper
        /// </summary>
        /// <remarks>
        /// 取得關於伺服設備相關資訊回報
        /// </remarks>
        private AppFuncServoDeviceInformationHelper servodeviceInfoHelper = new AppFuncServoDeviceInformationHelper();

        /// <summary>
        /// 註冊「取伺服設備相關資訊」helper 事件函數
        /// </summary>
        public event Func<IEnumerable<IServoDevice>> GetServoDeviceIoMappingEvent
        {
            // Subscribing here adds to the helper's delegate, so the servo list the component
            // later asks the helper for comes from these handlers.
            add { this.servodeviceInfoHelper.GetServoDeviceIoMappingEvt += value; }
            remove { this.servodeviceInfoHelper.GetServoDeviceIoMappingEvt -= value; }
        }

        /// <summary>
        /// Action event: when application value is change, need inform common application
        /// </summary>
        private Action<IDataChangeAction> _AppDataChangeEvt;

        #region Provide for component event, must wraper by APIObject
        /// <summary>
        /// 檢查識別名命名，是否符合規範，檢查規則來自application實作</summary>
        /// <remarks>
        /// 檢查轴参数名/转换用装置轴参数名，是否符合規範，檢查規則來自application實作</remarks>
        public event Func<string, bool> IsIdentifierNameRuleValidEvent
        {
            // The handler is stored on the identifier helper, not on this object, so the component
            // finds it through IdentifierCheckHelper.
            add { this.identifierChecker.IsIdentifierNameRuleValidEvt += value; }
            remove { this.identifierChecker.IsIdentifierNameRuleValidEvt -= value; }
        }

        /// <summary>
        /// 檢查識別名命名，有沒有重複命名的事件，檢查規則來自application實作
        /// </summary>
        /// <remarks>
        /// 判斷轴参数名/转换用装置轴参数名，有沒有重複命名的事件，檢查規則來自application實作
        /// </remarks>
        public event Func<string, bool> IsIdentifierNameRepeatEvent
        {
            // Shares the identifier helper with the other naming events, so one helper holds the
            // rule, repeat, modify and expression handlers together.
            add { this.identifierChecker.IsIdentifierNameRepeatEvt += value; }
            remove { this.identifierChecker.IsIdentifierNameRepeatEvt -= value; }
        }

        /// <summary>
        /// 檢查變數修改，是否符合規範，檢查規則來自application實作
        /// </summary>
        /// <remarks>
        /// 判斷轴参数名/转换用装置轴参数名变数修改，是否符合規範，檢查規則來自application實作
        /// </remarks>
        public event Func<string, string, bool> IsIdentifierModifyValidEvent
        {
            add { this.identifierChecker.IsIdentifierModifyValidEvt += value; }
            remove { this.identifierChecker.IsIdentifierModifyValidEvt -= value; }
        }

        /// <summary>
        /// 取得変数表示式的格式 [文字] 
        /// </summary>
        public event Func<string> GetIdentifierRegularExpressionEvent
        {
            add { this.identifierChecker.GetIdentifierRegularExpressionEvt += value; }
            remove { this.identifierChecker.GetIdentifierRegularExpressionEvt -= value; }
        }

        /// <summary>
        /// 當componennt物件的資料發生改變時，通知application
        /// </summary>
        public event Action<IDataChangeAction> InformDataChangeEvent
        {
            // Handlers are kept in _AppDataChangeEvt, the only event here whose delegate this
            // class holds and raises itself.
            add { this._AppDataChangeEvt += value; }
            remove { this._AppDataChangeEvt -= value; }
        }
        #endregion


        /// <summary>
        /// componennt物件的對Application function 設施
        /// </summary>
        public AppFuncIdentifierCheckHelper IdentifierCheckHelper
        {
            // Returns the same helper instance for the object's lifetime, since the private field
            // is only assigned by its initializer.
            get { return identifierChecker; }
        }

        /// <summary>
        ///componennt物件的對Application function伺服设备信息 設施
        /// </summary>
        public AppFuncServoDeviceInformationHelper ServoDeviceInfoHelper
        {
            get { return servodeviceInfoHelper; }
        }

        /// <summary>
        /// Implement for interface: ICommponentDataChangedMethod
        /// </summary>
        /// <param name="action">IDataChangeAction</param>
        public void InformApplicationDataChanged(IDataChangeAction action)
        {
            // With no subscriber the change action is dropped; handlers run synchronously on the
            // caller's thread in subscription order.
            if (_AppDataChangeEvt != null)
                _AppDataChangeEvt(action);
        }
    }
}
