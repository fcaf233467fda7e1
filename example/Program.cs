using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Unit hero = SceneBuilder.Character("Hero", FactionType.Hero, Vector3.zero);
        EngineLoop.Run(0.1f);
        Debug.Log(hero.Health.CurrentHealth.ToString());
        return 0;
    }
}
