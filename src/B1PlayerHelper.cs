/*
 * Static helpers for the player's transform and bounds. Position and rotation reads, and
 * setPosition, go through the move controller's cached transform when one exists, and otherwise
 * through B1ObjectHelper.PlayerCachedTransform. getCurrentBoundingBox offsets the player
 * controller's local box by the move controller's position and writes the result into one shared
 * box.
 */
using UnityEngine;

public class B1PlayerHelper
{
    public static Vector3 getPosition() {
        // Both the controller and its transform are checked; if either is missing, the player's
        // cached transform is used instead.
        if (B1ObjectHelper.gMoveController != null && B1ObjectHelper.gMoveController.GetCachedTransform() != null) {
            return B1ObjectHelper.gMoveController.GetCachedTransform().position;
        }
        return B1ObjectHelper.PlayerCachedTransform.position;
    }

    public static Quaternion getRotation() {
        if (B1ObjectHelper.gMoveController != null && B1ObjectHelper.gMoveController.GetCachedTransform() != null) {
            return B1ObjectHelper.gMoveController.GetCachedTransform().rotation;
        }
        return B1ObjectHelper.PlayerCachedTransform.rotation;
    }

    public static void setPosition(Vector3 v) {
        if (B1ObjectHelper.gMoveController != null && B1ObjectHelper.gMoveController.GetCachedTransform() != null) {
            B1ObjectHelper.gMoveController.GetCachedTransform().position = v;
        } else {
            B1ObjectHelper.PlayerCachedTransform.position = v;
        }
    }

    /// <summary>
    /// Every call returns this single static instance, so each call overwrites what earlier callers
    /// hold; copy it to keep a result.
    /// </summary>
    static B1BoundingBox currentBox = new B1BoundingBox();
    public static B1BoundingBox getCurrentBoundingBox() {
        // Only x and y are used. For example, position (3, 2) with box min (-0.5, 0) and max (0.5,
        // 1.8) gives (2.5, 2) to (3.5, 3.8). Shared temporary vectors carry the two corners into
        // setBox.
        Vector3 v = B1ObjectHelper.gMoveController.GetCachedTransform().position;
        B1BoundingBox b = B1ObjectHelper.gPlayerController.getBoundingBox();
        B1GlobalStaticValue.TempVector2.x = v.x + b.getMin().x;
        B1GlobalStaticValue.TempVector2.y = v.y + b.getMin().y;
        B1GlobalStaticValue.TempVector2_2.x = v.x + b.getMax().x;
        B1GlobalStaticValue.TempVector2_2.y = v.y + b.getMax().y;
        currentBox.setBox(B1GlobalStaticValue.TempVector2, B1GlobalStaticValue.TempVector2_2);
        return currentBox;
    }
}
