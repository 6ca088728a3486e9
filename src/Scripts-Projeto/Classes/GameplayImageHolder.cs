/*
 * Inspector references for one gameplay card: its fade group, rect, screenshot image, name and
 * description.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayImageHolder : MonoBehaviour {

    public CanvasGroup canvasGroup;
    public RectTransform rtGameplay;

    public Image imgGameplayPrint;

    public Text txtGameplayName;
    public Text txtGameplayDescription;
}
