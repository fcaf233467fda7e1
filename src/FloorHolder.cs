using UnityEngine;

/// <summary>
/// One floor of the level: its number and its elevator, if any.
/// </summary>
public class FloorHolder : MonoBehaviour
{
    [SerializeField]
    private int _floorNumber;
    [SerializeField]
    private Elevator _elevator;

    public int FloorNumber => _floorNumber;

    public Elevator Elevator => _elevator;
}
