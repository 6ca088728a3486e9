/*
 * Gathers the game's audio sources in one place. ChangeAudioEnable switches the global listener
 * volume between 1 and 0, starting from enabled, and swaps the button sprite to match. Play plays
 * a source's own clip as a one-shot, so repeated calls overlap, and does nothing for a source with
 * no clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    public AudioSource asSelecaoOpcao;
    public AudioSource asSelecaoJogo;
    public AudioSource asResultado;
    public AudioSource asAlarme;
    public AudioSource asAcerto;
    public AudioSource asErro;
    public AudioSource asCampainhaElevador;
    public AudioSource asPortaElevador;

    public AudioSource bgMenu;
    public AudioSource bgMainGame;
    public AudioSource bgBurburinhoFraco;
    public AudioSource bgBurburinhoMedio;
    public AudioSource bgBurburinhoForte;

    private bool _volumeEnabled = true;
    public Image imgBtAudioIni;
    public Sprite sprEnabled;
    public Sprite sprDisabled;


    public void ChangeAudioEnable()
    {
        _volumeEnabled = !_volumeEnabled;
        AudioListener.volume = _volumeEnabled ? 1 : 0;
        imgBtAudioIni.sprite = _volumeEnabled ? sprEnabled : sprDisabled;
	}

    public void Play(AudioSource source)
    {
        if (source.clip)
        {
            source.PlayOneShot(source.clip);
        }
    }
}
