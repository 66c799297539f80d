/*
 * Defines an interface whose implementers accept an Action through a write-only property.
 */
using System;
using System.ServiceModel;

namespace GarleRo.PipeProxy.Service
{
    public interface IServicesProxyCallback
    {
        /// <summary>
        /// Has no getter, so callers can assign the action but cannot read it back.
        /// </summary>
        Action ActRelogin { set; }
    }
}
