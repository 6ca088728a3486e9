/*
 * Tracks pause as a TimeScale value and toggles the pause menu; GamePaused is true whenever
 * TimeScale is below 1. TimeScale holds the float default 0 until PauseTime first sets it, so the
 * game reads as paused until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{
    public GameObject goMenuPause;

    public Button btPause;

    public float TimeScale { get; private set; }

    public bool GamePaused
    {
        get { return TimeScale < 1; }
    }

    void Awake()
    {
        goMenuPause.SetActive(true);

        btPause.onClick = new Button.ButtonClickedEvent();
        btPause.onClick.AddListener(() => { PauseTime(false); });

        // inicializa inativo
        goMenuPause.SetActive(false);
    }

    /// <summary>
    /// true shows the menu and pauses, false hides it and resumes, and null pauses while leaving
    /// the menu as it is.
    /// </summary>
    public void PauseTime(bool? raiseInterface = null)
    {
        if (raiseInterface.HasValue)
        {
            if (raiseInterface.Value)
            {
                goMenuPause.SetActive(true);
                TimeScale = 0;
            }
            else
            {
                goMenuPause.SetActive(false);
                TimeScale = 1;
            }
        }
        else
        {
            TimeScale = 0;
        }
    }
}
