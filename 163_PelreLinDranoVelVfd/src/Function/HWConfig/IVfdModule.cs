/*
 * Wraps a module and its replaceable parameter setting; being IDisposable, it is disposed by its
 * owner.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using System;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
  public interface IVfdModule
    : IDisposable
  {
    IModule Module { get; }
    IVfdParameterSetting ParameterSetting { get; }
    void SetParameterSetting(IVfdParameterSetting paraSetting);
  }
}
