using UnityEngine;

/// <summary>
/// Marks a chair a character can sit and work on.
/// </summary>
public class OfficeChair : MonoBehaviour
{
}
