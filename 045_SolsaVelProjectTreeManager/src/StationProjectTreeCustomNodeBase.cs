/*
 * Base class for tree nodes bound to a station, which carry a StationId alongside their node and
 * parent ids.
 */
using SolsaVel.IProjectTreeManager;
using System;

namespace SolsaVel.ProjectTreeManager
{
    public abstract class StationProjectTreeCustomNodeBase : ProjectTreeCustomNodeBase
    {
        public StationProjectTreeCustomNodeBase(Guid id, Guid parentId, string text, Guid stationId) : base(id, parentId, text)
        {
            this.StationId = stationId;
        }

        /// <summary>
        /// Gives the node a fresh random id and keeps the given parent and station.
        /// </summary>
        public StationProjectTreeCustomNodeBase(Guid parentId, string text, Guid stationId) : this(Guid.NewGuid(), parentId, text, stationId)
        {
            
        }

        /// <summary>
        /// Set only in the constructor, so it cannot change afterwards.
        /// </summary>
        public Guid StationId { get; }
    }
}
