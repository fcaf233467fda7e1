/*
 * Once Hide is called, slides the HUD downward at 90 units per second in scaled time, with no
 * stopping point.
 */
using UnityEngine;

public class HUDHolder : SingletonBehaviour<HUDHolder>
{
	private bool _hiding;

	public void Hide()
	{
		_hiding = true;
	}

	private void Update()
	{
		if (_hiding)
		{
			transform.position -= Vector3.up * 90f * Time.deltaTime;
		}
	}
}
