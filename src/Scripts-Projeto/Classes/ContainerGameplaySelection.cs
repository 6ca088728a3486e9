/*
 * Inspector references for the gameplay selection screen: an image holder for each of the default
 * and outside variants, the check mark container, and the left and right buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContainerGameplaySelection : MonoBehaviour {
    
    public GameObject container;

    public GameplayImageHolder holderImageDefault;
    public GameplayImageHolder holderImageOutside;
    public RectTransform rtCheckMarksContainer;

    public Button btMoveLeft;
    public Button btMoveRight;
}
