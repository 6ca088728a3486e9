/*
 * Serializable color palettes for head, shirt, pants and hair, plus a hidden list of int-array
 * combinations.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CombinacoesCores
{
    public Color[] HeadColors;
    public Color[] ShirtColors;
    public Color[] PantsColor;
    public Color[] HairColor;

    [HideInInspector]
    public List<int[]> Combinacoes;
}
