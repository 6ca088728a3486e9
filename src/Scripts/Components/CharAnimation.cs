/*
 * Drives a character's body and briefcase animators as one unit. SetaTipoCorpo must run first: it
 * caches the controllers, hides the briefcase and swaps in the clips for the chosen body type
 * through override controllers. PegaMaleta then toggles the briefcase sprite. Both SetState
 * overloads set an integer "State" parameter on the animators; the two-argument one applies it to
 * the briefcase only when that body type and state pair is listed as allowed.
 */
using UnityEngine;

public class CharAnimation : MonoBehaviour {

    public Animator anmCorpoFundo;
    public Animator anmMaleta;

    public Animator[] animatorsDasPartesDoCorpo { get; private set; }

    public SpriteRenderer[] sprPartes { get; private set; }

    SpriteRenderer _sprMaleta;
    AnimationController _ac;

    public int TipoCorpo { get; private set; }

    public void SetaTipoCorpo( int corpo )
    {
        _ac = GameController.instance.animationController;
        _sprMaleta = anmMaleta.GetComponent<SpriteRenderer>();
        _sprMaleta.enabled = false;

        // Index 0 is the body and index 1 is the briefcase; each body type's clip arrays are read
        // in this same order.
        animatorsDasPartesDoCorpo = new Animator[] { anmCorpoFundo, anmMaleta };
        sprPartes = new SpriteRenderer[animatorsDasPartesDoCorpo.Length];
        for (int i=0; i< sprPartes.Length;i++)
        {
            sprPartes[i] = animatorsDasPartesDoCorpo[i].GetComponent<SpriteRenderer>();
        }

        TipoCorpo = corpo;
        try
        {
            // For every animation index K, each part's placeholder clip "ANM_Default_K" is
            // replaced by that body type's clip, skipping nulls. A bad body index or a short clip
            // array throws, which is logged and disables this component.
            for (int K = 0; K < _ac.personagens[corpo].anmPersonagem.Length; K++)
            {
                for (int it = 0; it < animatorsDasPartesDoCorpo.Length; it++)
                {
                    // Troca a animaçao
                    var clip = _ac.personagens[corpo].anmPersonagem[K].clipes[it];
                    if (clip != null)
                    {
                        ChangeAnimation(animatorsDasPartesDoCorpo[it], "ANM_Default_" + K, clip );
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.Log( e );
            enabled = false;
        }

    }

    public void PegaMaleta( bool pega )
    {
        _sprMaleta.enabled = pega;
    }

    public int SetState(int state)
    {
        for (int i = 0; i < animatorsDasPartesDoCorpo.Length; i++)
        {
            // An uninitialized animator or a negative state disables that animator instead, so
            // SetState(-1) switches both off. The state is returned unchanged.
            if (animatorsDasPartesDoCorpo[i].isInitialized && state > -1)
            {
                animatorsDasPartesDoCorpo[i].SetInteger("State", state);
            }
            else
            {
                animatorsDasPartesDoCorpo[i].enabled = false;
            }
        }

        return state;
    }

    public void SetState(int state, float speed)
    {
        for (int i = 0; i < animatorsDasPartesDoCorpo.Length; i++)
        {
            // Se for a maleta
            if( animatorsDasPartesDoCorpo[i] == anmMaleta)
            {
                // Necessário verificar se tem uma combinação de estados para aceitaro State:
                var ok = false;
                // The briefcase follows the state only if combinacoesComMaleta holds the pair
                // (TipoCorpo, state); otherwise it keeps its previous state and speed.
                for ( int c=0; c < _ac.combinacoesComMaleta.Length; c++ )
                {
                    var comb = _ac.combinacoesComMaleta[c];
                    if( comb.par1 == TipoCorpo && comb.par2 == state)
                    {
                        ok = true;
                        break;
                    }
                }

                if(ok)
                {
                    animatorsDasPartesDoCorpo[i].SetInteger( "State", state );
                    animatorsDasPartesDoCorpo[i].speed = speed;
                }
            }

            // Senão é todo mundo igual.
            else
            {
                animatorsDasPartesDoCorpo[i].SetInteger( "State", state );
                animatorsDasPartesDoCorpo[i].speed = speed;
            }
        }
    }

    void ChangeAnimation( Animator animator, string oldAnimName, AnimationClip newClip)
    {
        try
        {
            if (animator != null)
            {
                // The clip named oldAnimName in the animator's current controller is redirected to
                // newClip, and any error is only logged.
                var aoc = new AnimatorOverrideController();
                aoc.runtimeAnimatorController = animator.runtimeAnimatorController;
                aoc[oldAnimName] = newClip;
                animator.runtimeAnimatorController = aoc;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

}
