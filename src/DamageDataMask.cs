/*
 * Declares a serializable ScriptableEnumMask specialised to DamageData, adding no members.
 */
using UnityEngine;
using System;

[Serializable]
public class DamageDataMask : ScriptableEnumMask<DamageData>
{

}
