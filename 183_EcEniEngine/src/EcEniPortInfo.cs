namespace EcEniEngine
{
  using System;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// Information about the physical port setting of a slave
  /// </summary>
  internal class EcEniPortInfo
  {
    /// <summary>
    /// Child slot count of each physical node. Index 0..2 corresponds to ports B, C and D.
    /// </summary>
    public const int NumberOfOutPorts = 3;    // The number of outgoing ports (port A is the incoming port)

    private EcEniPortPhysics _inPhysics;      // Physical type of port A/MDP

    private readonly EcEniPortPhysics[] _outPhysics = new EcEniPortPhysics[NumberOfOutPorts]; //Physical types of ports B, C, D

    public EcEniPortPhysics InPhysics
    {
      get
      {
        return _inPhysics;
      }
    }

    public EcEniPortPhysics[] OutPhysics
    {
      get
      {
        return _outPhysics;
      }
    }

    public EcEniPortPhysics PortAPhysics
    {
      get
      {
        return _inPhysics;
      }
    }

    public EcEniPortPhysics PortBPhysics
    {
      get
      {
        return _outPhysics[(int)EcEniPortIdx.EPortBIdx];
      }
    }

    public EcEniPortPhysics PortCPhysics
    {
      get
      {
        return _outPhysics[(int)EcEniPortIdx.EPortCIdx];
      }
    }

    public EcEniPortPhysics PortDPhysics
    {
      get
      {
        return _outPhysics[(int)EcEniPortIdx.EPortDIdx];
      }
    }

    public EcEniPortPhysics GetPhysics(EcEniPort name)
    {
      switch (name)
      {
        case EcEniPort.EPortA:
          return PortAPhysics;
        case EcEniPort.EPortB:
          return PortBPhysics;
        case EcEniPort.EPortC:
          return PortCPhysics;
        case EcEniPort.EPortD:
          return PortDPhysics;
        case EcEniPort.EPortBackplane: // Also Arrays with map table could be used
          return EcEniPortPhysics.EBackplane;
        default:
          throw new ArgumentException();
      }
    }

    public static string LookupPhysicsName(EcEniPortPhysics phys)
    {
      return phys.GetName();
    } // LookupPhysicsName

    public static char LookupPhysicsId(EcEniPortPhysics phys)
    {
      return phys.GetId();
    } // LookupPhysicsId

    public string BuildPhysicsString()
    {
      StringBuilder physics = new StringBuilder();

      physics.Append(LookupPhysicsId(PortAPhysics));
      physics.Append(LookupPhysicsId(PortBPhysics));
      physics.Append(LookupPhysicsId(PortCPhysics));
      physics.Append(LookupPhysicsId(PortDPhysics));

      // An empty trim set removes trailing whitespace. Backplane and invalid physics map to a
      // space, so trailing unused ports drop out. For example, "KK  " becomes "KK".
      return physics.ToString().TrimEnd(new char[] { });
    }

    /// <summary>
    /// Returns the first physical compatible output port
    /// </summary>
    /// <param name="matchPhys"></param>
    /// <returns></returns>
    public EcEniPort MatchFirstOutputPort(EcEniPortPhysics matchPhys)
    {
      // If no port matches, IndexOf returns -1, which maps to EPortUndef.
      return ToOutName(Array.IndexOf(_outPhysics, matchPhys));
    }

    /// <summary>
    /// Is inport physical compatible
    /// </summary>
    /// <param name="phys"></param>
    /// <returns></returns>
    public bool MatchInputPort(EcEniPortPhysics phys)
    {
      return _inPhysics == phys;
    }

    // Parse a physics port configuration given as 8 bit coded value
    public void Parse(byte portDesc)
    {
      EcEniPortPhysics[] physics = new EcEniPortPhysics[4];

      for (int i = 0; i < 4; i++)
      {
        switch( portDesc >> i * 2 & 3 )
        {
          case 2:
            physics[i] = EcEniPortPhysics.EEbus;
            break;
          case 3:
            physics[i] = EcEniPortPhysics.EEthernet;
            break;
        }
      }

      _inPhysics = physics[0]; // Connected with upper jobsystem (or backplane)
      _outPhysics[EcEniPortInfo.ToOutIdx(EcEniPort.EPortB)] = physics[1];
      _outPhysics[EcEniPortInfo.ToOutIdx(EcEniPort.EPortC)] = physics[2];
      _outPhysics[EcEniPortInfo.ToOutIdx(EcEniPort.EPortD)] = physics[3];
    } // Parse

    public void Parse(string physicsString)
    {
      // A null or empty string leaves the current physics unchanged.
      if (string.IsNullOrEmpty(physicsString) == false)
      {
        // Unknown characters and missing positions keep the enum default. Hot connect can only
        // come from the string form.
        EcEniPortPhysics[] ports = new EcEniPortPhysics[4];

        for (int i = 0; i < Math.Min(physicsString.Length, 4); i++)
        {
          if (physicsString[i] == 'Y')
            ports[i] = EcEniPortPhysics.EEthernet;
          else if (physicsString[i] == 'K')
            ports[i] = EcEniPortPhysics.EEbus;
          else if (physicsString[i] == 'H')
            ports[i] = EcEniPortPhysics.EHotConnect;
        }

        _inPhysics = ports[0];
        _outPhysics[(int)EcEniPortIdx.EPortBIdx] = ports[1];
        _outPhysics[(int)EcEniPortIdx.EPortCIdx] = ports[2];
        _outPhysics[(int)EcEniPortIdx.EPortDIdx] = ports[3];
      }
    }

    // Convert a port name to a port index
    public static int ToOutIdx(EcEniPort name)
    {
      return (int)name.ToIdx();
    } // ToOutIdx

    // Convert a port index to a port name
    public static EcEniPort ToOutName(int idx)
    {
      return ((EcEniPortIdx)idx).ToName();
    } // ToOutName

    public static string LookupPortName(EcEniPort name)
    {
      return name.GetName();
    } // LookupPortName
  } // EcEniPortInfo
} // EcEniEngine
