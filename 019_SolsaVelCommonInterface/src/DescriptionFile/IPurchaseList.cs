namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPurchaseList
    {
        IPurchase Relay { get;  }
        IPurchase Transistor { get;  }
        // The items every product needs whatever its fitting (the purchasing list, 209, reads them).
        IPurchase NecessaryItems { get; }

    }
}
