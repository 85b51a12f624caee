/*
 * Registers with the MVVM Light messenger for string property-change messages. SendMessage
 * broadcasts a change of "QQ" from "aa" to "bb", which this registration delivers to GetMessage,
 * which only reads the old value.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public string aaa;

        public MainViewModel()
        {
            MessengerInstance.Register<PropertyChangedMessage<string>>(this, GetMessage);
        }

        public void SendMessage()
        {
            RaisePropertyChanged<String>("QQ", "aa", "bb", true);            
        }

        public void GetMessage(PropertyChangedMessage<string> msg)
        {
            var sa = msg.OldValue;
        }
    }
}
