/*
 * Per-floor waiting trigger that calls the elevator to its andar. It only does so for a character
 * facing the same way as the trigger that is neither fleeing nor fixed.
 */
using UnityEngine;

public class ElevadorEsperaExterno : MonoBehaviour {

    Elevador elevador;

    public int andar;

    public void Init( Elevador parent )
    {
        elevador = parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.right.x < 0 == transform.right.x < 0)
        {
            PersonagemMovimento p = other.GetComponent<PersonagemMovimento>();
            if (p != null && !p.Fugindo && !p.Fixo)
            {
                elevador.ChamaElevador( andar, p );
            }
        }
    }


}
