/*
 * Runs the in-game HUD and objective panel. Awake caches the controllers, wires the start button
 * to hide the objective and resume time, loads the first walking sprite of four character types
 * and slides the loading panel away. ShowObjective picks the mode's title and instructions, in
 * some modes with a blinking phrase; SetMissionData fills the HUD for the current mission;
 * SetTarget shows and tints the target portrait; UpdateUI and SetResult update the counter and the
 * outcome text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public RectTransform rtLoading;

    public GameObject goSelecaoDeMissao;

    public GameObject goObjetivo;

    public GameObject goResultado;

    public Button btIniciar;

    public Text txtTempo;

    public Text txtObjRest;

    public Text txtMissao;

    public Text txtResultado;
    
    public Text txtExplicacao;

    //informação do personagem a ser perseguido (numeral)
    public Text txtContagem;

    public Image imgMaletaHud;
    public Image imgMaletaCentral;

    //foto do personagem a ser perseguido (hud)
    public Image imgPersonagemHud;
    
    //foto do personagem a ser perseguido (central)
    public Image imgPersonagemCentral;

    public string corFraseDefault;
    public string corFraseAtiva;

    List<Sprite> _spritesPersonagensObjetivo;

    TimeController _timeController;
    MissaoController _missaoController;

    string _missionName;
    string _fraseInicio;
    string _fraseFim;

    void Awake()
    {
        rtLoading.sizeDelta = new Vector2(Screen.width, Screen.height);

        _timeController = GameController.instance.timeController;
        _missaoController = GameController.instance.missaoController;

        goSelecaoDeMissao.SetActive(true);
        goObjetivo.SetActive(false);

        // The event is created only when none exists, so listeners added elsewhere are kept and
        // this one is appended.
        if (btIniciar.onClick == null)
            btIniciar.onClick = new Button.ButtonClickedEvent();

        btIniciar.onClick.AddListener(() => { goObjetivo.SetActive(false); _timeController.PauseTime(raiseInterface: false); });

        _spritesPersonagensObjetivo = new List<Sprite>();

        // SetTarget indexes this list by TipoCorpo, so that value must fall in 0 to 3; only the
        // first sprite of each loaded sheet is kept.
        for (int i = 0; i < 4; i++)
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>("ArtsContents/Texture/Personagens/Personagem_" + i + "/Walking/Personagem_" + i + "_Walk");

            _spritesPersonagensObjetivo.Add(sprites[0]);
        }

        // After 0.5 s, moves the loading panel up to 1.5 screen heights over 1 s, off the top of
        // the screen.
        LeanTween.moveY(rtLoading, Screen.height * 1.5f, 1).setDelay(0.5f);
    }

    public void ShowObjective()
    {
        goSelecaoDeMissao.SetActive(false);
        goObjetivo.SetActive(true);

        // Character portraits are the default; only the maleta mode swaps them for the maleta
        // images below.
        imgPersonagemCentral.gameObject.SetActive(true);
        imgPersonagemHud.gameObject.SetActive(true);
        imgMaletaCentral.gameObject.SetActive(false);
        imgMaletaHud.gameObject.SetActive(false);

        switch (GameController.ModoDeJogoEscolhido)
        {
            case ModoDeJogo.foqueNoPersonagem:
                _missionName = "Foque no Personagem";
                StartCoroutine(PiscarFrase("Quando a ", "tela piscar", ", clique no suspeito mostrado abaixo"));
                break;

            case ModoDeJogo.indiqueSaida:
                _missionName = "Indique a Saída";
                StartCoroutine(PiscarFrase("Quando a ", "tela piscar", ", clique no botão próximo à saída utilizada pelo suspeito abaixo"));
                break;

            case ModoDeJogo.encontreOsSuspeitos:
                _missionName = "Encontre os Suspeitos";
                // Modes without blinking text set the explanation once here.
                txtExplicacao.text = "Clique nos personagens suspeitos até atingir a quantidade necessária";
                break;

            case ModoDeJogo.maleta:
                _missionName = "Recupere a Maleta";
                StartCoroutine(PiscarFrase("Acompanhe a maleta e clique no personagem que estiver com ela quando a ", "tela piscar"));
                imgPersonagemCentral.gameObject.SetActive(false);
                imgPersonagemHud.gameObject.SetActive(false);
                imgMaletaCentral.gameObject.SetActive(true);
                imgMaletaHud.gameObject.SetActive(true);
                break;

            case ModoDeJogo.todosSaoSuspeitos:
                _missionName = "Todos são suspeitos";
                txtExplicacao.text = "Clique no maior número de personagens suspeitos!\n(Mínimo: " + _missaoController.contagemDePersonagens + ")";
                break;
        }
    }

    /// <summary>
    /// Wraps the middle phrase in a rich-text color tag whose value alternates between
    /// corFraseDefault and corFraseAtiva every 0.75 s. The loop ends by itself once goObjetivo is
    /// hidden, for example by the start button.
    /// </summary>
    IEnumerator PiscarFrase(string fraseInicio, string frasePiscar, string fraseFim = "")
    {
        bool usandoCorDefault = true;

        fraseInicio += "<color=";
        frasePiscar = ">" + frasePiscar + "</color>";

        while (goObjetivo.activeSelf)
        {
            txtExplicacao.text = fraseInicio + (usandoCorDefault ? corFraseDefault : corFraseAtiva) + frasePiscar + fraseFim;

            yield return new WaitForSeconds(0.75f);

            usandoCorDefault = !usandoCorDefault;
        }
    }

    public void SetMissionData()
    {
        txtTempo.text = " - ";
        // Mission ids are zero-based, so id 0 shows as Fase 1.
        txtMissao.text = _missionName + " | Fase " + (_missaoController.MissaoAtual.id + 1);

        switch (GameController.ModoDeJogoEscolhido)
        {
            case ModoDeJogo.foqueNoPersonagem:

                break;

            case ModoDeJogo.indiqueSaida:
                break;

            case ModoDeJogo.encontreOsSuspeitos:
                txtContagem.text = _missaoController.contagemDePersonagens.ToString();
                break;

            case ModoDeJogo.maleta:
                break;

            case ModoDeJogo.todosSaoSuspeitos:
                // This mode has no count limit, so the HUD shows infinity; the default branch runs
                // only for values outside the five listed modes.
                txtObjRest.text = "∞";
                break;

            default:
                txtObjRest.text = "1";
                break;
        }

        // The objective panel is reopened and any earlier result is hidden.
        goObjetivo.SetActive(true);
        goResultado.SetActive(false);
    }

    /// <summary>
    /// Define a foto do personagem alvo na interface
    /// </summary>
    /// <param name="character">Personagem Alvo</param>
    public void SetTarget(Personagem character, bool changeCenterUI = true)
    {
        // Tints the portrait through the material's _ColorRC, _ColorGC, _ColorBC and _ColorAC
        // properties, taken from colorsDefault[0] to [3], so colorsDefault needs at least four
        // entries.
        imgPersonagemHud.sprite = _spritesPersonagensObjetivo[character.personagemAnim.TipoCorpo];

        Material material = imgPersonagemHud.material;

        material.SetColor("_ColorRC", character.colorsDefault[0]);
        material.SetColor("_ColorGC", character.colorsDefault[1]);
        material.SetColor("_ColorBC", character.colorsDefault[2]);
        material.SetColor("_ColorAC", character.colorsDefault[3]);

        // With changeCenterUI false only the HUD portrait changes, and the central one keeps its
        // previous target.
        if (changeCenterUI)
        {
            imgPersonagemCentral.sprite = _spritesPersonagensObjetivo[character.personagemAnim.TipoCorpo];

            material = imgPersonagemCentral.material;

            material.SetColor("_ColorRC", character.colorsDefault[0]);
            material.SetColor("_ColorGC", character.colorsDefault[1]);
            material.SetColor("_ColorBC", character.colorsDefault[2]);
            material.SetColor("_ColorAC", character.colorsDefault[3]);
        }
    }

    public void UpdateUI()
    {
        // Shows the remaining count from MissaoController as it stands.
        txtObjRest.text = _missaoController.contagemDePersonagens.ToString();
    }

    public void SetResult(bool victory)
    {
        goResultado.gameObject.SetActive(true);

        if (victory)
        {
            // A win forces the remaining count to 0 whatever value is stored.
            txtObjRest.text = "0";

            txtResultado.text = "Parabéns!";

            txtResultado.color = Color.green;
        }
        else
        {
            txtResultado.text = "Tente novamente...";

            txtResultado.color = Color.red;

        }
    }
}
