/*
 * Tracks a running combo and shows it in a TextMeshPro label, colored, flashed and shaken by combo
 * level. Callers change only _comboCount, through IncreaseComboCount and ResetComboCount. Update
 * compares it with _currentCombo each frame, so the label, the level, the level-up sounds and the
 * double-damage window all follow one frame later. The double-damage window is kept as a combo
 * value, not a time: SetDoubleDamageFor stores the combo at which it ends. Upgraded ammo is a
 * separate count of moves granted and used.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ComboCounter : SingletonBehaviour<ComboCounter>
{
	[SerializeField]
	private Color[] comboLevelColors;

	[SerializeField]
	private EffectSoundBank _comboBreakSound;

	[SerializeField]
	private EffectSoundBank[] _comboLevelUpSounds;

	public float comboMultiplier = 0.1f;

	private int _currentCombo;

	private int _comboCount;

	private int _currentComboLevel;

	private TextMeshProUGUI text;

	private float _flashTime;

	private Color _color;

	private Vector3 _textPosition;

	private int _doubleDamageUntilMove = -1;

	private int _upgradedMovesLeft = 0;

	public int CurrentCombo => _currentCombo;

	public int ComboLevel => _currentComboLevel;

	private void Start()
	{
		text = GetComponent<TextMeshProUGUI>();
		text.color = comboLevelColors[0];
		_color = text.color;
		_currentCombo = 1;
		_textPosition = text.transform.localPosition;
	}

	private void Update()
	{
	    // Keypad plus adds one to the combo, and keypad minus deals 1 force damage to the hero.
	    if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
	        IncreaseComboCount();
	    }

        if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
	        SingletonBehaviour<UnitManager>.Instance.GetHero().Health.TakeDamage(new Damage(null, 1f, DamageType.Force));
	    }

		// A rise starts a 0.2-second flash, and any drop clears the double-damage window.
		if (_comboCount != _currentCombo)
		{
			if (_comboCount > _currentCombo)
			{
				_flashTime = 0.2f;
			}
			else
			{
				_doubleDamageUntilMove = -1;
			}
			_currentCombo = _comboCount;
			UpdateCombo(_currentCombo);
			// The level is floor(combo * comboMultiplier), clamped to 0..4; with the default 0.1,
			// combo 25 gives level 2 and combo 60 gives level 4, so comboLevelColors needs five
			// entries.
			int comboLevel = Mathf.Clamp(Mathf.FloorToInt(_currentCombo * comboMultiplier), 0, 4);
			if (_currentComboLevel != comboLevel)
			{
				_currentComboLevel = comboLevel;
				_color = comboLevelColors[_currentComboLevel];
				_flashTime = 0.2f;
				// Level n plays _comboLevelUpSounds[n-1], so level 0 and levels beyond the array
				// play nothing; only inequality is checked, so dropping to a lower nonzero level
				// plays that level's sound too.
				if (_currentComboLevel > 0 && _currentComboLevel - 1 < _comboLevelUpSounds.Length)
				{
					_comboLevelUpSounds[_currentComboLevel - 1].Play();
				}
			}
		}
		if (_flashTime > 0f)
		{
			_flashTime -= Time.deltaTime;
			if (_flashTime < 0f)
			{
				_flashTime = 0f;
			}
			// White is added at twice the remaining flash time, 0.4 at the start, fading to the
			// plain level color.
			text.color = _color + Color.white * _flashTime * 2f;
			if (_currentComboLevel > 0)
			{
				// Amplitude is 8 * levelScale * shakeFade; at level 2 with a fresh 0.2 s flash
				// that is 8 * 2 * 0.4 = 6.4 units, and the frame that clamps _flashTime to 0 puts
				// the text back at its start position.
				float shakeFade = Mathf.Clamp01(_flashTime * 2f);
				float levelScale = 1f + _currentComboLevel * 0.5f;
				text.transform.localPosition = _textPosition + new Vector3(Mathf.Sin(Time.time * 22f * levelScale) * shakeFade * 8f * levelScale, Mathf.Sin(Time.time * 24f * levelScale) * shakeFade * 8f * levelScale, 0f);
			}
		}
	}

	public void IncreaseComboCount(int amount = 1)
	{
		_comboCount += amount;
	}

	public void ResetComboCount(CharacterMovement heroMovement)
	{
		// Effects need a combo above 4: above 9 the break sound plays 5 units in front of the
		// camera and the hero flashes, and the Drunken Master passive adds a ring, a thrown
		// bottle, a radius-4.2 blast and a 0.4 panic for enemies on the hero's floor.
		if (_comboCount > 4)
		{
			if (_comboCount > 9)
			{
				_comboBreakSound.Play(Camera.main.transform.position + Vector3.forward * 5f);
				heroMovement.CharacterColors.Flash();
			}
			if (SingletonBehaviour<PassiveManager>.Instance.HasDrunkenMaster())
			{
				SingletonBehaviour<EffectsController>.Instance.CreateWhiteRing(heroMovement.Torso.worldCenterOfMass);
				SingletonBehaviour<EffectsController>.Instance.CreateEmptyBottle(heroMovement.RightHandEnd.position.WithZ(-0.3f) + Vector3.up * 0.2f, heroMovement.Torso.velocity.WithY(heroMovement.Torso.velocity.y * 0.3f) * 1.2f - heroMovement.FacingDirection * 4 * Vector3.right + Vector3.up * 8f);
				EffectsController.ApplyExplosionForce(heroMovement.Torso.worldCenterOfMass, 4.2f, 4f, heroMovement.Unit, heroMovement.Unit.Faction, heroMovement.Unit.Floor);
				foreach (Unit enemy in SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(heroMovement.Unit))
				{
					enemy.Movement.StartPanicking(false, 0.4f);
				}
			}
		}
		_comboCount = 0;
		ResetDamageMultiplier();
	}

	public void ResetDamageMultiplier()
	{
		_doubleDamageUntilMove = -1;
	}

	public void UpdateCombo(int combo)
	{
		text.text = combo.ToString();
	}

	public void SetDoubleDamageFor(int moves)
	{
		// At combo 7 with moves 3 this stores 10, and GetDamageMultiplier returns 2 while the
		// combo is 7 to 10.
		_doubleDamageUntilMove = _currentCombo + moves;
	}

	public void SetUpgradedAmmoFor(int moves)
	{
		// Each grant of n moves leaves n usable before HasUpgradedAmmo turns false.
		_upgradedMovesLeft += moves;
	}

	public int GetDamageMultiplier()
	{
		if (_doubleDamageUntilMove >= _currentCombo)
		{
			return 2;
		}
		return 1;
	}

	public bool HasUpgradedAmmo()
	{
		return _upgradedMovesLeft > 0;
	}

	public void UseUpgradedAmmo()
	{
		// Not floored at zero: each extra call lowers the count further, and a later grant must
		// make up the gap before HasUpgradedAmmo is true again.
		_upgradedMovesLeft--;
	}
}
