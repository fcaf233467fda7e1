using UnityEngine;

/// <summary>
/// Spawns menu troops in repeating rows of _rows columns, _xDist apart and centred on this object.
/// </summary>
public class MenuTroopsSpawner : MonoBehaviour
{
    float _spawnCounter;
    [SerializeField]
    float _spawnRate=2f;

    [SerializeField]
    GameObject _thing = null;

    int _spawnCount = 0;
    [SerializeField]
    float _xDist = 2f;
    [SerializeField]
    int _rows = 5;

    [SerializeField]
    float _spawnOffset = 0;

    // Start is called before the first frame update
    void Start()
    {
       
        _spawnCounter = _spawnOffset;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame adds at most 0.0334 seconds, so a long hitch adds one troop, not a burst.
        _spawnCounter += Mathf.Clamp(Time.deltaTime,0,0.0334f);
        if(_spawnCounter > _spawnRate)
        {
            _spawnCounter = _spawnCounter - _spawnRate;
            float halfWidth = ((_rows - 1) * _xDist) / 2.0f;
            // With 5 rows and spacing 2, halfWidth is 4 and the columns sit at -4, -2, 0, 2, 4.
            float columnX = -halfWidth + (_spawnCount % _rows) * _xDist;
            Instantiate(_thing, transform.position.PlusX(-columnX), Quaternion.identity, transform);
            _spawnCount++;
        }
    }
}
