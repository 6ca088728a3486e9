/*
 * UI button handler that forwards its botaoId to the mission controller's BtSaida.
 */
using UnityEngine;

public class BotaoDeSaida : MonoBehaviour {

    public int botaoId;


    public void BtSaida()
    {
        GameController.instance.missaoController.BtSaida( botaoId );
    }

}
