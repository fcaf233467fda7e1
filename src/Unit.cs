using UnityEngine;

/// <summary>
/// A fighter's identity: its side, its floor and the links to its movement, health and AI.
/// </summary>
public class Unit : MonoBehaviour
{
    [SerializeField] private FactionType _faction;
    [SerializeField] private bool _isBoss;

    private FactionType _assignedFaction;
    private float _assignedTime;

    // The assigned faction while its time runs, else the scene's one.
    public FactionType Faction => _assignedTime > 0f ? _assignedFaction : _faction;
    public bool IsBoss => _isBoss;
    public Vector3 Position => transform.position;
    // Floors are 4 units tall.
    public int Floor => Mathf.FloorToInt(Position.y / 4f);
    public CharacterMovement Movement => GetComponent<CharacterMovement>();
    public Health Health => GetComponent<Health>();
    public CharacterAI AI => GetComponent<CharacterAI>();

    public void AssignNewFaction(FactionType faction, float seconds)
    {
        _assignedFaction = faction;
        _assignedTime = seconds;
    }

    private void Update()
    {
        _assignedTime -= Time.deltaTime;
    }
}
