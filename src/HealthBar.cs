/*
 * Shows hero health as a fill bar with current and max numbers. UpdateHealthBar sets the target
 * fraction and the texts. Update eases the bar's x scale toward the target and ends the low-health
 * flash. Awake records the starting material and colors that the flash restores afterward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : SingletonBehaviour<HealthBar>
{
	[SerializeField]
	private Transform _healthBar;

	[SerializeField]
	private Image _healthBarFill;

	[SerializeField]
	private Image _healthBarBackground;

	[SerializeField]
	private TextMeshProUGUI _healthText;

	[SerializeField]
	private TextMeshProUGUI _maxHealthText;

	[SerializeField]
	private Material _healthGlowMaterial;

	private Material _healthMaterial;

	private Color _fillColor;

	private Color _backgroundColor;

	private float _healthM = 1f;

	private float _lastHealthM = 1f;

	private float _flashTime;

	public void UpdateHealthBar(float currentHealth, float maxHealth)
	{
		_lastHealthM = _healthM;
		// A max of zero or less keeps the previous fraction instead of dividing; both texts are
		// floored, so 12.7 shows 12.
		if (maxHealth > 0f)
		{
			_healthM = Mathf.Clamp01(currentHealth / maxHealth);
		}
		_healthText.text = Mathf.Floor(currentHealth).ToString();
		_maxHealthText.text = Mathf.Floor(maxHealth).ToString();
		// A flash starts only when health falls and ends below 40%: the fill turns white with the
		// glow material and the background grey for 0.15 unscaled seconds; healing or unchanged
		// health below 40% leaves the colors alone.
		if (_healthM < 0.4f && _lastHealthM > _healthM)
		{
			_flashTime = 0.15f;
			_healthBarFill.material = _healthGlowMaterial;
			_healthBarFill.color = Color.white;
			_healthBarBackground.color = new Color(0.6f, 0.6f, 0.6f, 1f);
		}
		else if (_healthM >= 0.4f)
		{
			_healthBarFill.color = _fillColor;
			_healthBarBackground.color = _backgroundColor;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_healthM = 1f;
		_healthMaterial = _healthBarFill.material;
		_fillColor = _healthBarFill.color;
		_backgroundColor = _healthBarBackground.color;
		_healthBar.transform.localScale = _healthBar.transform.localScale.WithX(1f);
	}

	private void Update()
	{
		// Moves at 0.5 per unscaled second, so a drop from full to 0.3 takes 1.4 s and keeps
		// moving when time is slowed.
		_healthBar.transform.localScale = _healthBar.transform.localScale.WithX(Mathf.MoveTowards(_healthBar.transform.localScale.x, _healthM, Time.unscaledDeltaTime * 0.5f));
		if (_flashTime > 0f)
		{
			_flashTime -= Time.unscaledDeltaTime;
			// Both branches restore the same material and colors.
			if (_flashTime <= 0f)
			{
				if (_healthM <= 0.4f)
				{
					_healthBarFill.material = _healthMaterial;
					_healthBarFill.color = _fillColor;
					_healthBarBackground.color = _backgroundColor;
				}
				else
				{
					_healthBarFill.material = _healthMaterial;
					_healthBarFill.color = _fillColor;
					_healthBarBackground.color = _backgroundColor;
				}
			}
		}
	}
}
