/*
 * Component that exposes a CombinacoesCores instance in the Unity inspector.
 */
using UnityEngine;

public class CombinacoesCoresEditor : MonoBehaviour {

    public CombinacoesCores combinacoesCores;
}
