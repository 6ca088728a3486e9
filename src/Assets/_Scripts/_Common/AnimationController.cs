/*
 * Init fills two lookup tables: a fixed list of eight integer pairs and a grid of animation clips
 * loaded from Resources. Both properties stay null until Init is called.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    [System.Serializable]
	public struct Personagem
    {
        public AnmPersonagem[] anmPersonagem;
    }

    [System.Serializable]
	public struct AnmPersonagem
    {
        public AnimationClip[] clipes;
    }
	
    /// <summary>
    /// Each par1 value from 0 to 3 appears with exactly two par2 values.
    /// </summary>
    public CombinacaoIntInt[] combinacoesComMaleta { get; private set; }
    public Personagem[] personagens { get; private set; }

    [System.Serializable]
    public struct CombinacaoIntInt
    {
        public int par1;
        public int par2;
	}

    public void Init()
    {
        combinacoesComMaleta = new CombinacaoIntInt[]
        {
            new CombinacaoIntInt(){par1 = 0, par2 = 0},
            new CombinacaoIntInt(){par1 = 0, par2 = 2},

            new CombinacaoIntInt(){par1 = 1, par2 = 0},
            new CombinacaoIntInt(){par1 = 1, par2 = 2},

            new CombinacaoIntInt(){par1 = 2, par2 = 0},
            new CombinacaoIntInt(){par1 = 2, par2 = 1},

            new CombinacaoIntInt(){par1 = 3, par2 = 0},
            new CombinacaoIntInt(){par1 = 3, par2 = 1},

        };

        // The grid is 4 × 4 × 2. For r = 1, c = 2, i = 0 the path is
        // "ArtsContents/Animation/Personagem_1/Animation_2/ANM_Personagem_1_Anm_2_0". A missing
        // asset leaves a null entry. An exception is logged and stops the filling, so later
        // entries stay null.
        personagens = new Personagem[4];
        try
        {
            for (int r = 0; r < personagens.Length; r++)
            {
                // Assigning through the array index changes the struct stored in the array;
                // writing to a local copy of the element would be lost.
                personagens[r].anmPersonagem = new AnmPersonagem[4];
                for (int c = 0; c < personagens[r].anmPersonagem.Length; c++)
                {
                    personagens[r].anmPersonagem[c].clipes = new AnimationClip[2];
                    for (int i = 0; i < personagens[r].anmPersonagem[c].clipes.Length; i++)
                    {
						personagens[r].anmPersonagem[c].clipes[i] = Resources.Load(
						                                                       "ArtsContents/Animation/Personagem_" + r + "/Animation_" + c + 
						                                                       "/ANM_Personagem_" + r + "_Anm_" + c + "_" + i, 
						                                                       typeof(AnimationClip)
						                                                       ) as AnimationClip;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }		
}
