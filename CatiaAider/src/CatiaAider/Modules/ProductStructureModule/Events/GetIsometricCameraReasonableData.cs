using System.Numerics;
using Prism.Events;

namespace CatiaAider.Modules.ProductStructureModule.Events;

/// <summary>Asks for the camera direction the isometric view is taken from; a subscriber fills SaveDirection.</summary>
public class GetIsometricCameraReasonableData : PubSubEvent<GetIsometricCameraReasonableDataEventArgs> { }

public class GetIsometricCameraReasonableDataEventArgs
{
    public Vector3 SaveDirection { get; set; }
}
