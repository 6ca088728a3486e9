using UnityEngine;

public class Personagem : MonoBehaviour {

    public Color[] colorsDefault;

    public int Id { get; set; }

    public PersonagemMovimento personagemMovimento { get { return GetComponent<PersonagemMovimento>(); } }

    public CharAnimation personagemAnim { get { return GetComponent<CharAnimation>(); } }

    int _layerDefault;

    public void Init( int id, Color head, Color shirt, Color pants, Color hair )
    {
        Id = id;
        colorsDefault = new Color[] { head, shirt, pants, hair };
        _layerDefault = gameObject.layer;

        // Pinta as partes do personagem como a interface pinta a foto do alvo
        foreach (var spr in GetComponentsInChildren<SpriteRenderer>())
        {
            spr.material.SetColor( "_ColorRC", colorsDefault[0] );
            spr.material.SetColor( "_ColorGC", colorsDefault[1] );
            spr.material.SetColor( "_ColorBC", colorsDefault[2] );
            spr.material.SetColor( "_ColorAC", colorsDefault[3] );
        }
    }

    // Coloca o personagem (ou o tira) na camada que a câmera de destaque mostra
    public void Destaca( bool destaca )
    {
        int layer = destaca ? LayerMask.NameToLayer( "Destaque" ) : _layerDefault;
        foreach (var t in GetComponentsInChildren<Transform>( true ))
        {
            t.gameObject.layer = layer;
        }
    }
}
