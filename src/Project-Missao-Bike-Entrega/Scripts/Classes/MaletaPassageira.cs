/*
 * A briefcase that moves from character to character on trigger contact. Each character,
 * identified by Id, can hold it at most once. On each pickup the previous holder drops it, the
 * briefcase is parented to the new holder at its origin, and the mission controller is pointed at
 * that character. FinishMoving freezes it and makes the current holder let go.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaletaPassageira : MonoBehaviour {

    PersonagemMovimento _owner;

    bool _stopped;

    List<int> _pastOwners;

    MissaoController _missaoController;

    void Awake()
    {
        _missaoController = GameController.instance.missaoController;
        _pastOwners = new List<int>();
    }

    public void FinishMoving()
    {
        _stopped = true;
        if(_owner)
        {
            _owner.PegaMaleta( false );
        }
    }

    public bool SetOwner(Personagem p)
    {
        var pm = p.personagemMovimento;

        if (pm.PodePegarMaleta)
        {
            // This check runs before the drop, so a refused pickup leaves the current holder
            // untouched. The current holder's Id is already listed, so it cannot take the
            // briefcase again.
            if (_pastOwners.Contains( p.Id ))
            {
                return false;
            }

            if( _owner )
            {
                _owner.PegaMaleta( false );
            }

            _pastOwners.Add( p.Id );
            _owner = pm;
            _owner.PegaMaleta( true );
            transform.parent = _owner.transform;
            transform.localPosition = Vector3.zero;

            return true;
        }

        return false;
    }


    private void OnTriggerEnter( Collider col )
    {
        if (_stopped) return;
        
        var p = col.GetComponent<Personagem>();
        if(p != null && SetOwner( p ))
        {
            _missaoController.SetaAlvo( p );
        }
    }

}
