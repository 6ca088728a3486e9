/*
 * Runs a paged stage-selection menu with two button groups: a default group on screen and an
 * outside group parked off screen. Paging by arrow button or by a long drag slides both groups,
 * and FinishMovingPages then swaps the two references so the arriving group becomes the default.
 * Short drags move the groups with the pointer in Update and spring back on release. Picking a
 * stage stores the choice in GameController, slides the loading panel down, fades the menu music
 * and loads scene 1. The flags _movingPages, _movingByDrag and _ignoreMouseButton block input
 * until each tween ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionController : MonoBehaviour
{
    public ContainerStageSelection stageSelection;

    public ContainerMenuSuperior menuSuperior;

    public float tweenDuration;
    public int buttonsGroupDistance;

    public RectTransform rtLoading;

    /// <summary>
    /// Awake sets this to false; Open calls Awake itself while it is still true.
    /// </summary>
    private bool _wasntInitialized = true;

    private int _currentPage;
    
    /// <summary>
    /// Thresholds in pixels of horizontal pointer travel: past deltaMin the groups follow the
    /// pointer and stage clicks are ignored; past deltaMax the drag commits to a page change.
    /// </summary>
    public float deltaMin;
    public float deltaMax;
    /// <summary>
    /// Highest unlocked stage number for the chosen mode; stage ids up to and including this value
    /// are enabled.
    /// </summary>
    public int lastStageAdded;

    private float mousePoint0;
    private float mousePoint1;
    private float dist;
    private float distAbs;

    private bool _ignoreMouseButton;
    private bool _movingPages;
    private bool _movingByDrag;

    private Vector2 _outStagePosition;

    System.Action _finishMovingPages;
    System.Action _finishLoading;

    private MenuController _menuController;

    void Awake()
    {
        _wasntInitialized = false;

        _menuController = GameController.instance.menuController;
        // Off-screen slot for the outside group, buttonsGroupDistance to the right; it is negated
        // when the previous page comes in from the left.
        _outStagePosition = Vector2.right * buttonsGroupDistance;

        _finishMovingPages = () => { FinishMovingPages(); };
        _finishLoading = () => { FinishLoading(); };

        rtLoading.sizeDelta = new Vector2(Screen.width, Screen.height);
        // The loading panel is sized to the screen and parked one screen height above, so SetStage
        // can slide it down to y 0.
        rtLoading.anchoredPosition = Vector2.up * Screen.height;

        menuSuperior.logoffDelegate += Close;

        // define ids dos botões da página que aparece abrindo o menu
        // com transição suave isso deixa de ser necessário
        SetButtonsId(1);

    }

    public void Open()
    {
        if (_wasntInitialized)
            Awake();

        stageSelection.container.SetActive(true);

        // volta para a página inicial
        _currentPage = 0;
        // Page indices run from 0 to 4, so the right arrow is disabled on the last page.
        stageSelection.btMoveLeft.interactable = _currentPage > 0;
        stageSelection.btMoveRight.interactable = _currentPage < 4;

		lastStageAdded = GameController.currentPlayerData.desempenhoGeral[(int)GameController.ModoDeJogoEscolhido].ultimaFaseLiberada;

        // Page 0 shows ids 1 to n, and button i is enabled when i < lastStageAdded; with
        // lastStageAdded 3, ids 1 to 3 are unlocked.
        for (int i = 0; i < stageSelection.stageButtonsDefault.Length; i++)
            stageSelection.stageButtonsDefault[i].SetId(i + 1, i < lastStageAdded);

        menuSuperior.goContainer.SetActive(true);
        menuSuperior.txtTitle.text = _menuController.gameplays[(int)GameController.ModoDeJogoEscolhido].name;
		menuSuperior.txtUser.text = "Usuário: " + Login.IdUsuario;
    }

    public void Close()
    {
        stageSelection.container.SetActive(false);
    }

    public void BtVoltar()
    {
        Close();
        _menuController.Open();
    }

    public void SetStage(int stageId)
    {
        // A click that ends a drag past deltaMin, or comes during any page movement, does not pick
        // a stage.
        if (distAbs > deltaMin || _movingPages || _movingByDrag || _ignoreMouseButton)
            return;

        GameController.missaoDefinida = true;
        GameController.faseEscolhidaId = stageId;

        LeanTween.moveY(rtLoading, 0, 1).setOnComplete(_finishLoading);

        var bgAudio = GameController.instance.audioController.bgMenu;

        StartCoroutine(TurnVolumeDown(bgAudio, bgAudio.volume, 0, 1));
    }

    /// <summary>
    /// Moves the volume linearly from 'from' to 'to' over 'time' seconds of frame time, then sets
    /// the exact end value because the last step can overshoot.
    /// </summary>
    IEnumerator TurnVolumeDown(AudioSource audio, float from, float to, float time)
    {
        float initialTimer = time;

        audio.volume = from;

        while (time > 0)
        {
            time -= Time.deltaTime;

            audio.volume = Mathf.Lerp(from, to, 1 - (time / initialTimer));

            yield return null;
        }

        audio.volume = to;
    }

    public void FinishLoading()
    {
        Application.LoadLevel(1);
    }

    /// <summary>
    /// A page tween makes the arriving group the on-screen one, so the rect and button-array
    /// references swap roles; a drag that only returned the groups to their places leaves them
    /// unswapped.
    /// </summary>
    public void FinishMovingPages()
    {
        // não troca os grupos se o movimento foi via drag, pois não é necessário o tween
        if (!_movingByDrag)
        {
            var rtTemp = stageSelection.rtDefaultButtons;
            stageSelection.rtDefaultButtons = stageSelection.rtOutsideButtons;
            stageSelection.rtOutsideButtons = rtTemp;

            var stageTemp = stageSelection.stageButtonsDefault;
            stageSelection.stageButtonsDefault = stageSelection.stageButtonsOutside;
            stageSelection.stageButtonsOutside = stageTemp;
        }

        _movingPages = _movingByDrag = false;

        // If the button is still held, input stays blocked until release, so one long drag cannot
        // turn two pages.
        if (!Input.GetMouseButton(0))
            _ignoreMouseButton = false;

        stageSelection.btMoveLeft.interactable = _currentPage > 0;
        stageSelection.btMoveRight.interactable = _currentPage < 4;

        // Both pointer samples restart at the current position, so the next drag is measured from
        // here.
        mousePoint1 = mousePoint0 = Input.mousePosition.x;
    }

    /// <summary>
    /// Steps _currentPage forward or back and tweens the default group out to the opposite side
    /// while the outside group slides to 0.
    /// </summary>
    public void BtNextPage(bool next)
    {
        Vector2 complementPosition = Vector2.zero;
        float time = tweenDuration;

        _movingPages = true;

        if (next)
        {
            _currentPage++;
            complementPosition = _outStagePosition;
        }
        else
        {
            _currentPage--;
            complementPosition = -_outStagePosition;
        }

        // After a long drag the groups have already partly moved, so the time shrinks with the
        // distance covered: with distance 400, a 300 drag and duration 0.4 s, it becomes 0.1 s. An
        // arrow press instead first places the outside group on the incoming side and loads its
        // ids.
        if (distAbs > deltaMax)
        {
            time = tweenDuration * (1 - (distAbs / buttonsGroupDistance));
        }
        else
        {
            stageSelection.rtOutsideButtons.anchoredPosition = complementPosition;
            SetButtonsId();
        }

        LeanTween.moveLocalX(stageSelection.rtDefaultButtons.gameObject, -complementPosition.x, time).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(stageSelection.rtOutsideButtons.gameObject, 0, time).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);

        // mantém os botões inativos até que o tween seja completado
        stageSelection.btMoveLeft.interactable = false;
        stageSelection.btMoveRight.interactable = false;

        dist = distAbs = 0;
    }

    private void SetButtonsId(int preview = 0)
    {
        // preview como 1 significa abrir uma pré-visualização da próxima página
        // preview como -1 significa abrir a pré-visualização da página atual
        int firstId = (_currentPage + preview) * stageSelection.stageButtonsOutside.Length + 1;

        // Example: with 6 buttons, page 1 and preview 1, firstId is 13 and the ids are 13 to 18; a
        // button is enabled when its id is at most lastStageAdded.
        for (int i = 0; i < stageSelection.stageButtonsOutside.Length; i++)
            stageSelection.stageButtonsOutside[i].SetId(i + firstId, i + firstId < lastStageAdded + 1);
    }

    #region .update
    void Update()
    {
        if (!stageSelection.container.activeSelf)
            return;

        if (_movingByDrag || _movingPages)
            return;

        if (Input.GetMouseButtonDown(0))
            mousePoint0 = Input.mousePosition.x;

        if (Input.GetMouseButton(0) && !_ignoreMouseButton)
        {
            mousePoint1 = Input.mousePosition.x;
            dist = mousePoint0 - mousePoint1;
            distAbs = Mathf.Abs(dist);

            if (distAbs > deltaMin)
            {
                if (distAbs > deltaMax)
                {
                    _ignoreMouseButton = true;

                    // processo também diferente de acordo com a posição do grupo inativo
                    // se o botão de mudar de página estiver inativo, o objeto tem que se mexer pelo método, não pelo mouse
                    if (dist > 0)
                    {
                        if (stageSelection.btMoveRight.interactable)
                            BtNextPage(true);
                        else
                        {
                            // A disabled arrow on this side means there is no page to go to, so
                            // the default group tweens back to 0, taking time in proportion to how
                            // far it was dragged.
                            float time = tweenDuration * (distAbs / buttonsGroupDistance);

                            _movingByDrag = true;

                            LeanTween.moveLocalX(stageSelection.rtDefaultButtons.gameObject, 0, time).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
                        }
                    }
                    else
                    {
                        if (stageSelection.btMoveLeft.interactable)
                            BtNextPage(false);
                        else
                        {
                            float time = tweenDuration * (distAbs / buttonsGroupDistance);

                            _movingByDrag = true;

                            LeanTween.moveLocalX(stageSelection.rtDefaultButtons.gameObject, 0, time).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
                        }
                    }

                    dist = distAbs = 0;
                }
                else
                {
                    // o distancia que o mouse se moveu positivamente (o grupo se move para esquerda)
                    if (dist > 0)
                    {
                        // Below deltaMax the default group follows the pointer one to one, and
                        // when a page exists on that side the outside group keeps
                        // buttonsGroupDistance from it: a drag of 100 with distance 800 puts it at
                        // 700.
                        stageSelection.rtDefaultButtons.anchoredPosition = Vector2.right * -dist;

                        // caso o botão de andar para a direita esteja inativo, o grupo outsideButtons não deve se mexer
                        if (stageSelection.btMoveRight.interactable)
                        {
                            // troca o id das labels do grupo fora da tela para a próxima página
                            if (stageSelection.rtOutsideButtons.anchoredPosition.x < 0)
                                SetButtonsId(1);

                            stageSelection.rtOutsideButtons.anchoredPosition = Vector2.right * (buttonsGroupDistance - dist);
                        }
                    }
                    else // o distancia que o mouse se moveu negativamente (o grupo se move para direita)
                    {
                        stageSelection.rtDefaultButtons.anchoredPosition = Vector2.right * -dist;

                        if (stageSelection.btMoveLeft.interactable)
                        {
                            // troca o id das labels do grupo fora da tela para a página anterior
                            if (stageSelection.rtOutsideButtons.anchoredPosition.x > 0)
                                SetButtonsId(-1);

                            stageSelection.rtOutsideButtons.anchoredPosition = Vector2.right * (-buttonsGroupDistance - dist);
                        }
                    }
                }
            }
        }
       
        if (Input.GetMouseButtonUp(0))
        {
            // A released drag between the two thresholds springs back: the default group returns
            // to 0 and the outside group to its off-screen slot on the side it came from, timed by
            // the distance dragged.
            if (!_ignoreMouseButton && distAbs < deltaMax && distAbs > deltaMin)
            {
                _movingByDrag = true;

                float time = tweenDuration * (distAbs / buttonsGroupDistance);

                LeanTween.moveLocalX(stageSelection.rtDefaultButtons.gameObject, 0, time).setEase(LeanTweenType.easeOutSine);
                LeanTween.moveLocalX(stageSelection.rtOutsideButtons.gameObject, dist > 0 ? _outStagePosition.x : -_outStagePosition.x, time).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
            }

            // Release always reopens input and clears the drag distance.
            _ignoreMouseButton = false;
            dist = distAbs = 0;
        }
       
    }
    #endregion
}
