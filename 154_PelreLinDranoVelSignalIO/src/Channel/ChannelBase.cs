using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>
    /// Base of the scope channels: name, description and enable state, with change notice for
    /// the channel and for the sequence it holds.
    /// </summary>
    public abstract class ChannelBase : INotifyPropertyChanged, IDisposable
    {
        private string name;
        private string description = string.Empty;
        private bool isEnable = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangedEventHandler SequencePropertyChanged;

        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool IsEnable
        {
            get => isEnable;
            set
            {
                if (isEnable != value)
                {
                    isEnable = value;
                    OnPropertyChanged("IsEnable");
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnSequencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SequencePropertyChanged?.Invoke(sender, e);
        }

        ~ChannelBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                PropertyChanged = null;
                SequencePropertyChanged = null;
            }
        }
    }
}
