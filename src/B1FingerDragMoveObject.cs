using UnityEngine;

/// <summary>
/// The marker shown where a finger drags a hero to (B1PlayerMoveController instantiates it from
/// FingerDragMovePrefab and shows, places and hides it); it has no behaviour of its own.
/// </summary>
public class B1FingerDragMoveObject : MonoBehaviour
{
}
