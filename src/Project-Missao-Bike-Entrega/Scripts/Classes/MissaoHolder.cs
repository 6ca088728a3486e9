/*
 * Scene component holding one mission's id, camera placement and size, spawn points, floor centers
 * and two timing values.
 */
using UnityEngine;

public class MissaoHolder : MonoBehaviour {

    public int id;
    public float camPosZ;
    public float camSize = 45;
    public bool orthographic;
    public Spawn[] spawns;
    public Transform[] floorCenters;
    public int tempoParaClicar = 10;
    public int tempoParaAlerta = 10;
}
