/*
 * Inspector references for the stage selection screen: parents and button arrays for the default
 * and outside stage sets, plus the left and right buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContainerStageSelection : MonoBehaviour {

    public GameObject container;
    public RectTransform rtDefaultButtons;
    public RectTransform rtOutsideButtons;

    public Button btMoveLeft;
    public Button btMoveRight;

    public StageButton[] stageButtonsDefault;
    public StageButton[] stageButtonsOutside;

}
