/*
 * Base for scopes that supplies the shared naming and event plumbing of IOscilloscope. Subclasses
 * provide the channel limit, clearing, and XML load and save. They call the protected On* helpers
 * to forward channel and sequence notifications, and Dispose drops every subscriber.
 */
using PelreLin.DranoVel.EventArg;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public abstract class OscilloscopeBase : IOscilloscope, IDisposable
    {
        private ScopeEventArgs scopeEventArgs = new ScopeEventArgs();

        private string name;
        public abstract int MaxChannelNumber { get; internal set; }
        public event PropertyChangedEventHandler ChannelPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<SequenceChangedEventArgs> SequenceChanged;
        public event PropertyChangedEventHandler SequencePropertyChanged;

        /// <summary>
        /// The finalizer path passes false, so the base does no cleanup there; only an explicit
        /// Dispose releases event handlers.
        /// </summary>
        ~OscilloscopeBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides should call this base method so the event lists are cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.SequencePropertyChanged = null;
                this.SequenceChanged = null;
                this.PropertyChanged = null;
                this.ChannelPropertyChanged = null;
            }
        }

        public abstract void ClearAllChannelsData();

        public abstract void AppendXml(System.Xml.Linq.XElement source);

        public abstract void SaveAsXml(string filePath);

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnSequenceChanged(object sender, SequenceChangedEventArgs sequenceChangedEventArgs)
        {
            // Passes the original sender through, so handlers see the channel or sequence that
            // changed rather than this scope. With no subscribers, or after Dispose, nothing is
            // raised.
            this.SequenceChanged?.Invoke(sender, sequenceChangedEventArgs);
        }

        protected void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ChannelPropertyChanged?.Invoke(sender, e);
        }

        protected void OnSequencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SequencePropertyChanged?.Invoke(sender, e);
        }
    }
}
