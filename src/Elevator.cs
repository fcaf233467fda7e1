using UnityEngine;

/// <summary>
/// Marks a floor's elevator.
/// </summary>
public class Elevator : MonoBehaviour
{
}
