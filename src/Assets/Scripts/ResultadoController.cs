/*
 * Drives the end-of-phase result panel. Awake takes the audio and mission controllers from
 * GameController.instance, gives each button a single handler and hides the panel. Open shows the
 * panel with fades, a bounce scale and a chart animation, and sets its texts by success. The
 * buttons either reload scene 0 with return flags set, or hide the panel and load the next or the
 * same mission through MissaoController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResultadoController : MonoBehaviour
{
    public ResultadoHolder holder;

    private AudioController _audioController;
    private MissaoController _missaoController;

    private bool _missaoConcluida;

    void Awake()
    {
        _missaoController = GameController.instance.missaoController;
        _audioController = GameController.instance.audioController;

        // Assigning a new ButtonClickedEvent drops any listeners set up earlier, so each button
        // fires only the handler added here.
        holder.btFases.onClick = new Button.ButtonClickedEvent();
        holder.btFases.onClick.AddListener(() => { BtFases(); });

        holder.btProxima.onClick = new Button.ButtonClickedEvent();
        holder.btProxima.onClick.AddListener(() => { BtProximo(); });

        holder.btJogos.onClick = new Button.ButtonClickedEvent();
        holder.btJogos.onClick.AddListener(() => { BtJogos(); });

        holder.gameObject.SetActive(false);
    }

    public void Open(bool sucesso)
    {
        _missaoConcluida = sucesso;

        holder.gameObject.SetActive(true);

        // reproduz tween do resultado
        holder.txtDiaDaSemanaAtual.font = holder.fontDiaDefault;
        holder.txtDiaDaSemanaAtual.color = holder.colorDiaDefault;

        // The previous day label was reset to the default style just above; today's label, indexed
        // by DayOfWeek with Sunday as 0, now takes the highlight.
        holder.txtDiaDaSemanaAtual = holder.txtDiasDaSemana[(int)System.DateTime.Now.DayOfWeek];
        holder.txtDiaDaSemanaAtual.font = holder.fontDiaAtual;
        holder.txtDiaDaSemanaAtual.color = holder.colorDiaAtual;

        // The background's configured alpha is saved, set to zero and tweened back over 0.5 s, so
        // the fade always ends at the inspector value.
        Color newColor = holder.imgBg.color;
        float currentAlpha = newColor.a;
        newColor.a = 0;
        holder.imgBg.color = newColor;
        holder.canvasGroup.alpha = 0;
        holder.canvasGroup.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        LeanTween.alpha(holder.imgBg.rectTransform, currentAlpha, 0.5f);
        LeanTween.alpha(holder.canvasGroup, 1, 0.5f);
        LeanTween.scale(holder.canvasGroup.gameObject, Vector3.one, 1).setEase(LeanTweenType.easeOutBounce);

        holder.chartPoints.DrawLineWithDelay(0.5f, 2f);

        if (sucesso)
        {
            holder.txtBtProxima.text = "Próxima\nFase";
            holder.txtResultado.text = "Fase Concluida!";
        }
        else
        {
            holder.txtBtProxima.text = "Tentar\nNovamente";
            holder.txtResultado.text = "Tente Novamente...";
        }
    }

    public void BtJogos()
    {
        _audioController.Play(_audioController.asSelecaoOpcao);

        // The only difference from BtFases is this extra voltarParaSelecao flag.
        GameController.voltarParaSelecao = true;
        GameController.voltandoDoJogo = true;
        Application.LoadLevel(0);
    }

    public void BtFases()
    {
        _audioController.Play(_audioController.asSelecaoOpcao);

        GameController.voltandoDoJogo = true;
        Application.LoadLevel(0);
    }

    public void BtProximo()
    {
        holder.gameObject.SetActive(false);

        _audioController.Play(_audioController.asSelecaoOpcao);

        // On success the mission id advances by one; on failure the same id reloads for a retry.
        _missaoController.CarregaMissao(_missaoConcluida ? _missaoController.MissaoAtual.id + 1 : _missaoController.MissaoAtual.id);
    }
}
