/*
 * Elevator doorway trigger that lines characters up with the elevator. A character walking in is
 * moved to the entry depth only when the elevator is free, which also reserves it. A character
 * walking out is moved to the exit depth only while on its elevator routine. Fixed characters and
 * every other case are left alone.
 */
using UnityEngine;

public class ElevadorExterno : MonoBehaviour {

    public Transform exitPoint;
    public Transform entryPoint;

    Elevador _elevador;

    private void Awake()
    {
        GetComponent<Collider>().isTrigger = true;
    }

    public void Init( Elevador parent )
    {
        _elevador = parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Pessoa")
        {
            var p = other.GetComponent<PersonagemMovimento>();

            // Personagem fixo não interage :p

            if( p.Fixo)
            {
                return;
            }

            var newPosition = other.transform.position;
            // True when the character and the trigger face the same horizontal way, meaning the
            // character is heading in.
            var indo = other.transform.right.x > 0 == transform.right.x > 0;

            if (indo)
            {
                if (_elevador.estadoElevador == Elevador.State.disponivel)
                {
                    newPosition.z = entryPoint.position.z;
                    // Reserving here keeps a second character from passing this doorway before
                    // ChamaElevador runs.
                    _elevador.ElevadorSeraChamado();
                }
                // Elevador não disponível / Ignora
                else 
                {
                    return;
                }
            }
            else
            {
                if (p.RotinaElevador)
                {
                    newPosition.z = exitPoint.position.z;
                }
                else
                {
                    return;
                }
            }

            p.AlinharComElevador( newPosition, indo );
        }
    }
}
