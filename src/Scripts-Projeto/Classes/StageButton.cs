/*
 * Stage button that sends its zero-based id to the stage selection controller when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MonoBehaviour {

    public Text buttonText;
    public Button button;

    public int id { get; private set; }
    public bool isActive { get; private set; }

    private void Start()
    {
        if(button.onClick == null)
        {
            button.onClick = new Button.ButtonClickedEvent();
        }
        // The lambda reads id at click time, so SetId may be called before or after Start.
        button.onClick.AddListener(() => GameController.instance.stageSelectionController.SetStage(id));
    }

    public void SetId( int id, bool activate)
    {
        // The shown number is one-based and the stored id is zero-based: SetId(3, true) shows "3"
        // and sends 2.
        this.id = id-1;
        isActive = activate;
        button.interactable = activate;
        buttonText.text = id.ToString();
    }
}
