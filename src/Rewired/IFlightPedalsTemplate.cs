/*
 * Extends IControllerTemplate with three read-only axis properties for two pedals and a slide.
 */
using UnityEngine;

namespace Rewired {
    public interface IFlightPedalsTemplate : IControllerTemplate {
        
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
