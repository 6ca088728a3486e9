/*
 * On a mouse click, has the mission controller highlight this character's Id.
 */
using UnityEngine;

public class PersonagemOnMouseDown : MonoBehaviour {

    public Personagem personagem;

    void OnMouseDown()
    {
        GameController.instance.missaoController.DestacaPersonagem( personagem.Id );
    }
}
