/*
 * Holds the left and right exit buttons as a pair.
 */
using UnityEngine;

public class BotaDeSaidaHolder : MonoBehaviour {

    public BotaoDeSaida btEsquerda;
    public BotaoDeSaida btDireita;
}
