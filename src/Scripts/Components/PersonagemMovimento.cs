using UnityEngine;

public class PersonagemMovimento : MonoBehaviour {

    public float Velocidade = 30;
    public bool Subindo;
    public bool Fixo;

    public bool Fugindo { get; private set; }
    public bool RotinaElevador { get; private set; }

    public bool PodePegarMaleta
    {
        get { return !_naEscada && !RotinaElevador && !Fugindo; }
    }

    TimeController _timeController;
    Transform _defaultParent;
    bool _aguardando, _naEscada;
    float _alturaDestino;
    int _estadoCorrida;

    void Awake()
    {
        _timeController = GameController.instance.timeController;
    }

    // O tipo de corpo diz em qual estado de animação o personagem corre
    public void Init( bool corridaNoEstadoDois )
    {
        _estadoCorrida = corridaNoEstadoDois ? 2 : 1;
    }

    public void SetDefaultParent()
    {
        _defaultParent = transform.parent;
    }

    void Update()
    {
        if (_timeController.GamePaused || _aguardando || (Fixo && !Fugindo)) return;

        Vector3 passo = transform.right * Velocidade * Time.deltaTime;

        if (_naEscada)
        {
            bool sobe = _alturaDestino > transform.position.y;
            passo.y = Mathf.Abs( passo.x ) * (sobe ? 1 : -1);

            if (sobe ? transform.position.y + passo.y >= _alturaDestino : transform.position.y + passo.y <= _alturaDestino)
            {
                passo.y = _alturaDestino - transform.position.y;
                _naEscada = false;
            }
        }

        transform.position += passo;
    }

    public void ChangeDirection()
    {
        if (Fugindo) return;

        Virar();
    }

    void Virar()
    {
        transform.rotation = transform.rotation * Quaternion.Euler( 0, 180, 0 );
    }

    // Entra ou sai da faixa da escada
    public void AlinharComEscada( Vector3 position, bool indo )
    {
        if (indo && Fugindo) return;

        transform.position = position;
    }

    // Sobe ou desce até o próximo andar da missão
    public void EntrarNaEscada( bool sobe )
    {
        if (_naEscada || Fugindo) return;

        bool achou = false;
        float y = transform.position.y;
        foreach (var andar in GameController.instance.missaoController.MissaoAtual.floorCenters)
        {
            float altura = andar.position.y;
            if ((sobe ? altura > y + 0.5f : altura < y - 0.5f) && (!achou || Mathf.Abs( altura - y ) < Mathf.Abs( _alturaDestino - y )))
            {
                _alturaDestino = altura;
                achou = true;
            }
        }
        _naEscada = achou;
    }

    // Entra na faixa do elevador (indo) ou volta para a faixa do andar
    public void AlinharComElevador( Vector3 position, bool indo )
    {
        if (indo && Fugindo) return;

        transform.position = position;
        RotinaElevador = indo;
    }

    // true: espera o elevador chamado; false: a viagem terminou, sai da cabine
    public void SetaElevador( bool elevador )
    {
        _aguardando = elevador;

        if (!elevador)
        {
            transform.SetParent( _defaultParent );
            Virar();
        }
    }

    // Espera parado, viajando na cabine quando ela é dada
    public void SetaAguardo( bool aguardo, Transform cabine )
    {
        _aguardando = aguardo;

        if (cabine != null)
        {
            transform.SetParent( cabine );
        }
    }

    // Corre para uma saída lateral do andar, mesmo se for fixo
    public void Fugir()
    {
        if (Fugindo) return;

        Fugindo = true;
        Velocidade *= 2;
        GetComponent<CharAnimation>().SetState( _estadoCorrida, 2 );
    }

    public void PegaMaleta( bool pega )
    {
        GetComponent<CharAnimation>().PegaMaleta( pega );
    }
}
