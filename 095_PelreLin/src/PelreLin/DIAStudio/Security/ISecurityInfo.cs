/*
 * Exposes an application's Guid identifier together with its ApplicationSecurityInfo from
 * System.Deployment.Internal.
 */
using System;
using System.Deployment.Internal;
using System.Security.Policy;
using System.Security;
using System.Security.Permissions;

namespace PelreLin.DIAStudio.Security
{
    public interface ISecurityInfo
    {
        Guid ApplicationId { get; }
        ApplicationSecurityInfo ASI { get; }
    }
}
