/*
 * Per-spawn flags; Niveis.SpawnEm sets sobe when x > 0.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {

    public bool sobe;
    public bool fixo;
}
