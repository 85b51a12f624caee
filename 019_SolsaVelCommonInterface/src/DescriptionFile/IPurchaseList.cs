namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPurchaseList
    {
        IPurchase Relay { get;  }
        IPurchase Transistor { get;  }

    }
}
