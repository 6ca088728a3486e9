/*
 * Top menu bar that opens and closes an options panel and hands sound toggling and logoff to
 * delegates set by its owner. Logoff closes the options and opens the login screen. Only once the
 * login controller has finished starting does it hide this bar and fire logoffDelegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ContainerMenuSuperior : MonoBehaviour {

    public GameObject goContainer;
    public GameObject goFechaOpcoes;

    public Text txtTitle;
    public Text txtUser;
    public Image imgSoundButton;

    public CanvasGroup optionGroup;

    public delegate void ChangeSoundMethod();
    public ChangeSoundMethod changeSoundDelegate;

    public delegate void LogoffMethod();
    public LogoffMethod logoffDelegate;

    private LoginBase _loginController;


    private void Awake()
    {
        _loginController = GameController.instance.loginController;
    }

    public void BtChangeSound()
    {
        // changeSoundDelegate must be assigned before this button is used, because Invoke on a
        // null delegate throws.
        changeSoundDelegate.Invoke();
    }

    public void BtOpenCreditos()
    {
        BtFechaOpcoes();
    }

    public void BtOpcoes()
    {
        goFechaOpcoes.SetActive( true );
        // The panel starts half transparent and fades to opaque over 0.25 seconds.
        optionGroup.alpha = 0.5f;
        optionGroup.gameObject.SetActive( true );
        LeanTween.alpha( optionGroup, 1, 0.25f );
    }

    public void BtFechaOpcoes()
    {
        goFechaOpcoes.SetActive( false );
        optionGroup.gameObject.SetActive( false );
    }

    public void BtLogoff()
    {
        BtFechaOpcoes();

        _loginController.Open( true );

        StartCoroutine( WaitForLoginToShow() );
    }

    IEnumerator WaitForLoginToShow()
    {
        while( _loginController.starting) yield return null;

        // Reached after waiting one frame at a time while the login controller is starting, so the
        // bar is not hidden before the login screen is up.
        goContainer.SetActive( false );

        logoffDelegate.Invoke();
    }

}
