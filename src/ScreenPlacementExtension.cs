/*
 * Moves a transform to one of nine screen anchors, inset by a pixel margin, by turning a screen
 * point back into a world point through a camera. Every public overload, for either GameObject or
 * Transform, forwards to DoScreenPlacement, which fills in Vector2.zero when no margin is given
 * and Camera.main when no camera is given. Only the anchor and margin change between calls; the
 * depth passed to the camera is worked out again from the target's current z each time.
 */
using UnityEngine;


    public static class ScreenPlacementExtension
{
    /// <summary>This sets a position in relation to the screen. If you are using a Perspective projection be aware that this uses the position.z part for distance</summary>
    public static void ScreenPlacement( this GameObject target, ScreenPosition position ) {
        // Camera.main is looked up on every call, so these overloads need a camera tagged
        // MainCamera in the scene.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }
    public static void ScreenPlacement( this GameObject target, ScreenPosition position, Camera renderingCamera ) {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }
    /// <summary>This sets a position in relation to the screen. If you are using a Perspective projection be aware that this uses the position.z part for distance</summary>
    public static void ScreenPlacement( this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge ) {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }
    public static void ScreenPlacement( this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera ) {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>This sets a position in relation to the screen. If you are using a Perspective projection be aware that this uses the position.z part for distance</summary>
    public static void ScreenPlacement( this Transform target, ScreenPosition position ) {
        // On a Transform, target.transform returns the same Transform, so these overloads pass the
        // target itself.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }
    public static void ScreenPlacement( this Transform target, ScreenPosition position, Camera renderingCamera ) {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }
    /// <summary>This sets a position in relation to the screen. If you are using a Perspective projection be aware that this uses the position.z part for distance</summary>
    public static void ScreenPlacement( this Transform target, ScreenPosition position, Vector2 pixelsFromEdge ) {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }
    public static void ScreenPlacement( this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera ) {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>This sets a position in relation to the screen. If you are using a Perspective projection be aware that this uses the position.z part for distance</summary>
    private static void DoScreenPlacement( this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera ) {
        Vector3 placement = Vector3.zero;
		
		// The depth is the target's world z minus the camera's, and ScreenToWorldPoint reads it as
		// distance in front of the camera; a camera at z -10 and a target at z 0 give 10.
		float distance = -renderingCamera.transform.position.z + target.position.z;

        // Margins are measured inward from the named edge: x from the left or right edge, y from
        // the top or bottom edge. For example, UpperRight with (20, 30) on a 1920x1080 screen uses
        // screen point (1900, 1050).
        switch(position) {
        case ScreenPosition.UpperLeft:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.UpperMiddle:
			// Screen.width and Screen.height are ints, so halving them is integer division and an
			// odd size rounds the centre down.
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.UpperRight:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.Left:
			// In the Left, Middle and Right cases y is subtracted from the vertical centre, so a
			// positive y moves the point down, while in the Lower cases it moves it up.
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.Middle:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.Right:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.LowerLeft:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.LowerMiddle:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, distance) );
            break;
        case ScreenPosition.LowerRight:
			placement = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distance) );
            break;
        }
		
		// If position matches none of the cases, placement stays Vector3.zero and the object moves
		// to the world origin.
		target.transform.position = placement;
    }
}
