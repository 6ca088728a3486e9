/*
 * Trigger that randomly redirects characters tagged "Pessoa", counting how many passed through and
 * how many were turned around.
 */
using UnityEngine;

public class ColisorAleatorio : MonoBehaviour {

    public bool PodeMudarSentido;

    public int passagens;
    public int trocas;

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Pessoa")
        {
            var p = col.GetComponent<PersonagemMovimento>();

            if (p != null)
            {
                passagens++;
                // One roll drives both choices. Above 0.5 turns the character; with
                // PodeMudarSentido, an odd (int)(f*100) also flips Subindo. For example, 0.37 → 37
                // flips Subindo without turning, and 0.72 → 72 only turns.
                var f = Random.value;

                if (f > 0.5f)
                {
                    trocas++;
                    p.ChangeDirection();
                }

                if (PodeMudarSentido)
                {
                    var valorBruto = (int)(f * 100); // Transforma no valor bruto.
                    if (valorBruto % 2 > 0)
                    {
                        p.Subindo = !p.Subindo;
                    }
                }

            }
        }
    }
}
