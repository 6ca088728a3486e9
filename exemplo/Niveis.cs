// O exemplo faz a parte do motor: constrói em código o que as cenas e os prefabs do jogo guardam (não há cenas aqui).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene objects and prefabs in code. Registrar has to run before a level loads, because
/// Nivel1 hands the prefab fields below to the mission and to the results chart.
/// </summary>
public static class Niveis
{
    /// <summary>
    /// Equals the number of MissaoHolder objects that Nivel1 builds.
    /// </summary>
    public const int MaxFases = 3;

    /// <summary>
    /// These prefabs are registered with a null path. Registrar keeps the returned objects here,
    /// Nivel1 hands them to MissaoController and UIChartPoints, and they stay null until Registrar
    /// runs.
    /// </summary>
    static Personagem _prfPersonagem;
    static MaletaPassageira _prfMaleta;
    static RectTransform _prfBotoesSaida;
    static Image _prfPonto;

    // Registra com o motor os dois níveis e os prefabs que o código carrega.
    public static void Registrar()
    {
        // Host runs each delegate when it loads that index. Exemplo.Iniciar loads 0 first.
        Host.RegisterLevel(0, Nivel0);
        Host.RegisterLevel(1, Nivel1);

        // These prefabs are registered under a path, unlike the later ones that pass null.
        Host.RegisterPrefab("ArtsContents/Prefabs/Menu/PRF_CheckMark_Menu", () =>
        {
            // The cast to RectTransform holds because Objeto creates every GameObject with one.
            var cm = Objeto<CheckMarkHolder>("CheckMark", null);
            cm.rtHolder = (RectTransform)cm.transform;
            cm.imgBackground = cm.gameObject.AddComponent<Image>();
            // This comes after the explicit assignments, because Preencher only fills fields that
            // are still null.
            Preencher(cm);
            return cm.gameObject;
        });
        // The wave feedback prefabs are bare named objects with no components.
        Host.RegisterPrefab("ArtsContents/Prefabs/Feedback/PRF_Wave Correta", () => new GameObject("PRF_Wave Correta"));
        Host.RegisterPrefab("ArtsContents/Prefabs/Feedback/PRF_Wave Errada", () => new GameObject("PRF_Wave Errada"));
        // Ponto needs a RectTransform so that UIChartPoints can set its anchoredPosition.
        _prfPonto = Host.RegisterPrefab(null, () => new GameObject("Ponto", typeof(RectTransform), typeof(Image)).GetComponent<Image>());

        _prfPersonagem = Host.RegisterPrefab(null, () =>
        {
            var p = Objeto<Personagem>("Personagem", null);
            p.tag = "Pessoa";
            p.gameObject.layer = LayerMask.NameToLayer("Personagem");
            // The root collider and the Clique trigger share the 4 x 4 x 0.5 size. The Clique
            // child carries PersonagemOnMouseDown and points back to its Personagem.
            p.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
            p.gameObject.AddComponent<PersonagemMovimento>();
            var anim = p.gameObject.AddComponent<CharAnimation>();
            anim.anmCorpoFundo = Objeto<Animator>("Corpo", p.transform);
            anim.anmMaleta = Objeto<Animator>("Maleta", p.transform);
            // Personagem.Init paints every child SpriteRenderer material with the same four
            // colours, so the Corpo and Maleta renderers match.
            anim.anmCorpoFundo.gameObject.AddComponent<SpriteRenderer>();
            anim.anmMaleta.gameObject.AddComponent<SpriteRenderer>();
            Caixa<PersonagemOnMouseDown>("Clique", p.transform, Vector3.zero, new Vector3(4, 4, 0.5f), 0).personagem = p;
            return p;
        });

        // The case is a 2.5 x 4 x 1 trigger box with no parent.
        _prfMaleta = Host.RegisterPrefab(null, () => Caixa<MaletaPassageira>("Maleta", null, Vector3.zero, new Vector3(2.5f, 4, 1), 0));

        _prfBotoesSaida = Host.RegisterPrefab(null, () =>
        {
            var h = Objeto<BotaDeSaidaHolder>("Botoes", null);
            // Botao gets a null action here, so each button ends up with exactly one listener: its
            // own BotaoDeSaida.BtSaida.
            h.btEsquerda = Botao("Saida Esquerda", h.transform, null).gameObject.AddComponent<BotaoDeSaida>();
            h.btDireita = Botao("Saida Direita", h.transform, null).gameObject.AddComponent<BotaoDeSaida>();
            h.btEsquerda.GetComponent<Button>().onClick.AddListener(h.btEsquerda.BtSaida);
            h.btDireita.GetComponent<Button>().onClick.AddListener(h.btDireita.BtSaida);
            ((RectTransform)h.transform).sizeDelta = new Vector2(1280, 60);
            return (RectTransform)h.transform;
        });
    }

    // Nível 0: login, menu do jogo e seleção de fases.
    static void Nivel0()
    {
        // Each level builds its own GameController root.
        var gc = Controlador();
        var audio = Objeto<AudioController>("AudioController", gc.transform);

        var sup = Objeto<ContainerMenuSuperior>("MenuSuperior", gc.transform);
        // Topo, the open options group and its close button all start inactive.
        sup.goContainer = Painel("Topo", sup.transform, false);
        sup.txtTitle = Texto("txtTitle", sup.goContainer.transform, "");
        sup.txtUser = Texto("txtUser", sup.goContainer.transform, "");
        Botao("Opcoes", sup.goContainer.transform, sup.BtOpcoes);
        sup.optionGroup = Objeto<CanvasGroup>("Opcoes Abertas", sup.transform);
        sup.optionGroup.gameObject.SetActive(false);
        sup.goFechaOpcoes = Botao("Fechar Opcoes", sup.transform, sup.BtFechaOpcoes).gameObject;
        sup.goFechaOpcoes.SetActive(false);
        // ContainerMenuSuperior and AudioController share the sound button's Image, which starts
        // with the enabled sprite.
        sup.imgSoundButton = audio.imgBtAudioIni = Botao("Som", sup.optionGroup.transform, sup.BtChangeSound).GetComponent<Image>();
        Botao("Logoff", sup.optionGroup.transform, sup.BtLogoff);
        audio.imgBtAudioIni.sprite = audio.sprEnabled = new Sprite { name = "Som Ligado" };
        audio.sprDisabled = new Sprite { name = "Som Desligado" };
        // This runs after the explicit fields, so only the fields left null are created.
        Preencher(audio);

        var loginBase = Objeto<LoginBase>("Login", gc.transform);
        // Login and LoginHolder sit on the same object as LoginBase.
        loginBase.login = loginBase.gameObject.AddComponent<Login>();
        var lh = loginBase.loginHolder = loginBase.gameObject.AddComponent<LoginHolder>();
        loginBase.introDelay = 1;
        loginBase.exitDelay = 0.5f;
        lh.rtHolderGeral = Rect("Tela de Login", loginBase.transform);
        lh.rtMovingArea = Rect("Area", lh.rtHolderGeral);
        // Campos starts active and Aviso starts inactive. Exemplo types into Matricula and Senha
        // by those names.
        lh.goDefault = Painel("Campos", lh.rtMovingArea, true);
        lh.goAviso = Painel("Aviso", lh.rtMovingArea, false);
        lh.ifCampoMatricula = Objeto<InputField>("Matricula", lh.goDefault.transform);
        lh.ifCampoSenha = Objeto<InputField>("Senha", lh.goDefault.transform);
        // The login and warning buttons get no listener here.
        lh.btLogar = Botao("Entrar", lh.goDefault.transform, null);
        lh.btVisitante = Botao("Visitante", lh.goDefault.transform, null);
        lh.txtAvisoFalha = Texto("txtAvisoFalha", lh.goAviso.transform, "");
        lh.btFalha = Botao("Fechar Aviso", lh.goAviso.transform, null);

        var menu = Objeto<MenuController>("Menu", gc.transform);
        menu.menuSuperior = sup;
        menu.checkMarksDistance = 40;
        menu.changeImageDelay = 2;
        // 1280 is the screen width from Controlador.
        menu.imageGameplayDistance = 1280;
        menu.tweenDuration = 0.5f;
        menu.deltaMin = 20;
        menu.deltaMax = 300;
        // The checkmark colours are grey for inactive, white for active and green for a gameplay
        // already played.
        menu.cmInactiveColor = new Color(0.5f, 0.5f, 0.5f);
        menu.cmActiveColor = Color.white;
        menu.cmInactivePlayedColor = Color.green;
        string[,] modos =
        {
            { "Foque no Personagem", "Quando a tela piscar, clique no suspeito mostrado." },
            { "Indique a Saída", "Indique a saída que o suspeito usou." },
            { "Recupere a Maleta", "Acompanhe a maleta e clique em quem estiver com ela." },
            { "Encontre os Suspeitos", "Clique nos suspeitos até atingir a quantidade pedida." },
            { "Todos são suspeitos", "Clique no maior número de suspeitos que puder." },
        };
        // Range(0, 5) must match the five rows of modos. Each entry gets two sprites named after
        // it with " 1" and " 2", which Exemplo.Tela prints.
        menu.gameplays = Enumerable.Range(0, 5).Select(i => new GameplayMenuHolder
        {
            name = modos[i, 0],
            description = modos[i, 1],
            images = new[] { new Sprite { name = modos[i, 0] + " 1" }, new Sprite { name = modos[i, 0] + " 2" } }
        }).ToArray();
        var ui = menu.uiContainer = Objeto<ContainerGameplaySelection>("SelecaoDeJogo", menu.transform);
        ui.container = Painel("Jogos", ui.transform, false);
        // Jogo A shows at alpha 1. Jogo B starts at alpha 0 and 1280 to the right, so
        // Exemplo.NaTela treats it as off screen.
        ui.holderImageDefault = Jogo("Jogo A", ui.container.transform, 1);
        ui.holderImageOutside = Jogo("Jogo B", ui.container.transform, 0);
        ui.rtCheckMarksContainer = Rect("Marcas", ui.container.transform);
        // false steps to the previous gameplay and true steps to the next.
        ui.btMoveLeft = Botao("Jogo Anterior", ui.container.transform, () => menu.BtNextGameplay(false));
        ui.btMoveRight = Botao("Proximo Jogo", ui.container.transform, () => menu.BtNextGameplay(true));
        Botao("Jogar", ui.container.transform, menu.BtPlay);
        menu.rtCreditos = Rect("Painel de Creditos", menu.transform);
        Texto("txtCreditos", menu.rtCreditos, "Os Suspeitos");
        Botao("Fechar Creditos", menu.rtCreditos, menu.CloseCreditos);
        // This button lives in the options group and calls ContainerMenuSuperior first, then
        // MenuController.
        Botao("Creditos", sup.optionGroup.transform, () => { sup.BtOpenCreditos(); menu.OpenCreditos(); });

        var fases = Objeto<StageSelectionController>("Fases", gc.transform);
        fases.menuSuperior = sup;
        fases.tweenDuration = 0.5f;
        fases.buttonsGroupDistance = 1280;
        fases.deltaMin = 20;
        fases.deltaMax = 300;
        var ss = fases.stageSelection = Objeto<ContainerStageSelection>("SelecaoDeFases", fases.transform);
        ss.container = Painel("Botoes de Fase", ss.transform, false);
        ss.rtDefaultButtons = Rect("Grupo A", ss.container.transform);
        ss.rtOutsideButtons = Rect("Grupo B", ss.container.transform);
        // Grupo B waits one screen width to the right of Grupo A.
        ss.rtOutsideButtons.anchoredPosition = Vector2.right * 1280;
        // Each group has four buttons, named Fase A1 to Fase A4 and Fase B1 to Fase B4.
        ss.stageButtonsDefault = Enumerable.Range(1, 4).Select(i => BotaoDeFase("Fase A" + i, ss.rtDefaultButtons)).ToArray();
        ss.stageButtonsOutside = Enumerable.Range(1, 4).Select(i => BotaoDeFase("Fase B" + i, ss.rtOutsideButtons)).ToArray();
        ss.btMoveLeft = Botao("Fases Anteriores", ss.container.transform, () => fases.BtNextPage(false));
        // Selection starts on the first page, so going back is disabled.
        ss.btMoveLeft.interactable = false;
        ss.btMoveRight = Botao("Proximas Fases", ss.container.transform, () => fases.BtNextPage(true));
        Botao("Voltar", ss.container.transform, fases.BtVoltar);
        fases.rtLoading = Rect("Carregando", fases.transform);
        Texto("txtCarregando", fases.rtLoading, "Carregando...");

        // The panel starts hidden. Atualizar passes true to BtVersao and Depois passes false.
        gc.goVersaoDesatualizada = Painel("Versao Desatualizada", gc.transform, false);
        gc.txtVersaoAtual = Texto("txtVersaoAtual", gc.goVersaoDesatualizada.transform, "");
        gc.txtVersaoNova = Texto("txtVersaoNova", gc.goVersaoDesatualizada.transform, "");
        Botao("Atualizar", gc.goVersaoDesatualizada.transform, () => gc.BtVersao(true));
        Botao("Depois", gc.goVersaoDesatualizada.transform, () => gc.BtVersao(false));
    }

    // Nível 1: o jogo.
    static void Nivel1()
    {
        var gc = Controlador();
        var cam = Objeto<Camera>("Camera Principal", gc.transform);
        // The camera is tagged MainCamera and handed to MissaoController.
        cam.tag = "MainCamera";
        Objeto<AnimationController>("AnimationController", gc.transform);
        var audio = Objeto<AudioController>("AudioController", gc.transform);
        Preencher(audio);

        var hud = Painel("HUD", gc.transform, true);
        var missao = Objeto<MissaoController>("Missao", gc.transform);
        missao.mainCamera = cam;
        missao.personagemPrefab = _prfPersonagem;
        missao.maletaPrefab = _prfMaleta;
        missao.btExitReference = _prfBotoesSaida;
        // This is the full-screen 1280 x 720 holder for the exit-button rows.
        missao.btExitHolder = Rect("Botoes de Saida", hud.transform);
        missao.btExitHolder.sizeDelta = new Vector2(1280, 720);
        missao.groupDica = Objeto<CanvasGroup>("Dica", hud.transform);
        Texto("txtDica", missao.groupDica.transform, "Dica: fique de olho no suspeito!");
        Botao("Esconder Dica", missao.groupDica.transform, missao.BtDica);
        missao.acBG = new[] { new AudioClip { name = "Fundo" } };
        // Each holder's id equals its index in the array: 0, 1 and 2.
        missao.missoesHolder = new[] { Missao0(missao.transform), Missao1(missao.transform), Missao2(missao.transform) };

        var tempo = Objeto<TimeController>("Tempo", gc.transform);
        // The pause menu starts hidden, and its Continuar button gets no listener here. Pausar on
        // the HUD calls PauseTime(true).
        tempo.goMenuPause = Painel("Pausa", tempo.transform, false);
        tempo.btPause = Botao("Continuar", tempo.goMenuPause.transform, null);
        Botao("Sair", tempo.goMenuPause.transform, missao.Sair);
        Botao("Pausar", hud.transform, () => tempo.PauseTime(true));

        var fb = Objeto<FeedbackController>("Feedback", gc.transform);
        fb.colorDefault = Color.black;
        fb.colorAlert = Color.red;
        fb.colorCorrect = Color.green;
        fb.txtCounting = Texto("txtCounting", hud.transform, "");
        fb.txtCounting.gameObject.SetActive(false);
        // Both calls run after their explicit fields, so groupDica, the prefabs and txtCounting
        // are kept.
        Preencher(fb);
        Preencher(missao);

        var uic = Objeto<UIController>("UI", gc.transform);
        uic.corFraseDefault = "#FFFFFF";
        uic.corFraseAtiva = "#FF0000";
        // Passing a field name fills only that field. The parent argument puts these six under the
        // HUD instead of under the UIController.
        foreach (var f in new[] { "txtTempo", "txtObjRest", "txtMissao", "txtContagem", "imgMaletaHud", "imgPersonagemHud" })
            Preencher(uic, f, hud.transform);
        uic.goObjetivo = Painel("Objetivo", uic.transform, false);
        uic.txtExplicacao = Texto("txtExplicacao", uic.goObjetivo.transform, "");
        uic.btIniciar = Botao("Iniciar", uic.goObjetivo.transform, null);
        Preencher(uic, "imgPersonagemCentral", uic.goObjetivo.transform);
        Preencher(uic, "imgMaletaCentral", uic.goObjetivo.transform);
        // rtLoading is not assigned here, so this call creates it. If this ran after the next
        // line, txtCarregando would get a null parent and become a root object.
        Preencher(uic);
        Texto("txtCarregando", uic.rtLoading, "Carregando...");

        var res = Objeto<ResultadoController>("Resultado", gc.transform);
        var h = res.holder = Objeto<ResultadoHolder>("Tela de Resultado", res.transform);
        h.imgBg = h.gameObject.AddComponent<Image>();
        h.canvasGroup = h.gameObject.AddComponent<CanvasGroup>();
        h.chartPoints = Objeto<UIChartPoints>("Grafico", h.transform);
        // The chart area is the chart's own RectTransform, sized 600 x 200.
        h.chartPoints.rtArea = (RectTransform)h.chartPoints.transform;
        h.chartPoints.rtArea.sizeDelta = new Vector2(600, 200);
        // Registrar sets this field, so Registrar must already have run.
        h.chartPoints.imgPontoModelo = _prfPonto;
        h.btJogos = Botao("Jogos", h.transform, null);
        h.btFases = Botao("Fases", h.transform, null);
        h.btProxima = Botao("Proxima", h.transform, null);
        // This text is a child of the Proxima button.
        h.txtBtProxima = Texto("txtBtProxima", h.btProxima.transform, "");
        string[] dias = { "Dom", "Seg", "Ter", "Qua", "Qui", "Sex", "Sáb" };
        // This creates seven texts named Dia Dom to Dia Sáb. The current day starts at index 0.
        h.txtDiasDaSemana = dias.Select(d => Texto("Dia " + d, h.transform, d)).ToArray();
        h.txtDiaDaSemanaAtual = h.txtDiasDaSemana[0];
        h.colorDiaDefault = Color.white;
        h.colorDiaAtual = Color.green;
        Preencher(h);

        // A missão acorda por último: o seu Awake já chama os outros controladores.
        missao.transform.SetParent(gc.transform, false);
    }

    // Fase 1: um andar, com um colisor aleatório e um personagem fixo.
    static MissaoHolder Missao0(Transform pai)
    {
        // Missao 1 has one floor, at y = -10.
        var m = Missao("Missao 1", 0, pai, -10);
        // There are five spawns. Odd indices (x = -30 and 30) face left, only x = 0 is fixed, and
        // SpawnEm sets sobe for x = 30 and 60.
        m.spawns = new[] { -60, -30, 0, 30, 60 }.Select((x, i) => SpawnEm(m, x, -10, i % 2 == 1, x == 0)).ToArray();
        // The random collider is a 1 x 4 x 2 trigger at x = 20 on the floor.
        var aleatorio = Caixa<ColisorAleatorio>("Colisor Aleatorio", m.transform, new Vector3(20, -10, 0.5f), new Vector3(1, 4, 2), 0);
        aleatorio.PodeMudarSentido = true;
        return m;
    }

    // Fase 2: dois andares ligados por uma escada e por um elevador.
    static MissaoHolder Missao1(Transform pai)
    {
        // The floors are at y = -15 and 10. Starting from -15 and going up,
        // PersonagemMovimento.EntrarNaEscada picks 10, the nearest height above -14.5.
        var m = Missao("Missao 2", 1, pai, -15, 10);
        m.spawns = new[]
        {
            SpawnEm(m, -60, -15, false, false), SpawnEm(m, -10, -15, true, false), SpawnEm(m, 20, -15, false, false),
            SpawnEm(m, -50, 10, false, false), SpawnEm(m, 30, 10, true, false), SpawnEm(m, 60, 10, true, false),
        };
        // Centre -2.5 with height 29 spans y -17 to 12, and centre -17.5 with width 25 spans x -30
        // to -5, so the stair box covers both floors.
        var escada = Caixa<ColisorEscada>("Escada", m.transform, new Vector3(-17.5f, -2.5f, 1), new Vector3(25, 29, 0.5f), 0);
        escada.colisorDeIdle = true;
        // The lower entrance is at x = -36 with rotation 0. The upper entrance is at x = 1, turned
        // 180.
        var entrada0 = Caixa<ColisorEscada>("Escada Entrada 0", m.transform, new Vector3(-36, -15, 0.5f), new Vector3(1, 4, 2), 0);
        Faixa(entrada0.transform, out entrada0.entryPoint, out entrada0.exitPoint);
        var entrada1 = Caixa<ColisorEscada>("Escada Entrada 1", m.transform, new Vector3(1, 10, 0.5f), new Vector3(1, 4, 2), 180);
        Faixa(entrada1.transform, out entrada1.entryPoint, out entrada1.exitPoint);

        var elevador = Objeto<Elevador>("Elevador", m.transform);
        // 25 is the gap between the floors: 10 - (-15).
        elevador.numeroDeAndares = 2;
        elevador.alturaEntreAndares = 25;
        elevador.velocidade = 20;
        elevador.cabine = Rect("Cabine", elevador.transform);
        // The cabin starts at the lower floor, in the z = 1 lane.
        elevador.cabine.position = new Vector3(62, -15, 1);
        // The inner wait spot is a child of the cabin, so it travels with the cabin.
        Caixa<ElevadorEsperaInterno>("Espera Interna", elevador.cabine, new Vector3(62, -15, 1), new Vector3(1, 4, 0.5f), 0);
        foreach (var andar in new[] { 0, 1 })
        {
            // These are the same heights as the floors, so andar matches each floor's index in
            // floorCenters.
            float y = andar == 0 ? -15 : 10;
            // On each floor the door sits at x = 45 and the wait spot at x = 55.
            var externo = Caixa<ElevadorExterno>("Porta " + andar, elevador.transform, new Vector3(45, y, 0.5f), new Vector3(1, 4, 2), 0);
            Faixa(externo.transform, out externo.entryPoint, out externo.exitPoint);
            Caixa<ElevadorEsperaExterno>("Espera " + andar, elevador.transform, new Vector3(55, y, 1), new Vector3(1, 4, 0.5f), 0).andar = andar;
        }
        return m;
    }

    // A troca de faixa da escada ou do elevador: entra na sua faixa (z = 1) ou volta à do andar (z = 0).
    static void Faixa(Transform porta, out Transform entrada, out Transform saida)
    {
        // Both points are children of the door at its x and y; only z differs.
        Vector3 p = porta.position;
        entrada = Rect("Entrada", porta);
        entrada.position = new Vector3(p.x, p.y, 1);
        saida = Rect("Saida", porta);
        saida.position = new Vector3(p.x, p.y, 0);
    }

    // Fase 3: um andar cheio.
    static MissaoHolder Missao2(Transform pai)
    {
        // Missao 3 has one floor, at y = 0.
        var m = Missao("Missao 3", 2, pai, 0);
        // There are eight spawns from -70 to 70 in steps of 20. Even indices (-70, -30, 10, 50)
        // face left, none is fixed, and sobe holds for 10 through 70.
        m.spawns = new[] { -70, -50, -30, -10, 10, 30, 50, 70 }.Select((x, i) => SpawnEm(m, x, 0, i % 2 == 0, false)).ToArray();
        return m;
    }

    static MissaoHolder Missao(string nome, int id, Transform pai, params float[] andares)
    {
        var m = Objeto<MissaoHolder>(nome, pai);
        m.id = id;
        m.camPosZ = -50;
        m.orthographic = true;
        m.tempoParaAlerta = 5;
        // This makes one child per height, at x = 0 and z = 0, in the order given.
        // PersonagemMovimento reads only their y.
        m.floorCenters = andares.Select((y, i) => { var t = Rect("Andar " + i, m.transform); t.position = new Vector3(0, y, 0); return (Transform)t; }).ToArray();
        return m;
    }

    static Spawn SpawnEm(MissaoHolder m, float x, float y, bool paraEsquerda, bool fixo)
    {
        var s = Objeto<Spawn>("Spawn", m.transform);
        s.transform.position = new Vector3(x, y, 0);
        // A 180-degree turn about y reverses transform.right, which is the direction
        // PersonagemMovimento walks.
        s.transform.rotation = Quaternion.Euler(0, paraEsquerda ? 180 : 0, 0);
        s.fixo = fixo;
        // sobe is true only for x > 0, so x = 0 gives false.
        s.sobe = x > 0;
        return s;
    }

    static T Caixa<T>(string nome, Transform pai, Vector3 posicao, Vector3 tamanho, float giro) where T : Component
    {
        var c = Objeto<T>(nome, pai);
        // This reuses a BoxCollider the component already has instead of adding a second one.
        var caixa = c.GetComponent<BoxCollider>() ?? c.gameObject.AddComponent<BoxCollider>();
        caixa.size = tamanho;
        // Every box is a trigger. Rotation is only about y, so 180 mirrors the box.
        caixa.isTrigger = true;
        c.transform.position = posicao;
        c.transform.rotation = Quaternion.Euler(0, giro, 0);
        return c;
    }

    static GameController Controlador()
    {
        var gc = Objeto<GameController>("GameController", null);
        gc.tag = "GameController";
        // screenDefault is 1280 x 720, and the 1280 offsets across this file equal its width.
        gc.bundleVersionCode = 1;
        gc.screenDefault = new Vector2(1280, 720);
        // activateOnAwake gets an empty array rather than null.
        gc.activateOnAwake = new GameObject[0];
        return gc;
    }

    static GameplayImageHolder Jogo(string nome, Transform pai, float alpha)
    {
        var j = Objeto<GameplayImageHolder>(nome, pai);
        j.canvasGroup = j.gameObject.AddComponent<CanvasGroup>();
        j.canvasGroup.alpha = alpha;
        j.rtGameplay = (RectTransform)j.transform;
        // Only the hidden holder moves 1280 to the right.
        if (alpha == 0) j.rtGameplay.anchoredPosition = Vector2.right * 1280;
        Preencher(j);
        return j;
    }

    static StageButton BotaoDeFase(string nome, Transform pai)
    {
        var b = Botao(nome, pai, null).gameObject.AddComponent<StageButton>();
        b.button = b.GetComponent<Button>();
        // The Numero text starts empty.
        b.buttonText = Texto("Numero", b.transform, "");
        return b;
    }

    public static T Objeto<T>(string nome, Transform pai) where T : Component
    {
        // Every object gets a RectTransform at creation. SetParent with false keeps local values.
        var g = new GameObject(nome, typeof(RectTransform));
        if (pai != null) g.transform.SetParent(pai, false);
        // A RectTransform is already present and cannot be added twice, so it is fetched instead.
        return typeof(T) == typeof(RectTransform) ? g.GetComponent<T>() : (T)g.AddComponent(typeof(T));
    }

    static RectTransform Rect(string nome, Transform pai) { return Objeto<RectTransform>(nome, pai); }

    static GameObject Painel(string nome, Transform pai, bool ativo)
    {
        var g = Rect(nome, pai).gameObject;
        // The active state is set after parenting.
        g.SetActive(ativo);
        return g;
    }

    static Text Texto(string nome, Transform pai, string texto)
    {
        var t = Objeto<Text>(nome, pai);
        t.text = texto;
        return t;
    }

    static Button Botao(string nome, Transform pai, UnityAction acao)
    {
        var b = Objeto<Button>(nome, pai);
        // The Image becomes the target graphic. With a null action, no listener is added.
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        if (acao != null) b.onClick.AddListener(acao);
        return b;
    }

    // Preenche os campos públicos ainda vazios de um componente com novos filhos que levam o nome do campo;
    // um campo de array nunca fica nulo, como no Unity.
    static void Preencher(Component c, string campo = null, Transform pai = null)
    {
        // With campo null every public instance field is considered; otherwise only the named one
        // is.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => campo == null || f.Name == campo))
        {
            // Fields already set are left alone, so explicit assignments must come before the
            // call.
            if (f.GetValue(c) != null) continue;
            Type t = f.FieldType;
            object v = null;
            // Array fields get length 0.
            if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
            else if (t == typeof(GameObject)) v = Rect(f.Name, pai ?? c.transform).gameObject;
            else if (typeof(Component).IsAssignableFrom(t))
            {
                var n = Objeto<RectTransform>(f.Name, pai ?? c.transform);
                // A RectTransform or Transform field takes the new child's own RectTransform.
                v = t == typeof(RectTransform) || t == typeof(Transform) ? n : n.gameObject.AddComponent(t);
                if (v is Button b) b.targetGraphic = b.gameObject.AddComponent<Image>();
                // This recurses only into types from the game's assembly, filling them under their
                // own transform. pai applies only at the top level.
                if (t.Assembly == typeof(GameController).Assembly) Preencher((Component)v);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) v = Activator.CreateInstance(t);
            // These objects are named after the field; components and GameObjects already take
            // that name from their child.
            if (v is UnityEngine.Object o && !(v is Component) && !(v is GameObject)) o.name = f.Name;
            if (v != null) f.SetValue(c, v);
        }
    }
}
