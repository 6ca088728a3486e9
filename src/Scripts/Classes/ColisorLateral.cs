/*
 * Side wall trigger that turns around every character tagged "Pessoa" that enters it.
 */
using UnityEngine;

public class ColisorLateral : MonoBehaviour {


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Pessoa")
        {
            other.GetComponent<PersonagemMovimento>().ChangeDirection();
        }
    }

}
