/*
 * Runs a carousel menu for choosing a game mode, paged with the arrow buttons or a horizontal
 * mouse drag, and starts the chosen mode. Two image holders take turns: holderImageDefault is the
 * page on screen, and holderImageOutside waits off to one side holding a neighbouring mode. After
 * a completed page change the two references are swapped, so "default" always names the visible
 * page. Init runs once, from Awake or Open, before anything else. Update, BtNextGameplay, BtPlay
 * and FinishMovingPages all share the drag fields and the moving flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuController : MonoBehaviour {

	public ContainerGameplaySelection uiContainer;
	public ContainerMenuSuperior menuSuperior;
	public RectTransform rtCreditos;

	public float checkMarksDistance;
	public float changeImageDelay;
	public float imageGameplayDistance;
	public float tweenDuration;
	/// <summary>
	/// Drag thresholds in screen pixels of horizontal mouse travel: up to deltaMin a press still
	/// counts as a tap, between the two the page follows the pointer, and beyond deltaMax the drag
	/// commits to a page change.
	/// </summary>
	public float deltaMin;
	public float deltaMax;
	public Color cmInactiveColor;
	public Color cmActiveColor;
    public Color cmInactivePlayedColor;
	public GameplayMenuHolder[] gameplays;

    /// <summary>
    /// _movingPages is set while a page-change tween runs, _movingByDrag while a drag snap-back
    /// runs; either one makes Update ignore input until FinishMovingPages clears them.
    /// </summary>
    bool _movingPages;
    /// <summary>
    /// Set once a drag has committed, so the rest of the same press does nothing; cleared on
    /// release, or in FinishMovingPages if the button is already up.
    /// </summary>
    bool _ignoreMouseButton;
    bool _movingByDrag;
    bool _wasInitialized;
    float _changeImageTimer;
    /// <summary>
    /// mousePoint0 is the x where the press began and mousePoint1 the current x; dist is their
    /// difference, positive when dragging left.
    /// </summary>
    float mousePoint0, mousePoint1;
    float dist, distAbs;
    int _numberOfGameplays;
    int _currentGameplay;
    int _currentGameplayImage;
    Vector2 _outStagePosition;
    CheckMarkHolder[] _checkMarks;
    Action _finishMovingPages;
    StageSelectionController _stageSelection;
    AudioController _audioController;

    /// <summary>
    /// One flag per mode, true when today's performance data has any stage entries; picks the
    /// check-mark colour for modes that are not selected.
    /// </summary>
    public bool[] _modoDeJogoJogados;

    void Awake()
    {
        if (!_wasInitialized) Init();
    }

    public void Init()
    {
        _wasInitialized = true;
        _stageSelection = GameController.instance.stageSelectionController;
        _audioController = GameController.instance.audioController;
        // The credits panel is sized to the screen and parked one screen height above it;
        // OpenCreditos and CloseCreditos slide it between there and zero.
        rtCreditos.sizeDelta = new Vector2(Screen.width, Screen.height);
        rtCreditos.anchoredPosition = Vector2.up * Screen.height;
        // Fixed at five modes, so gameplays and desempenhoJogo need at least five entries or the
        // loops below index past their ends.
        _numberOfGameplays = 5;
        _outStagePosition = Vector2.right * imageGameplayDistance;
        // Cached once so every tween completion calls the same delegate.
        _finishMovingPages = () => FinishMovingPages();
        menuSuperior.logoffDelegate += Close;
        menuSuperior.changeSoundDelegate = _audioController.ChangeAudioEnable;
        _currentGameplay = (int)GameController.ModoDeJogoEscolhido;
        _checkMarks = new CheckMarkHolder[_numberOfGameplays];
        CheckMarkHolder cmPrefab = Resources.Load("ArtsContents/Prefabs/Menu/PRF_CheckMark_Menu", typeof(CheckMarkHolder)) as CheckMarkHolder;
        // Centres the marks around zero: with five marks 5/2 is 2, so at spacing 40 they sit at
        // -80, -40, 0, 40 and 80.
        Vector2 cmPosition = -Vector2.right * checkMarksDistance * (_numberOfGameplays / 2);
        Vector2 cmIncrease = Vector2.right * checkMarksDistance;
        for (int i = 0; i < _numberOfGameplays; i++)
        {
            CheckMarkHolder newCM = GameObject.Instantiate(cmPrefab);
            newCM.name = "CheckMark_" + i;
            newCM.transform.SetParent(uiContainer.rtCheckMarksContainer);
            newCM.transform.localScale = Vector3.one;
            newCM.rtHolder.anchoredPosition = cmPosition + cmIncrease * i;
            newCM.Init(i, cmInactiveColor, false);
            _checkMarks[i] = newCM;
        }
        // The stored mode enum is cast to an index, so its value has to lie between 0 and 4.
        _checkMarks[_currentGameplay].SetBgColor(cmActiveColor);
        uiContainer.holderImageDefault.txtGameplayName.text = gameplays[_currentGameplay].name;
		uiContainer.holderImageDefault.txtGameplayDescription.text = gameplays[_currentGameplay].description;
        // Stages the outside holder one page to the right with the next mode, wrapping past the
        // last to index 0, ready for a leftward drag or a "next" press.
        uiContainer.holderImageOutside.rtGameplay.anchoredPosition = _outStagePosition;
		int nextGameplayIndex = _currentGameplay + 1;
		if (nextGameplayIndex > gameplays.Length - 1) nextGameplayIndex = 0;
		uiContainer.holderImageOutside.txtGameplayName.text = gameplays[nextGameplayIndex].name;
		uiContainer.holderImageOutside.txtGameplayDescription.text = gameplays[nextGameplayIndex].description;
		uiContainer.holderImageOutside.imgGameplayPrint.sprite = gameplays[nextGameplayIndex].images[0];
	}

	public void Open()
	{
		if (!_wasInitialized) Init();
		uiContainer.container.SetActive(true);
        // The screenshot cycle in Update restarts from the first image each time the menu opens.
        _currentGameplayImage = 0;
        _changeImageTimer = 0f;
        menuSuperior.goContainer.SetActive(true);
        menuSuperior.txtTitle.text = "Seleção de Jogo";
        if (String.IsNullOrEmpty(Login.IdSessao)) menuSuperior.txtUser.text = "Usuário: Visitante";
        else menuSuperior.txtUser.text = "Usuário: " + Login.IdUsuario;
        uiContainer.holderImageDefault.imgGameplayPrint.sprite = gameplays[_currentGameplay].images[0];
        _modoDeJogoJogados = new bool[_numberOfGameplays];
		for (int i = 0; i < _modoDeJogoJogados.Length; i++)
        {
			// Recomputed on every Open so newly played modes are reflected; the selected mode is
			// recoloured as active afterwards so it overrides this.
			_modoDeJogoJogados[i] = GameController.instance.desempenhoDia.desempenhoJogo[i].desempenhoFases.Count > 0;
            _checkMarks[i].SetBgColor(_modoDeJogoJogados[i] ? cmInactivePlayedColor : cmInactiveColor);
        }
        _checkMarks[_currentGameplay].SetBgColor(cmActiveColor);
    }

    public void Close()
    {
        uiContainer.container.SetActive(false);
    }

    public void FinishMovingPages()
    {
        // A drag snap-back leaves the visible page in place, so only a real page change swaps the
        // holders.
        if(!_movingByDrag)
        {
            GameplayImageHolder holder = uiContainer.holderImageDefault;
            uiContainer.holderImageDefault = uiContainer.holderImageOutside;
            uiContainer.holderImageOutside = holder;
        }
        _movingPages = _movingByDrag = false;
        // If the button is still held when the tween ends, input stays ignored until release, so
        // one long drag cannot page twice.
        if (!Input.GetMouseButton(0)) _ignoreMouseButton = false;
        uiContainer.btMoveLeft.interactable = true;
        uiContainer.btMoveRight.interactable = true;
        // Rebasing both points on the current pointer stops a held press from producing a jump in
        // dist on the next frame.
        mousePoint1 = mousePoint0 = Input.mousePosition.x;
    }

	public void BtNextGameplay(bool next)
	{
		Vector2 newPos = Vector2.zero;
        float tweenTime = tweenDuration;
		_movingPages = true;
        // The mode being left drops back to its played or unplayed colour before the index moves.
        _checkMarks[_currentGameplay].SetBgColor(_modoDeJogoJogados[_currentGameplay] ? cmInactivePlayedColor : cmInactiveColor);
        if (next)
        {
            newPos = _outStagePosition;
            _currentGameplay++;
            if (_currentGameplay > _numberOfGameplays - 1) _currentGameplay = 0;
        } else {
            newPos = -_outStagePosition;
            _currentGameplay --;
            if (_currentGameplay < 0) _currentGameplay = _numberOfGameplays - 1;
        }
        _currentGameplayImage = 0;
        _changeImageTimer = 0f;
        // Called from a committed drag, the outside page is already partly in view, so only the
        // remaining fraction is animated: tweenDuration 0.5, distAbs 200 and page distance 800
        // give 0.5 * (1 - 0.25) = 0.375 s.
        if(distAbs > deltaMax)
        {
            tweenTime = tweenDuration * (1f - distAbs / imageGameplayDistance);
        }
        else
        {
            // For a button press the outside holder is first moved to the side the new page enters
            // from and filled with the new mode.
            uiContainer.holderImageOutside.rtGameplay.anchoredPosition = newPos;
            uiContainer.holderImageOutside.txtGameplayName.text = gameplays[_currentGameplay].name;
            uiContainer.holderImageOutside.txtGameplayDescription.text = gameplays[_currentGameplay].description;
            uiContainer.holderImageOutside.imgGameplayPrint.sprite = gameplays[_currentGameplay].images[0];
        }
        // The visible page leaves toward the opposite side while the incoming one slides to centre
        // and fades in; only the second tween calls FinishMovingPages.
        LeanTween.moveLocalX(uiContainer.holderImageDefault.rtGameplay.gameObject, -newPos.x, tweenTime).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(uiContainer.holderImageOutside.rtGameplay.gameObject, 0f, tweenTime).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
		LeanTween.alpha(uiContainer.holderImageDefault.canvasGroup, 0f, tweenTime);
		LeanTween.alpha(uiContainer.holderImageOutside.canvasGroup, 1f, tweenTime);
		uiContainer.btMoveLeft.interactable = false;
		uiContainer.btMoveRight.interactable = false;
		_checkMarks[_currentGameplay].SetBgColor(cmActiveColor);
        // Clearing the drag distance keeps a later BtPlay or tween-time calculation from using the
        // old value.
        dist = distAbs = 0f;
    }

    public void BtPlay()
    {
        // A release after a drag beyond deltaMin, or during any animation or ignored press, is not
        // treated as a click on Play.
        if (distAbs > deltaMin || _movingPages || _movingByDrag || _ignoreMouseButton) return;
        Close();
        GameController.ModoDeJogoEscolhido = (ModoDeJogo)_currentGameplay;
        _stageSelection.Open();
		_audioController.Play(_audioController.asSelecaoJogo);
    }

    public void OpenCreditos()
    {
        LeanTween.move(rtCreditos, Vector3.zero, 1f).setEase(LeanTweenType.easeOutQuad);
    }

    public void CloseCreditos()
    {
        LeanTween.move(rtCreditos, Vector2.up * Screen.height, 1f).setEase(LeanTweenType.easeInQuad);
    }

    void Update()
    {
        // Drag input and the screenshot cycle both pause while a tween runs, because of the early
        // returns here.
        if (!uiContainer.container.activeSelf) return;
        if (_movingByDrag || _movingPages) return;
        if (Input.GetMouseButtonDown(0))
        {
            mousePoint0 = Input.mousePosition.x;
        }
        if (Input.GetMouseButton(0) && !_ignoreMouseButton)
        {
            mousePoint1 = Input.mousePosition.x;
            // Measured from the press start: dragging from x 500 to 380 gives dist 120, a leftward
            // drag toward the next mode.
            dist = mousePoint0 - mousePoint1;
            distAbs = Mathf.Abs(dist);
            if (distAbs > deltaMin)
            {
                if(distAbs > deltaMax)
                {
                    _ignoreMouseButton = true;
                    if (dist > 0f)
                    {
                        // When the arrow buttons are disabled, the visible page is tweened back to
                        // centre instead of paging, and _movingByDrag keeps the holders from being
                        // swapped.
                        if (uiContainer.btMoveRight.interactable)
                        {
                            BtNextGameplay(true);
                        }
                        else
                        {
                            float tweenTime = tweenDuration * (distAbs / imageGameplayDistance);
                            _movingByDrag = true;
                            LeanTween.moveLocalX(uiContainer.holderImageDefault.rtGameplay.gameObject, 0f, tweenTime).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
                        }
                    }
                    else
                    {
                        if (uiContainer.btMoveLeft.interactable)
                        {
                            BtNextGameplay(false);
                        }
                        else
                        {
                            float tweenTime = tweenDuration * (distAbs / imageGameplayDistance);
                            _movingByDrag = true;
                            LeanTween.moveLocalX(uiContainer.holderImageDefault.rtGameplay.gameObject, 0f, tweenTime).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
                        }
                    }
                    dist = distAbs = 0f;
                }
                else
                {
                    if (dist > 0f)
                    {
                        // The visible page follows the pointer and fades in proportion: with dist
                        // 100 and page distance 800 it sits at -100 with alpha 0.875.
                        uiContainer.holderImageDefault.rtGameplay.anchoredPosition = Vector2.right * -dist;
                        uiContainer.holderImageDefault.canvasGroup.alpha = 1f - distAbs / imageGameplayDistance;
                        // If the outside holder was last staged on the left, it is moved to the
                        // right and refilled with the next mode (wrapping) before it follows the
                        // drag.
                        if (uiContainer.holderImageOutside.rtGameplay.anchoredPosition.x < 0f)
                        {
                            int nextGameplayIndex = _currentGameplay + 1 < _numberOfGameplays ? _currentGameplay + 1 : 0;
                            uiContainer.holderImageOutside.rtGameplay.anchoredPosition = _outStagePosition;
                            uiContainer.holderImageOutside.txtGameplayName.text = gameplays[nextGameplayIndex].name;
                            uiContainer.holderImageOutside.txtGameplayDescription.text = gameplays[nextGameplayIndex].description;
                            uiContainer.holderImageOutside.imgGameplayPrint.sprite = gameplays[nextGameplayIndex].images[0];
                        }
                        // The incoming page keeps one page width away from the visible one: 800 -
                        // 100 puts it at 700 with alpha 0.125.
                        uiContainer.holderImageOutside.rtGameplay.anchoredPosition = Vector2.right * (imageGameplayDistance - dist);
                        uiContainer.holderImageOutside.canvasGroup.alpha = distAbs / imageGameplayDistance;
                    }
                    else
                    {
                        uiContainer.holderImageDefault.rtGameplay.anchoredPosition = Vector2.right * -dist;
                        uiContainer.holderImageDefault.canvasGroup.alpha = 1f - distAbs / imageGameplayDistance;
                        if (uiContainer.holderImageOutside.rtGameplay.anchoredPosition.x > 0f)
                        {
                            // Mirror of the leftward case: the previous mode, wrapping from 0 to
                            // the last, is staged on the left.
                            int nextGameplayIndex = _currentGameplay > 0 ? _currentGameplay - 1 : _numberOfGameplays - 1;
                            uiContainer.holderImageOutside.rtGameplay.anchoredPosition = -_outStagePosition;
                            uiContainer.holderImageOutside.txtGameplayName.text = gameplays[nextGameplayIndex].name;
                            uiContainer.holderImageOutside.txtGameplayDescription.text = gameplays[nextGameplayIndex].description;
                            uiContainer.holderImageOutside.imgGameplayPrint.sprite = gameplays[nextGameplayIndex].images[0];
                        }
                        uiContainer.holderImageOutside.rtGameplay.anchoredPosition = Vector2.right * (-imageGameplayDistance - dist);
                        uiContainer.holderImageOutside.canvasGroup.alpha = distAbs / imageGameplayDistance;
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!_ignoreMouseButton)
            {
                // Releasing between the thresholds snaps back: the visible page returns to centre
                // and the outside page to its staged side, timed by how far it was dragged.
                if (distAbs < deltaMax && distAbs > deltaMin)
                {
                    _movingByDrag = true;
                    float tweenTime = tweenDuration * (distAbs / imageGameplayDistance);
                    LeanTween.moveLocalX(uiContainer.holderImageDefault.rtGameplay.gameObject, 0f, tweenTime).setEase(LeanTweenType.easeOutSine);
                    LeanTween.moveLocalX(uiContainer.holderImageOutside.rtGameplay.gameObject, (dist > 0f) ? _outStagePosition.x : -_outStagePosition.x, tweenTime).setEase(LeanTweenType.easeOutSine).setOnComplete(_finishMovingPages);
                    LeanTween.alpha(uiContainer.holderImageDefault.canvasGroup, 1f, tweenTime);
                    LeanTween.alpha(uiContainer.holderImageOutside.canvasGroup, 0f, tweenTime);
                }
            }
            // Every release clears the ignore flag and the distance, so the next press starts
            // fresh.
            _ignoreMouseButton = false;
            dist = distAbs = 0f;
        }
		// Screenshots rotate only for modes with more than one image, advancing every
		// changeImageDelay seconds and wrapping back to the first.
		if (gameplays[_currentGameplay].images.Length > 1)
		{
			_changeImageTimer += Time.deltaTime;
			if (_changeImageTimer > changeImageDelay)
			{
				_changeImageTimer = 0f;
				_currentGameplayImage++;
				if (_currentGameplayImage > gameplays[_currentGameplay].images.Length - 1) _currentGameplayImage = 0;
				uiContainer.holderImageDefault.imgGameplayPrint.sprite = gameplays[_currentGameplay].images[_currentGameplayImage];
            }
        }
    }
}
