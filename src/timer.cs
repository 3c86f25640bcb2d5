using UnityEngine;

public class timer : MonoBehaviour
{
    public static int currentLevel;
    public static float timeLeft;

    // Counts the level's time down while the game runs; Time.deltaTime is 0 while paused.
    void Update()
    {
        if (!GamePlay.GameStart)
            return;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            GetComponent<GamePlay>().Timeup();
        }
    }
}
