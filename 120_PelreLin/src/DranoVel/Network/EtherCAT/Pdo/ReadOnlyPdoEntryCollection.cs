using SolsaVel.DescriptionFile.Manager;
using System;
using System.Collections.ObjectModel;


namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// Implements read-only view on an observable collection of <see cref="PdoEntryInfo"/> instances.
    /// </summary>
    public class ReadOnlyPdoEntryCollection : ReadOnlyObservableCollection<PdoEntryInfo>
    {
        /// <summary>
        /// Initializes a new read-only observable collection of <see cref="PdoEntryInfo"/> objects.
        /// </summary>
        /// <param name="list">
        /// The observable collection of <see cref="PdoEntryInfo"/> objects that is wrapped by the read-only observable
        /// collection.
        /// </param>
        internal ReadOnlyPdoEntryCollection(PdoEntryCollection list) : base(list)
        {
            // The ID is read once here, so a later change to the wrapped list's PdoId is not seen
            // by this view; the entries themselves stay live and raise change notifications.
            PdoId = list.PdoId;
        }

        /// <summary>
        /// This collection's PDO's ID.
        /// </summary>
        public Guid PdoId { get; }
    }
}
