/*
 * Runs the login screen: Awake wires the buttons, Open slides the panel in with LeanTween and
 * keeps the inputs locked until the tween ends, and BtLogar passes the field text to Login.Logar.
 * WaitForLogin then polls the static Login state every frame. On an online, non-guest success it
 * calls GameController in a fixed order (remote load, weekly record check, optional save, version
 * check), waiting on its busy flags between steps, and then closes the panel and opens the menu. A
 * failure shows the warning panel with Login.Resposta.
 */
using UnityEngine;
using System.Collections;

public class LoginBase : MonoBehaviour
{
    public Login login;
    public LoginHolder loginHolder;
    public float introDelay;
    public float exitDelay;
    public LeanTweenType tweenTypeIntro;
    public LeanTweenType tweenTypeExit;

    /// <summary>
    /// True from Open until the intro tween calls FinishIntro.
    /// </summary>
    public bool starting { get; private set; }

    void Awake()
    {
        // These delegates are stored once in fields and passed to setOnComplete in Open and Close.
        _finishIntro = () => FinishIntro();
        _finishExit = () => FinishExit();
        // The holder is sized to the screen in pixels, so a move by Screen.height takes it fully
        // off screen.
        loginHolder.rtHolderGeral.sizeDelta = new Vector2(Screen.width, Screen.height);

        // The panel opens only when no user id is set. When the player returns from a game the id
        // is still set, and GameController.Awake closes the panel instead.
        if(string.IsNullOrEmpty(Login.IdUsuario))
        {
            Open(false);
        }

        if (loginHolder.btLogar.onClick == null)
        {
            loginHolder.btLogar.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
        }
        loginHolder.btLogar.onClick.AddListener(() => BtLogar());

        if (loginHolder.btVisitante.onClick == null)
        {
            loginHolder.btVisitante.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
        }
        loginHolder.btVisitante.onClick.AddListener(() => BtLogarVisitante());

        if (loginHolder.btFalha.onClick == null)
        {
            loginHolder.btFalha.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
        }
        loginHolder.btFalha.onClick.AddListener(() => BtFecharAviso());
    }

    private void FinishIntro()
    {
        starting = false;
        loginHolder.ifCampoMatricula.interactable = true;
        loginHolder.ifCampoSenha.interactable = true;
        loginHolder.btLogar.interactable = true;
        loginHolder.btVisitante.interactable = true;
    }
    private void FinishExit()
    {
        
    }

    /// <summary>
    /// With logOff true, the data is saved (remotely too), the ids are cleared and the whole holder
    /// drops from one screen height above. Otherwise only the moving area rises from below, after a
    /// one-second delay. In both cases the inputs stay disabled until FinishIntro runs.
    /// </summary>
    public void Open(bool logOff)
    {
        starting = true;

        loginHolder.rtHolderGeral.gameObject.SetActive(true);
        loginHolder.goAviso.SetActive(false);
        loginHolder.goDefault.SetActive(true);
        loginHolder.ifCampoSenha.text = string.Empty;

        loginHolder.ifCampoMatricula.interactable = false;
        loginHolder.ifCampoSenha.interactable = false;
        loginHolder.btLogar.interactable = false;
        loginHolder.btVisitante.interactable = false;

        if(logOff)
        {
            GameController.instance.SavePlayerData(true);
            login.LimparLogin();
            loginHolder.rtHolderGeral.anchoredPosition = Vector2.up * Screen.height;
            loginHolder.rtMovingArea.anchoredPosition = Vector2.zero;
            LeanTween.moveY(loginHolder.rtHolderGeral, 0, introDelay).setEase(tweenTypeExit).setOnComplete(_finishIntro);
        }
        else
        {
            loginHolder.rtHolderGeral.anchoredPosition = Vector2.zero;
            loginHolder.rtMovingArea.anchoredPosition = Vector2.up * -Screen.height;
            LeanTween.moveY(loginHolder.rtMovingArea, 0, introDelay).setEase(tweenTypeIntro).setOnComplete(_finishIntro).setDelay(1);
        }

        _loginVisitante = false;
        enabled = true;
    }

    public void BtLogarVisitante()
    {
        if (Login.Logando)
        {
            return;
        }

        _loginVisitante = true;
        // Both fields get "visitante", so the guest check in Login.Logar matches.
        loginHolder.ifCampoMatricula.text = loginHolder.ifCampoSenha.text = "visitante";
        BtLogar();
    }

    public void BtLogar()
    {
        if(Login.Logando)
        {
            return;
        }
        if(login.Logar(loginHolder.ifCampoMatricula.text, loginHolder.ifCampoSenha.text))
        {
            MostraAviso(false);
            StartCoroutine(WaitForLogin());
        }
        else
        {
            MostraAviso(true);
        }
    }
    
    public void BtFecharAviso()
    {
        loginHolder.goAviso.SetActive(false);
        loginHolder.goDefault.SetActive(true);
    }

    /// <summary>
    /// With true, the message is copied first and then the Login state is reset, so Logando is
    /// false and a new attempt is allowed. With false, the state is kept because WaitForLogin still
    /// reads it, and the close button stays disabled.
    /// </summary>
    private void MostraAviso(bool limparResposta)
    {
        loginHolder.goDefault.SetActive(false);
        loginHolder.goAviso.SetActive(true);
        loginHolder.txtAvisoFalha.text = Login.Resposta;
        if(limparResposta)
        {
            loginHolder.btFalha.interactable = true;
            login.LimparRespostaLogin();
        }
        else
        {
            loginHolder.btFalha.interactable = false;
        }
    }

    public void Close(bool animate)
    {
        // Clearing the Login state here keeps a finished result from being read by the next Open.
        login.LimparRespostaLogin();

        if(animate)
        {
            LeanTween.moveY(loginHolder.rtHolderGeral, Screen.height, exitDelay).setEase(tweenTypeExit).setOnComplete(_finishExit);
        }
        else
        {
            loginHolder.rtHolderGeral.gameObject.SetActive(false);
        }
        // Disabling the component stops Update, so the keyboard offset is no longer applied.
        enabled = false;
    }

    private IEnumerator WaitForLogin()
    {
        while (Login.Logando)
        {
            // Copied every frame, so the ping countdown text updates live.
            loginHolder.txtAvisoFalha.text = Login.Resposta;
            yield return null;
        }

        loginHolder.txtAvisoFalha.text = Login.Resposta;

        // Both the guest path and LoginWeb set Sucesso before Logando is false, so Value has a
        // result here.
        if (Login.Sucesso.Value)
        {
            GameController gameController = GameController.instance;
            // The _loginVisitante check keeps the guest path out of the remote sync, even though
            // Conectado may still be true from an earlier attempt.
            if(Login.Conectado && !_loginVisitante)
            {
                loginHolder.txtAvisoFalha.text = "Sincronizando arquivos com o servidor...";
                Debug.Log(loginHolder.txtAvisoFalha.text);
                
                gameController.LoadPlayerData(true);
                while (gameController.SincronizandoArquivos)
                {
                    yield return null;
                }

                loginHolder.txtAvisoFalha.text = "Atualizando registros de data...";
                Debug.Log(loginHolder.txtAvisoFalha.text);

                gameController.VerificaRegistoSemana();
                // A remote save is needed only when the weekly check reset the week.
                if(gameController.RequerNovoRegistro)
                {
                    gameController.SavePlayerData(true);
                }

                while (gameController.SincronizandoArquivos)
                {
                    yield return null;
                }

                loginHolder.txtAvisoFalha.text = "Verificando versão do app...";
                Debug.Log(loginHolder.txtAvisoFalha.text);
                
                gameController.CompareAppData();
                while(gameController.VerificandoVersao)
                {
                    yield return null;
                }
                
                Close(true);
                gameController.menuController.Open();
            }
            else
            {
                Close(true);
                gameController.LoadPlayerData(false);
                gameController.menuController.Open();
            }
        }
        else
        {
            MostraAviso(true);
        }
    }

    private bool _areaMoved = false;
    private bool _loginVisitante = false;

    /// <summary>
    /// While the touch keyboard is visible, the moving area is lifted by a quarter of the screen
    /// height (480 on a 1920-pixel-high screen). _areaMoved makes each change happen once per
    /// transition rather than every frame.
    /// </summary>
    void Update()
    {
        if(TouchScreenKeyboard.visible)
        {
            if(!_areaMoved)
            {
                _areaMoved = true;
                loginHolder.rtMovingArea.anchoredPosition = Vector2.up * Screen.height/4;
            }
        }
        else
        {
            if(_areaMoved)
            {
                _areaMoved = false;
                loginHolder.rtMovingArea.anchoredPosition = Vector2.zero;
            }
        }
    }

    private System.Action _finishIntro;
    private System.Action _finishExit;
}
