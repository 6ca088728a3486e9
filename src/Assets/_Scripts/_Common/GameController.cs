/*
 * Acts as the hub that other scripts reach through instance; it finds the object by tag and lazily
 * caches child controllers. It owns the static player data and the navigation flags that Awake
 * reads to restore the menu or the stage selection. LoadPlayerData either reads PlayerPrefs or
 * runs LoadRemote, which picks the newer of the server and local copies by saveDate and then calls
 * SavePlayerData. That call uploads only when the local copy won. LoginBase polls
 * SincronizandoArquivos and VerificandoVersao to wait for these coroutines. Update adds playtime
 * to today's record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using NorvaTia;

public class GameController : MonoBehaviour 
{
    public const string ServerPath = "http://portal.example/wsgames/WsGamesLog.asmx/";
    private static GameController _instance;
    /// <summary>
    /// The tag search runs only when the cache is null. Unity's == null is also true for a
    /// destroyed object, so the instance is looked up again after a scene reload.
    /// </summary>
    public static GameController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
            return _instance;
        }
    }

    private AnimationController _animationController;
    /// <summary>
    /// Every accessor below follows this pattern: one GetComponentInChildren search on instance,
    /// which includes the object itself, cached on first use.
    /// </summary>
    public AnimationController animationController
    {
        get
        {
            if (_animationController == null)
            {
                _animationController = instance.GetComponentInChildren<AnimationController>();
            }
            return _animationController;
        }
    }
    private MissaoController _missaoController;
    public MissaoController missaoController
    {
        get
        {
            if (_missaoController == null)
            {
                _missaoController = instance.GetComponentInChildren<MissaoController>();
            }
            return _missaoController;
        }
    }
    private TimeController _timeController;
    public TimeController timeController
    {
        get
        {
            if (_timeController == null)
            {
                _timeController = instance.GetComponentInChildren<TimeController>();
            }
            return _timeController;
        }
    }
    private FeedbackController _feedbackController;
    public FeedbackController feedbackController
    {
        get
        {
            if (_feedbackController == null)
            {
                _feedbackController = instance.GetComponentInChildren<FeedbackController>();
            }
            return _feedbackController;
        }
    }
    private UIController _uiController;
    public UIController uiController
    {
        get
        {
            if (_uiController == null)
            {
                _uiController = instance.GetComponentInChildren<UIController>();
            }
            return _uiController;
        }
    }
    private MenuController _menuController;
    public MenuController menuController
    {
        get
        {
            if (_menuController == null)
            {
                _menuController = instance.GetComponentInChildren<MenuController>();
            }
            return _menuController;
        }
    }
    private StageSelectionController _stageSelectionController;
    public StageSelectionController stageSelectionController
    {
        get
        {
            if (_stageSelectionController == null)
            {
                _stageSelectionController = instance.GetComponentInChildren<StageSelectionController>();
            }
            return _stageSelectionController;
        }
    }
    private AudioController _audioController;
    public AudioController audioController
    {
        get
        {
            if (_audioController == null)
            {
                _audioController = instance.GetComponentInChildren<AudioController>();
            }
            return _audioController;
        }
    }
    private LoginBase _loginController;
    public LoginBase loginController
    {
        get
        {
            if (_loginController == null)
            {
                _loginController = instance.GetComponentInChildren<LoginBase>();
            }
            return _loginController;
        }
    }
    private ResultadoController _resultadoController;
    public ResultadoController resultadoController
    {
        get
        {
            if (_resultadoController == null)
            {
                _resultadoController = instance.GetComponentInChildren<ResultadoController>();
            }
            return _resultadoController;
        }
    }
    public int bundleVersionCode;
    public Vector2 screenDefault;
    public static PlayerData currentPlayerData { get; private set; }
    public DesempenhoDia desempenhoDia
    {
        get
        {
            // Indexed by DayOfWeek, Sunday = 0 to Saturday = 6, so desempenhoDia needs at least
            // seven entries and currentPlayerData must not be null.
            return currentPlayerData.desempenhoDia[(int)System.DateTime.Today.DayOfWeek];
        }
    }

    /// <summary>
    /// Static, so these values outlive this object and are still there in the next Awake.
    /// </summary>
    public static ModoDeJogo ModoDeJogoEscolhido { get; set; }
    public static int faseEscolhidaId { get; set; }
    public static bool missaoDefinida { get; set; }
    public static bool voltandoDoJogo { get; set; }
    public static bool voltarParaSelecao { get; set; }

    public GameObject goVersaoDesatualizada;
    public Text txtVersaoAtual;
    public Text txtVersaoNova;
    public float CameraAdjust{ get; private set; }
    public bool SincronizandoArquivos { get; private set; }
    public bool VerificandoVersao { get; private set; }
    public bool RequerNovoRegistro { get; private set; }
    public GameObject[] activateOnAwake;
    private float _tempoDeJogoTemporario;
    public float tempoDeslocamento = 0.5f;

    void OnEnabled()
    {
         
    }

    void Awake()
    {
        for(int i = 0; i < activateOnAwake.Length; i++)
        {
            activateOnAwake[i].SetActive(true);
        }
        // Ratio of the reference aspect to the real one. With screenDefault 1920×1080 on a
        // 2400×1080 screen: 1.778 / 2.222 = 0.8.
        CameraAdjust = screenDefault.x / screenDefault.y / ((float)Screen.width / Screen.height);

        // Returning from a game closes the login panel without animation and opens the menu or the
        // stage selection. Both flags are then cleared, so a later Awake runs the normal path.
        if (voltandoDoJogo)
        {
            instance.loginController.Close(false);
            if(voltarParaSelecao)
            {
                instance.menuController.Open();
            }
            else
            {
                instance.stageSelectionController.Open();
            }
            faseEscolhidaId = 0;
        }
        voltandoDoJogo = false;
        voltarParaSelecao = false;
    }

    void Update()
    {
        if(currentPlayerData != null)
        {
            _tempoDeJogoTemporario += Time.deltaTime;
            // At most one second is credited per frame, and the remainder is kept. For example,
            // 0.6 + 0.6 = 1.2 adds one second and keeps 0.2.
            if(_tempoDeJogoTemporario > 1)
            {
                _tempoDeJogoTemporario--;
                currentPlayerData.desempenhoDia[(int)System.DateTime.Today.DayOfWeek].tempoDeJogoTotal++;
            }
        }
    }


    //getRemoteData sincroniza os arquivos salvos nas PlayerPrefs com o servidor caso necessario.
    public void LoadPlayerData(bool getRemoteData)
    {
        if(getRemoteData)
        {
            StartCoroutine(LoadRemote());
        }
        else
        {
            // This path never sets SincronizandoArquivos. A missing key gives a new PlayerData
            // built without the user id, unlike LoadRemote.
            if(PlayerPrefs.HasKey(Login.IdUsuario))
            {
                currentPlayerData = V_Extension.XmlDeserialize<PlayerData>(PlayerPrefs.GetString(Login.IdUsuario));
                VerificaRegistoSemana();
            }
            else
            {
                currentPlayerData = new PlayerData();
            }
        }
    }

    private IEnumerator LoadRemote()
    {
        SincronizandoArquivos = true;
        PlayerData arquivoServidor = null;
        PlayerData arquivoLocal = null;
        bool sincronizaComServidor = true;

        WWWForm form = new WWWForm();
        form.AddField("Sessao", Login.IdSessao);
        WWW www = new WWW(ServerPath + "RecuperaDesempenhoSuspeitos", form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // retorno[0] carries the status marker and retorno[1] the player data XML. Any failure
            // only logs and leaves arquivoServidor null.
            string[] retorno = V_Extension.ReadXmlString(www.text);
            if (retorno[0].IndexOf("[0]") != -1)
            {
                arquivoServidor = V_Extension.XmlDeserialize<PlayerData>(retorno[1]);
                Debug.Log("Arquivos do servidor carregados com sucesso");
            }
            else
            {
                Debug.Log("Falha ao pegar arquivos no servidor: " + retorno[0]);
            }
        }
        else
        {
            Debug.Log("Erro ao pegar arquivos no servidor: " + www.error);
        }

        if (PlayerPrefs.HasKey(Login.IdUsuario))
        {
            arquivoLocal = V_Extension.XmlDeserialize<PlayerData>(PlayerPrefs.GetString(Login.IdUsuario));
            Debug.Log("Arquivos locais carregados com sucesso");
        }

        // The server copy wins only when it is strictly newer and is then not uploaded again. On
        // equal dates the local copy wins and is pushed. With neither copy, a new PlayerData is
        // built for the user id.
        if(arquivoServidor != null)
        {
            if(arquivoLocal != null)
            {
                if(arquivoServidor.saveDate > arquivoLocal.saveDate)
                {
                    currentPlayerData = arquivoServidor;
                    sincronizaComServidor = false;
                }
                else
                {
                    currentPlayerData = arquivoLocal;
                }
            }
            else
            {
                currentPlayerData = arquivoServidor;
                sincronizaComServidor = false;
            }
        }
        else if(arquivoLocal != null)
        {
            currentPlayerData = arquivoLocal;
        }
        else
        {
            currentPlayerData = new PlayerData(Login.IdUsuario);
        }

        // This save keeps the busy flag consistent: with false it clears SincronizandoArquivos
        // directly, and with true SaveRemote clears it when the upload ends.
        SavePlayerData(sincronizaComServidor);
    }

    public void SavePlayerData(bool saveRemote = true)
    {
        if (currentPlayerData != null)
        {
            // Every save stamps the current time, which is what LoadRemote compares later. The
            // data is stored in PlayerPrefs under the user id. Nothing happens when there is no
            // data.
            currentPlayerData.saveDate = System.DateTime.Now;
            PlayerPrefs.SetString(Login.IdUsuario, V_Extension.XmlSerialize(currentPlayerData));
            PlayerPrefs.Save();

            if (saveRemote)
            {
                if(!string.IsNullOrEmpty(Login.IdSessao))
                {
                    StartCoroutine(SaveRemote());
                }
            }
            else
            {
                SincronizandoArquivos = false;
            }
        }
    }

    private IEnumerator SaveRemote()
    {
        SincronizandoArquivos = true;

        WWWForm form = new WWWForm();
        string xml = V_Extension.XmlSerialize(currentPlayerData);
        // The XML is escaped before it goes into the form. RequerNovoRegistro is sent as "True" or
        // "False".
        string encodedXml = System.Security.SecurityElement.Escape(xml);

        form.AddField("Sessao", Login.IdSessao);
        form.AddField("xml", encodedXml);
        form.AddField("requerNovoRegistro", RequerNovoRegistro.ToString());
        WWW www = new WWW(ServerPath + "AtualizaDesempenhoSuspeitos", form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            if(www.text.IndexOf("[0]") != -1)
            {
                Debug.Log("Arquivos atualizados com sucesso no servidor");
            }
            else
            {
                Debug.Log("Falha ao atualizar arquivos no servidor: " + www.text);
            }
        }
        else
        {
            Debug.Log("Erro ao atualizar arquivos no servidor: " + www.error);
        }
        // Cleared whatever the outcome; failures are only logged.
        SincronizandoArquivos = false;
    }

    public void CompareAppData()
    {
        StartCoroutine(GetAppData());
    }

    private IEnumerator GetAppData()
    {
        VerificandoVersao = true;
        WWW www = new WWW("http://portal.example/loa/OsSuspeitos/AppData.xml");
        yield return www;
        
        if (string.IsNullOrEmpty(www.error))
        {
            AppData appData = V_Extension.XmlDeserialize<AppData>(www.text);
            // The panel appears only when the published AppId is greater than bundleVersionCode; a
            // download error is only logged.
            if(appData.AppId > bundleVersionCode)
            {
                goVersaoDesatualizada.SetActive(true);
                txtVersaoAtual.text = "Versão Atual: " + bundleVersionCode;
                txtVersaoNova.text = "Versão Disponível: " + appData.AppId;
                Debug.Log("Versão desatualizada");
            }
            else
            {
                Debug.Log("Versão atual está atualizada!");
            }
        }
        else
        {
            Debug.Log(www.error);
        }
        VerificandoVersao = false;
    }

    public void VerificaRegistoSemana()
    {
        // The Saturday entry (index 6) marks the end of the stored week. If its date is before
        // today, the week is rebuilt and RequerNovoRegistro is set so the next remote save sends
        // it.
        if(currentPlayerData.desempenhoDia[6].dateTime < System.DateTime.Today)
        {
            currentPlayerData.SetarSemana();
            RequerNovoRegistro = true;
        }
    }

    public void BtVersao(bool atualizar)
    {
        // True opens the app's download page in the browser; false only hides the outdated-version
        // panel.
        if(atualizar)
        {
            Application.OpenURL("http://portal.example/loa/OsSuspeitos");
        }
        else
        {
            goVersaoDesatualizada.SetActive(false);
        }
    }
}
