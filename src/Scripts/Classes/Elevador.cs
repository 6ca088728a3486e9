/*
 * Elevator state machine that carries one character at a time between floors. Start links the
 * child triggers to it and parks the cabin on floor 0. ElevadorSeraChamado reserves the elevator;
 * ChamaElevador then either brings the cabin to the caller (chamado) or opens at once
 * (aguardandoEntrar). ElevadorPodeAndar starts a one-floor trip (levando). FixedUpdate moves the
 * cabin each physics step and returns to disponivel when the rider is dropped off.
 */
using UnityEngine;

public class Elevador : MonoBehaviour {

    public int numeroDeAndares;
    public float alturaEntreAndares;
    public float velocidade;
    public Transform cabine;

    /// <summary>
    /// Current floor and target floor; they are equal whenever the cabin is parked.
    /// </summary>
    public int _andarAtual, _andarDeDestino;

    public PersonagemMovimento _ocupante;

    public enum State
    {
        disponivel,
        chamado,
        aguardandoEntrar,
        levando,
        desativado,
        seraChamado
    }

    public State estadoElevador { get; private set; }

    TimeController _timeController;

    /// <summary>
    /// The cabin's local y at floor 0; every floor height is measured from it.
    /// </summary>
    float _initialPosition;

    AudioController _audioController;

    void Start ()
    {
        _initialPosition = cabine.transform.localPosition.y;
        _timeController = GameController.instance.timeController;
        _audioController = GameController.instance.audioController;

        var esperaExterna = GetComponentsInChildren<ElevadorEsperaExterno>();

        foreach(var ee in esperaExterna)
        {
            ee.Init( this );
        }

        var externo = GetComponentsInChildren<ElevadorExterno>();
        foreach (var ex in externo)
        {
            ex.Init( this );
        }

        // Needs an ElevadorEsperaInterno among the children.
        GetComponentInChildren<ElevadorEsperaInterno>().Init( this );

        AjustaPosicao( 0 );
    }

    void AjustaPosicao( int andar )
    {
        _andarAtual = _andarDeDestino = andar;
        var newPos = cabine.transform.localPosition;
        // For example, alturaEntreAndares 3 and andar 2 put the cabin 6 units above its floor-0
        // height.
        newPos.y = _initialPosition + (alturaEntreAndares * andar);
        cabine.transform.localPosition = newPos;
    }

    public void ChamaElevador( int andar, PersonagemMovimento ocupante )
    {
        // Calls in any other state are ignored, so a busy elevator takes no second rider.
        if (estadoElevador == State.disponivel || estadoElevador == State.seraChamado)
        {

            _ocupante = ocupante;

            _audioController.Play( _audioController.asPortaElevador );

            // If the cabin is elsewhere, it travels to the caller while the character waits. If it
            // is already here, it is ready for boarding.
            if (_andarAtual != andar)
            {
                _andarDeDestino = andar;
                _ocupante.SetaElevador( true );
                estadoElevador = State.chamado;
            }
            else
            {
                estadoElevador = State.aguardandoEntrar;
            }
            
        }
    }

    public void ElevadorSeraChamado()
    {
        estadoElevador = State.seraChamado;
    }

    public void ElevadorPodeAndar(bool sobe)
    {
        estadoElevador = State.levando;
        // Direction is clamped at the ends: floor 0 always goes up and the top floor
        // (numeroDeAndares - 1) always goes down. With 4 floors, riding up from floor 3 goes to
        // floor 2.
        if(_andarAtual < 1)
        {
            sobe = true;
        }
        else if(_andarAtual == numeroDeAndares - 1)
        {
            sobe = false;
        }

        _andarDeDestino = _andarAtual + (sobe ? 1 : -1);

        // The rider waits attached to the cabin for the trip.
        _ocupante.SetaAguardo(true, cabine);
    }

    bool MovimentaElevador (int andar)
    {
        var sobe = _andarAtual < andar;

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so velocidade is in units per
        // second.
        cabine.transform.localPosition += Vector3.up * Time.deltaTime * velocidade * (sobe ? 1 : -1);

        // Arrival is detected once the cabin passes the target height, and the cabin then snaps
        // exactly onto it. When andar equals the current floor, sobe is false, so the first step
        // moves down past the target and snaps back at once.
        if( sobe ? 
            cabine.transform.localPosition.y > (_initialPosition + (andar * alturaEntreAndares)) : 
            cabine.transform.localPosition.y < (_initialPosition + (andar * alturaEntreAndares)))
        {
            AjustaPosicao( andar );
            return true;
        }

        return false;
    }

    void FixedUpdate()
    {
        // Paused time freezes the cabin in place.
        if (_timeController.GamePaused) return;

        switch( estadoElevador )
        {
            // Está ali no térreo para alguém
            case State.chamado:

                if (MovimentaElevador(_andarDeDestino))
                {
                    _ocupante.SetaAguardo( false, null );
                    // A fleeing rider does not board, and the elevator stops in desativado instead
                    // of waiting for boarding.
                    if (_ocupante.Fugindo)
                    {
                        estadoElevador = State.desativado;
                        return;
                    }
                    estadoElevador = State.aguardandoEntrar;
                }

                break;
            // Indo levar alguém
            case State.levando:
                if (MovimentaElevador(_andarDeDestino))
                {
                    // Drop-off releases the rider and frees the elevator for the next call.
                    _ocupante.SetaElevador( false );
                    _ocupante = null;
                    estadoElevador = State.disponivel;
                    _audioController.Play( _audioController.asCampainhaElevador );
                }
                break;
        }

    }

}
