/*
 * The game stays frozen while this object is active: enabling it sets Time.timeScale to 0, and
 * disabling it restores 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
    private void OnEnable()
    {
        SetSpeedOfGame(0);
    }

    private void OnDisable()
    {
        SetSpeedOfGame(1);
    }

    public void SetSpeedOfGame(float speedOfGame)
    {
       Time.timeScale = speedOfGame;
    }
}
