/*
 * Exposes a parameterless callback that implementers supply for refreshing a view.
 */
using System;

namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    public interface IECamUpdateView
    {
        Action UpdateView { get; }
    }
}
