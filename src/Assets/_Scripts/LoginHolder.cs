/*
 * Holds the login panel's objects in public fields that LoginBase reads and drives; it has no
 * logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginHolder : MonoBehaviour
{
    public GameObject goAviso;
    public GameObject goDefault;

    public RectTransform rtMovingArea;
    public RectTransform rtHolderGeral;
    public InputField ifCampoMatricula;
    public InputField ifCampoSenha;
    public Text txtAvisoFalha;

    public Button btLogar;
    public Button btFalha;
    public Button btVisitante;
}
