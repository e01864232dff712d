using System.Numerics;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

public static class PerspectiveProjection
{
    /// <summary>
    /// Bitmap position of a point in eye coordinates (looking along −Z): at the focus distance one
    /// unit is sceneRatio pixels, nearer points spread out, farther ones draw in; Y grows downwards.
    /// </summary>
    public static Vector2 Project(Vector3 eyePoint, double focusDistance, double sceneRatio, double imageWidth, double imageHeight)
    {
        var scale = sceneRatio * focusDistance / -eyePoint.Z;
        return new Vector2((float)(imageWidth / 2 + eyePoint.X * scale), (float)(imageHeight / 2 - eyePoint.Y * scale));
    }
}
