/*
 * Trigger inside the cabin that starts the trip when a character enters while the elevator waits
 * for boarding. The trip goes up or down according to the character's Subindo.
 */
using UnityEngine;

public class ElevadorEsperaInterno : MonoBehaviour {

    Elevador elevador;

    public void Init( Elevador parent )
    {
        elevador = parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (elevador.estadoElevador != Elevador.State.aguardandoEntrar) return;

        PersonagemMovimento p = other.GetComponent<PersonagemMovimento>();
        if (p != null)
        {
            elevador.ElevadorPodeAndar( p.Subindo );
        }
    }


}
