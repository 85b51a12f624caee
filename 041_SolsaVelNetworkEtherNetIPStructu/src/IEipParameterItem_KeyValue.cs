/*
 * A named parameter item showing a set value and a present value, with nested child items and
 * named actions that each pair a name with a function returning bool.
 */
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IEipParameterItem_KeyValue : IEipParameterItem, INotifyPropertyChanged
    {
        [Display(ResourceType = typeof(EIPPara), Name = "PARAM_NAME")]
        string Name { get; }

        [Display(ResourceType = typeof(EIPPara), Name = "PARAM_VALUE")]
        string SetValue { get; }

        string PresentValue { get; }

        IReadOnlyList<IEipParameterItem_KeyValue> Items { get; }
        
        IReadOnlyList<KeyValuePair<string, Func<bool>>> Actions { get; }

        /// <summary>
        /// SetValue has no setter here; callers change it through SetNewValue and read any refusal
        /// from the MyResult.
        /// </summary>
        MyResult SetNewValue(string newValue);

        MyResult DoAction(string action);
    }
}
