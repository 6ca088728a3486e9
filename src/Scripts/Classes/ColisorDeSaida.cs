/*
 * Exit trigger for fleeing characters. Entering reports the character and SaidaId to the mission
 * controller, and leaving disables the character's movement component. Characters that are not
 * fleeing pass through untouched.
 */
using UnityEngine;

public class ColisorDeSaida : MonoBehaviour {

    public int SaidaId;

    private void Awake()
    {
        // The collider is forced to be a trigger so OnTriggerEnter and OnTriggerExit fire instead
        // of physical collisions.
        GetComponent<Collider>().isTrigger = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Pessoa")
        {
            var p = col.GetComponent<PersonagemMovimento>();

            if (p != null && p.Fugindo)
            {
                var pers = col.GetComponent<Personagem>();
                GameController.instance.missaoController.PersonagemSaiu( pers, SaidaId );
            }
        }
    }

    private void OnTriggerExit( Collider col )
    {
        if( col.tag == "Pessoa" )
        {
            var p = col.GetComponent<PersonagemMovimento>();

            if( p != null && p.Fugindo)
            {
                p.enabled = false;
            }
        }
    }
}
