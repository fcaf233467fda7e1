using UnityEngine;

/// <summary>
/// A fighter's hit points; the hero's changes reach the health bar and its death starts the game over.
/// </summary>
public class Health : MonoBehaviour
{
    public float maxHealth = 10f;
    public int extraHealth;

    private float _invulnerableTime;

    public float CurrentHealth { get; private set; }
    public float NormalizedHealth => CurrentHealth / maxHealth;
    public bool IsAlive => CurrentHealth > 0f;
    public Unit Unit => GetComponent<Unit>();
    public CharacterColors Colorizer => GetComponent<CharacterColors>();

    private void Awake()
    {
        CurrentHealth = maxHealth;
    }

    private void Update()
    {
        _invulnerableTime -= Time.deltaTime;
    }

    public void TakeDamage(Damage damage)
    {
        if (_invulnerableTime > 0f)
        {
            return;
        }
        // A corpse keeps its 0 health and its one death, but its bodies still take the force.
        if (IsAlive)
        {
            SetHealth(CurrentHealth - damage.amount);
        }
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            body.velocity += damage.force;
            if (damage.explosionForce != 0f)
            {
                body.AddExplosionForce(damage.explosionForce, damage.position, 5f, 0f, ForceMode.Impulse);
            }
        }
    }

    public void ReceiveHealing(float amount)
    {
        if (IsAlive)
        {
            SetHealth(CurrentHealth + amount);
        }
    }

    public void SetMaxHealth(int max)
    {
        maxHealth = max;
        SetHealth(CurrentHealth);
    }

    public void SetInvulnerable(float seconds)
    {
        _invulnerableTime = seconds;
    }

    // Keeps health within 0..max; the hero's bar hears of every change, its death starts the game over.
    private void SetHealth(float value)
    {
        bool wasAlive = IsAlive;
        CurrentHealth = Mathf.Clamp(value, 0f, maxHealth);
        if (Unit.Faction != FactionType.Hero)
        {
            return;
        }
        if (SingletonBehaviour<HealthBar>.HasInstance)
        {
            SingletonBehaviour<HealthBar>.Instance.UpdateHealthBar(CurrentHealth, maxHealth);
        }
        if (wasAlive && !IsAlive)
        {
            GameOverUI gameOver = FindObjectOfType<GameOverUI>();
            if (gameOver != null)
            {
                gameOver.StartCoroutine(gameOver.GameOverSetup());
            }
        }
    }
}
