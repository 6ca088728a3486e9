/*
 * One entry in a checklist. Init records its id, shows the check mark only when the entry was
 * already played, and paints the background. Either setter can be called later to update the
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckMarkHolder : MonoBehaviour {


    public RectTransform rtHolder;
    public Image imgBackground;
    public Image checkMark;

    public int id { get; private set; }

    public void Init( int id, Color defaultColor, bool played )
    {
        this.id = id;
        SetPlayed( played );
        SetBgColor( defaultColor );
    }

    public void SetBgColor( Color color )
    {
        imgBackground.color = color;
    }

    public void SetPlayed( bool played )
    {
        checkMark.enabled = played;
    }

}
