/*
 * Holds a node's identity, ports, comment and live status: module state, run and error lamp states
 * and an error message. Each public setter reports itself through OnPropertyChanged. The state and
 * lamp setters skip the notification when the value is unchanged, while Comment and ErrorMessage
 * notify on every assignment. Derived classes supply UserDefinedName and fill the ports.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using EcEniEngine;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// Base for network nodes: identity, ports, comment and the observable run state and indicator
    /// lamps.
    /// </summary>
    [Serializable]
    public abstract class NodeInfo_ECAT_Base : PropertyObservable, IFieldBusNode
    {
        /// <summary>
        /// This class never reads or writes this field; it is left for derived implementations of
        /// the abstract UserDefinedName.
        /// </summary>
        protected string _userDefinedName;

        #region Constructor

        /// <summary>
        /// Keeps the given id as is, while the copy constructor always makes a fresh one.
        /// </summary>
        protected NodeInfo_ECAT_Base(Guid id)
        {
            this.Id = id;
        }
        /// <summary>
        /// A copy gets a new Id and keeps only the comment; derived copy constructors must copy
        /// everything else.
        /// </summary>
        protected NodeInfo_ECAT_Base(NodeInfo_ECAT_Base nodeInfo_ECAT_Base)
        {
            this.Id = Guid.NewGuid();
            this.Comment = nodeInfo_ECAT_Base.Comment;
        }

        #endregion Constructor


        /// <summary>
        /// This class only stores this callback, which takes a Guid and a string, and never calls
        /// it, so it stays null until a caller assigns it.
        /// </summary>
        public Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }

        #region IFieldBusNode

        #region Basic Info

        public abstract string UserDefinedName { get; set; }
        public System.Guid Id { get; set; }
        /// <summary>
        /// Only derived classes can set Ports and PortA to PortD, so they are null until a
        /// constructor there fills them.
        /// </summary>
        public IReadOnlyList<PortEtherCAT> Ports { get; protected set; }
        public PortEtherCAT PortA { get; protected set; }
        public PortEtherCAT PortB { get; protected set; }
        public PortEtherCAT PortC { get; protected set; }
        public PortEtherCAT PortD { get; protected set; }

        private string _comment;

        public string Comment
        {
            get => this._comment;
            // Notifies even when the same text is assigned again, unlike the state setters below.
            set
            {
                this._comment = value;
                this.OnPropertyChanged(nameof(this.Comment));
            }
        }

        /// <summary>
        /// Node State
        /// </summary>
        private EcatModuleState _moduleState;
        /// <summary>
        /// Raises change notification only on a real change, so repeated polls with the same state
        /// do not refresh the bindings.
        /// </summary>
        public EcatModuleState ModuleState
        {
            get => this._moduleState;
            set
            {
                if(this._moduleState != value)
                {
                    this._moduleState = value;
                    this.OnPropertyChanged(nameof(this.ModuleState));
                }
            }
        }

        /// <summary>
        /// Same change-only notification as ModuleState.
        /// </summary>
        private EcatRunLedLightState _runLightState;
        public EcatRunLedLightState RunLightState
        {
            get => this._runLightState;
            set
            {
                if(this._runLightState != value)
                {
                    this._runLightState = value;
                    this.OnPropertyChanged(nameof(this.RunLightState));
                }
            }
        }

        /// <summary>
        /// Same change-only notification as ModuleState.
        /// </summary>
        private EcatErrorLedLightState _errorLightState;
        public EcatErrorLedLightState ErrorLightState
        {
            get => this._errorLightState;
            set
            {
                if(this._errorLightState != value)
                {
                    this._errorLightState = value;
                    this.OnPropertyChanged(nameof(this.ErrorLightState));
                }
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => this._errorMessage;
            // Notifies on every assignment, including a repeat of the same message.
            set
            {
                this._errorMessage = value;
                this.OnPropertyChanged(nameof(this.ErrorMessage));
            }
        }

        #endregion Basic Info
        #endregion IFieldBusNode
    }
}
