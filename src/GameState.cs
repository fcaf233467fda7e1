using System;
using System.Collections.Generic;

/// <summary>
/// The saved progress of a run: the chosen archetype (First Day at the start) and the passives.
/// </summary>
[Serializable]
public class GameState
{
    public OfficeArchitype architype = OfficeArchitype.FirstDay;
    public List<PassiveCards> passivesList = new List<PassiveCards>();
}
