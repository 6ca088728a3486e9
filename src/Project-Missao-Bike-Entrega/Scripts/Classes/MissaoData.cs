/*
 * Serializable per-mission settings: mission id, target id, character count and speed.
 */
using UnityEngine;

[System.Serializable]
public class MissaoData  {

    public int MissaoId;
    public int AlvoId;
    public int NoDePersonagens;
    public float Velocidade;
}
