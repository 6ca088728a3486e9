/*
 * Stair trigger that steers "Pessoa" characters onto stairs. An idle collider sends each character
 * up or down depending on whether it faces the collider's direction. A one-way collider aligns the
 * character with the entry or exit point, and lets roughly half of those going in walk past.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ColisorEscada : MonoBehaviour {

    public Transform exitPoint;
    public Transform entryPoint;

    public bool colisorDeIdle;


    private void Awake()
    {
        GetComponent<Collider>().isTrigger = true;
    }
    
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Pessoa")
        {
            var p = other.GetComponent<PersonagemMovimento>();

            if (colisorDeIdle)
            {
                // Tem que decidir se vai subir ou descer as escadas
                if (other.transform.right.x > 0 == transform.right.x > 0)
                {
                    // A character facing the same way as the collider enters with true; one facing
                    // the opposite way enters with false.
                    p.EntrarNaEscada(true);
                }
                else
                {
                    p.EntrarNaEscada(false);
                }

            }
            else
            {
                // Escada numa direção só:
                var newPosition = other.transform.position;
                // By precedence this reads (a > 0) == (b > 0), which is true when the character
                // and the collider face the same horizontal way.
                var indo = other.transform.right.x > 0 == transform.right.x > 0;

                if (indo)
                {
                    // Only z changes; x and y keep the character's current position.
                    newPosition.z = entryPoint.position.z;
                    // Some chance de ignorar a escada e ficar pelo andar
                    if (Random.value > 0.5f) return;
                }
                else
                {
                    newPosition.z = exitPoint.position.z;
                }

                // Reached only for characters coming back, or for the half of those going in that
                // chose to take the stairs.
                p.AlinharComEscada(newPosition, indo);
            }
            
        }
    }
}
