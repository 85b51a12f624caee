/*
 * Holds a driver's tools in a dictionary keyed by fixed strings, and typed properties read and
 * write entries by those keys. A getter returns null when its key is absent. The base constructor
 * fills the tuning and jogging entries from the resource it receives, before any derived
 * constructor body runs.
 */
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Product.Function;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Solradex.Function.Jogger;

namespace PelreLin.DranoVel.Solradex.Module
{
    public abstract class SolradexDriverBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// 用來記錄Driver下各種工具類(模組)
        /// </summary>
        internal Dictionary<string, IToolNode> driverToolList = new Dictionary<string, IToolNode>();

        private ISolradexResource deviceInfor;

        #endregion


        #region Properties

        /// <summary>
        /// AutoTuning功能
        /// </summary>
        public SolradexTuning AutoTuning
        {
            // The explicit cast throws if a different tool type was stored under this key; a
            // stored null comes back as null.
            get { return this.driverToolList.ContainsKey("SolradexTuning") ? (SolradexTuning)this.driverToolList["SolradexTuning"] : null; }
            // Assigning replaces whatever tool was already stored under the key instead of adding
            // a second entry.
            internal set { this.driverToolList["SolradexTuning"] = value; }
        }

        /// <summary>
        /// 手動控制
        /// </summary>
        public SolradexJogger Jogger
        {
            get { return this.driverToolList.ContainsKey("Jogger") ? (SolradexJogger)this.driverToolList["Jogger"] : null; }
            internal set { this.driverToolList["Jogger"] = value; }
        }
        #endregion


        #region 建構式
        /// <summary>
        /// Derived constructors run after this one, so they can see these two entries and overwrite
        /// them by key.
        /// </summary>
        protected SolradexDriverBase(ISolradexResource information)
        {
            AutoTuning = new SolradexTuning(information);
            Jogger = new SolradexJogger(information);
        }
        #endregion


        #region 解構式
        /// <summary>
        /// The finalizer calls the public virtual Dispose, which is empty here, so only a subclass
        /// override does any cleanup on this path.
        /// </summary>
        ~SolradexDriverBase()
        {
            Dispose();
        }
        public virtual void Dispose()
        {

        }
        #endregion
    }
}
