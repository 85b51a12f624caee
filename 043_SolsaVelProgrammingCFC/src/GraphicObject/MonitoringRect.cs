using SolsaVel.Common.Utility;

namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// Online monitoring box of a variable: the device it reads and the value shown.
    /// </summary>
    public class MonitoringRect : PropertyObservable
    {
        private string content = string.Empty;
        private bool onOff;

        public IGraphObjWithMonitoringRect Owner { get; set; }

        public string RealDevice { get; set; }

        public bool IsLockRegister { get; set; }

        public string Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                this.OnPropertyChanged("Content");
            }
        }

        public bool OnOff
        {
            get { return this.onOff; }
            set
            {
                this.onOff = value;
                this.OnPropertyChanged("OnOff");
            }
        }
    }
}
