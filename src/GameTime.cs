using UnityEngine;

// the game's own clock, which effects may stop
public static class GameTime
{
    public static float timeScale = 1;

    public static float delta
    {
        get { return Time.deltaTime * timeScale; }
    }
}
