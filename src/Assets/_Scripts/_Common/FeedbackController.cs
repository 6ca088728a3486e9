/*
 * Gives feedback by tinting cameraAlerta's background and playing sounds through AudioController,
 * which it takes from GameController.instance in Awake. Warning fades the tint three times with
 * alarms and an optional 3-2-1 countdown. RightAnswer plays the right or wrong sound, spawns a
 * wave prefab and fades the tint once. Both coroutines write the same background colour, so when
 * they overlap the last write in a frame wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class FeedbackController : MonoBehaviour 
{
    public Camera cameraAlerta;
    public Camera cameraFeedback;
    public Color colorDefault;
    public Color colorAlert;
    public Color colorCorrect;
    
    public float TimeToBlink = 0.5f;

    public Text txtCounting;

    GameObject prfFeedbackRight;
    GameObject prfFeedbackWrong;
    AudioController _audioController;

    void Awake()
    {
        _audioController = GameController.instance.audioController;
        prfFeedbackRight = Resources.Load("ArtsContents/Prefabs/Feedback/PRF_Wave Correta", typeof(GameObject)) as GameObject;
        prfFeedbackWrong = Resources.Load("ArtsContents/Prefabs/Feedback/PRF_Wave Errada", typeof(GameObject)) as GameObject;
    }

    public void StartWarning(bool showCounting, bool victory)
    {
        StartCoroutine(Warning(showCounting, victory));
    }

    /// <summary>
    /// The alarm plays once before the loop and once more at each of the next two blink starts
    /// (count 2 and 1), so there are three alarms in all.
    /// </summary>
    private IEnumerator Warning(bool showCounting, bool victory)
    {
        float t = TimeToBlink;
        Color c = victory ? colorCorrect : colorAlert;
        int count = 3;

        if(showCounting)
        {
            txtCounting.gameObject.SetActive(true);
            txtCounting.text = count.ToString();
        }

        _audioController.Play(_audioController.asAlarme);

        while (count > 0)
        {
            t -= Time.deltaTime;
            // t / TimeToBlink goes from 1 down to 0, so the colour fades from c to colorDefault.
            // With TimeToBlink 0.5 and t 0.25 it is halfway between.
            cameraAlerta.backgroundColor = Color.Lerp(colorDefault, c, t / TimeToBlink);
            if(t < 0)
            {
                count--;
                t = TimeToBlink;
                if(count > 0)
                {
                    _audioController.Play(_audioController.asAlarme);

                    if (showCounting)
                    {
                        txtCounting.text = count.ToString();
                    }
                    // The colour snaps back to full c so that the next fade starts from it.
                    cameraAlerta.backgroundColor = c;
                }
            }
            yield return null;
        }

        if (showCounting)
        {
            txtCounting.gameObject.SetActive(false);
        }
        cameraAlerta.backgroundColor = colorDefault;
    }

    public void RightAnswer(bool correct, Transform parent)
    {
		_audioController.Play(correct ? _audioController.asAcerto : _audioController.asErro);

        GameObject wave = Instantiate(correct ? prfFeedbackRight : prfFeedbackWrong, Vector3.zero, Quaternion.identity);
        wave.transform.SetParent(parent);
        // The wave sits one unit above the parent's origin in the parent's local space and is
        // destroyed after 3 seconds.
        wave.transform.localPosition = Vector3.up;
        Destroy(wave, 3);
        StartCoroutine(SingleBlink(correct ? colorCorrect : colorAlert));
    }

    private IEnumerator SingleBlink(Color c)
    {
        float t = TimeToBlink;
        while(t > 0)
        {
            t -= Time.deltaTime;
            cameraAlerta.backgroundColor = Color.Lerp(colorDefault, c, t / TimeToBlink);
            yield return null;
        }
        cameraAlerta.backgroundColor = colorDefault;
    }
}
