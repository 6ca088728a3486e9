/*
 * Runs one mission scene. Awake gathers the shared controllers from GameController, starts music,
 * loads the color combinations and hides every mission holder. CarregaMissao then activates one
 * holder, spawns a character per spawn point with a distinct color combination, picks a target and
 * sets the timers for the chosen mode. Update turns frame time into phase seconds, fires the alert
 * once its countdown passes zero, and runs each mode's answer countdown. Player answers arrive in
 * DestacaPersonagem (directly or through BtSaida), which scores them into desempenhoFaseAtual and
 * may call FinalizaMissao to award points, unlock the next phase, save and open the result screen.
 * Every step branches on GameController.ModoDeJogoEscolhido.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using NorvaTia;

public class MissaoController : MonoBehaviour {
	public Personagem personagemPrefab;
	public MaletaPassageira maletaPrefab;

	public Camera mainCamera, feedbackCamera, destaqueCamera;

	public RectTransform btExitHolder, btExitReference;

	public CanvasGroup groupDica;
	
	public AudioClip[] acBG;
	public MissaoHolder[] missoesHolder;
	
	private TimeController _timeController;
	private FeedbackController _feedbackController;
	private UIController _uiController;
	private AudioController _audioController;
	private ResultadoController _resultadoController;
	
	private List<Personagem> _personagens;

	/// <summary>
	/// _alvoId indexes the target in _personagens; _saidaCorreta is the exit id the target left
	/// through, recorded by PersonagemSaiu.
	/// </summary>
	private int _alvoId, _saidaCorreta;
	/// <summary>
	/// _tempoRestante is the answer window, counted down only after the alert; _tempoParaAlertar
	/// counts down to the alert and, in the two suspect modes, is the whole mission time shown on
	/// screen.
	/// </summary>
	private float _tempoRestante, _tempoParaAlertar;
	/// <summary>
	/// _respondido locks out a second answer; _alertaDado flips once the alert countdown runs out;
	/// _todosSairam is set when every character has left.
	/// </summary>
	private bool _todosSairam, _respondido, _alertaDado;
	private GameObject _paredes, _saidas;
	private List<GameObject> _botoesLinha;
	private List<Button> _botoesSaida;
	/// <summary>
	/// Added to and removed from the target collider's z size by SetColisorAlvo, so grow and shrink
	/// calls must stay paired.
	/// </summary>
	private float _tamanhoColisorAlvo = 10;
	/// <summary>
	/// Holds the fraction of a second not yet added to desempenhoFaseAtual.tempoDeFase.
	/// </summary>
	private float _tempoDeFaseTemporario;

	private AudioSource _asBurburinho;

	/// <summary>
	/// One color combination per spawn, drawn without repeats from a copy of Cores.Combinacoes.
	/// </summary>
	private List<int[]> combinacoesAleatorias;
	private List<int[]> combinacoesRegulares;
	
	private DesempenhoDia desempenhoDia;
	private DesempenhoFase desempenhoFaseAtual;
	
	/// <summary>
	/// Null until the first CarregaMissao, which uses that to know whether a previous mission must
	/// be torn down.
	/// </summary>
	public MissaoHolder MissaoAtual { get; private set; }
	
	public CombinacoesCores Cores { get; private set; }
	
	public Transform personagensParent {get; private set;}
	
	public int contagemDePersonagens {get; private set;}
	
	
	
	void Awake() {
		_botoesLinha = new List<GameObject> ();
		
		_audioController = GameController.instance.audioController;
		_timeController = GameController.instance.timeController;
		_feedbackController = GameController.instance.feedbackController;
		_uiController = GameController.instance.uiController;
		_resultadoController = GameController.instance.resultadoController;
		
		_audioController.bgMainGame.clip = acBG[(int)(Random.value*acBG.Length)];
		_audioController.bgMainGame.Play ();
		
		// Orthographic sorting orders transparent objects by depth along the view axis; all three
		// cameras get it so they sort alike.
		mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
		feedbackCamera.transparencySortMode = TransparencySortMode.Orthographic;
		destaqueCamera.transparencySortMode = TransparencySortMode.Orthographic;
		
		GameController.instance.animationController.Init ();

		// Every spawned character is parented here, so destroying this object clears a whole
		// crowd.
		personagensParent = new GameObject("Personagens").GetComponent<Transform>();

		TextAsset txtAsset = Resources.Load("Data/CombinacoesCores", typeof(TextAsset)) as TextAsset;
		// Deserialized once per scene; CarregaMissao works on a copy of its combination list so
		// its removals leave this data intact.
		Cores = txtAsset.text.XmlDeserialize<CombinacoesCores>();
		
		for(int i=0; i<missoesHolder.Length; i++) {
			missoesHolder[i].gameObject.SetActive(false);
		}

		// When the mode was chosen before the scene loaded, the mission starts at once; otherwise
		// it waits for the public SetaModoDeJogo(int).
		if(GameController.missaoDefinida) {
			SetaModoDeJogo(GameController.ModoDeJogoEscolhido);
		}
	}
	
	void Update() {
		// While paused, neither the phase clock nor any countdown advances; CarregaMissao and
		// FinalizaMissao both pause time.
		if(_timeController.GamePaused) {
			return;
		}
		
		if(desempenhoFaseAtual!=null) {
			_tempoDeFaseTemporario += Time.deltaTime;
			// At 1.02 s the accumulator drops to 0.02 and tempoDeFase gains one whole second, so
			// fractions carry into the next second.
			if(_tempoDeFaseTemporario>1f) {
				_tempoDeFaseTemporario--;
				desempenhoFaseAtual.tempoDeFase ++;
			}
		}
				
		if(_tempoParaAlertar>0) {
			_tempoParaAlertar -= Time.deltaTime;
			
			// Fires only on the frame the countdown crosses zero; afterwards the value stays
			// negative and the outer check skips this block.
			if(_tempoParaAlertar<0) {
				_alertaDado = true;
				
				switch(GameController.ModoDeJogoEscolhido) {
					// Every character still present is told to flee; null entries are skipped.
					case ModoDeJogo.indiqueSaida:
						for(int i=0; i<_personagens.Count; i++) {
							if(_personagens[i] != null) {
								PersonagemMovimento pm = _personagens[i].GetComponent<PersonagemMovimento>();
								pm.Fugir();
							}
						}
						break;
					
					// The target's suitcase stops and every character freezes in place.
					case ModoDeJogo.maleta:
						MaletaPassageira mp =  _personagens[_alvoId].GetComponentInChildren<MaletaPassageira>();
						mp.FinishMoving();
						
						for(int i=0; i<_personagens.Count; i++) {
							_personagens[i].personagemMovimento.enabled = false;
							_personagens[i].personagemAnim.SetState(-1);
						}
							
						break;

					// A timeout here is always a loss, and the return skips the shared warning
					// below.
					case ModoDeJogo.encontreOsSuspeitos:
						_feedbackController.StartWarning(false, false);
						FinalizaMissao(false);
						return;
						
					case ModoDeJogo.todosSaoSuspeitos:
						// A win only if fewer than one suspect remains when time runs out; this
						// mode never finishes any other way.
						FinalizaMissao(contagemDePersonagens<1);						
						return;
				}
				
				// The first argument is true only in foqueNoPersonagem; indiqueSaida and maleta
				// also reach this call.
				_feedbackController.StartWarning(GameController.ModoDeJogoEscolhido == ModoDeJogo.foqueNoPersonagem, false);
			}
		}
		
		// In the first three modes the answer countdown starts only after the alert (in
		// indiqueSaida, also only after everyone has left); the suspect modes just display the
		// alert countdown.
		switch(GameController.ModoDeJogoEscolhido) {
			case ModoDeJogo.foqueNoPersonagem:
				if(_alertaDado) {
					_tempoRestante -= Time.deltaTime;
					_uiController.txtTempo.text = (int)_tempoRestante + " seg.";
					
					// On timeout, every highlight is cleared and only the target is highlighted to
					// reveal it before the loss.
					if(_tempoRestante<0 && _personagens[_alvoId] != null) {
						for(int i=0; i<_personagens.Count; i++) {
							if(_personagens[i] != null) {
								_personagens[i].Destaca(false);
							}
						}
						_personagens[_alvoId].Destaca(true);
						FinalizaMissao(false);
					}
				}
				break;
			case ModoDeJogo.indiqueSaida:
				if(_alertaDado && _todosSairam) {
					_tempoRestante -= Time.deltaTime;
					_uiController.txtTempo.text = (int)_tempoRestante + " seg.";
					
					if(_tempoRestante<0) {
						FinalizaMissao(false);
					}
				}
				break;
			
			case ModoDeJogo.maleta:
				if(_alertaDado) {
					_tempoRestante -= Time.deltaTime;
					_uiController.txtTempo.text = (int)_tempoRestante + " seg.";
					
					if(_tempoRestante<0 && _personagens[_alvoId] != null) {
						//se não foi acertado:
						for(int i=0; i<_personagens.Count; i++) {
							if(_personagens[i] != null) {
								_personagens[i].Destaca(false);
							}
						}
						_personagens[_alvoId].Destaca(true);
						FinalizaMissao(false);
					}
				}
				break;
			case ModoDeJogo.encontreOsSuspeitos:
				_uiController.txtTempo.text = (int)_tempoParaAlertar + " seg.";
				break;
			case ModoDeJogo.todosSaoSuspeitos:
				_uiController.txtTempo.text = (int)_tempoParaAlertar + " seg.";
				break;
		}
	}
	
		public void Sair() {
		GameController.voltandoDoJogo = true;
		// Flags the return for the menu and loads scene index 0; CarregaMissao also lands here
		// when asked for a mission past the last holder.
		Application.LoadLevel (0);
	}
	
	public void SetaModoDeJogo(int modo) {
		// The int is cast straight to the enum, e.g. 2 becomes maleta.
		SetaModoDeJogo( (ModoDeJogo) modo);
	}
	
	private void SetaModoDeJogo(ModoDeJogo modo) {
		// Stored globally first, because CarregaMissao and every later branch read
		// GameController.ModoDeJogoEscolhido.
		GameController.ModoDeJogoEscolhido = modo;
		CarregaMissao(GameController.faseEscolhidaId);
	}
	
	/// <summary>
	/// Counts departures against the crowd size; when the last character leaves, the exit buttons
	/// appear and the indiqueSaida countdown can start.
	/// </summary>
	public void PersonagemSaiu(Personagem p, int saidaId) {
		if(p.Id == _alvoId) {
			_saidaCorreta = saidaId;
		}
		
		contagemDePersonagens ++;
		if(contagemDePersonagens==_personagens.Count) {
			btExitHolder.gameObject.SetActive(true);
			_todosSairam = true;
		}
	}
	
	public void CarregaMissao(int missaoId) {
		// A negative id does nothing.
		if(missaoId<0) {
			return;
		}
		
		if(missaoId>= missoesHolder.Length) {
			Sair();
			return;
		}
		
		desempenhoDia = GameController.instance.desempenhoDia;
		
		// Each load, replays included, appends its own record to the current mode's list.
		desempenhoFaseAtual = new DesempenhoFase();
		desempenhoFaseAtual.faseId = missaoId;
		desempenhoDia.desempenhoJogo[(int)GameController.ModoDeJogoEscolhido].desempenhoFases.Add (desempenhoFaseAtual);
		
		_tempoDeFaseTemporario = 0;
		
		// Reloading hides the old holder and destroys the old crowd through its parent.
		if(MissaoAtual != null) {
			MissaoAtual.gameObject.SetActive(false);
			Destroy(personagensParent.gameObject);
			personagensParent = new GameObject("Personagens").GetComponent<Transform>();
		}
		
		MissaoAtual = missoesHolder[missaoId];
		MissaoAtual.gameObject.SetActive(true);
		
		contagemDePersonagens = 0;
		_todosSairam = _respondido = _alertaDado = false;
		
		_timeController.PauseTime();
		_tempoRestante = MissaoAtual.tempoParaClicar;
		
		_personagens = new List<Personagem>();


		
		// Null slots are dropped, so spawn indices below refer to this compacted list.
		List<Spawn> spawns = new List<Spawn>();
		for(int i=0; i<MissaoAtual.spawns.Length; i++) {
			if(MissaoAtual.spawns[i] != null) {
				spawns.Add(MissaoAtual.spawns[i]);
			}
		}
		
		// Drawn from valid spawns before spawning; characters receive Ids in spawn order, so this
		// index matches _personagens.
		_alvoId = (int)(Random.value*spawns.Count);
		
		// Noise level comes from the raw spawn array length, null slots included: under 20 weak,
		// 20 to 29 medium, 30 or more strong.
		if(MissaoAtual.spawns.Length<20) {
			_asBurburinho = _audioController.bgBurburinhoFraco;
		}
		else if (MissaoAtual.spawns.Length<30) {
			_asBurburinho = _audioController.bgBurburinhoMedio;
		}
		else {
			_asBurburinho = _audioController.bgBurburinhoForte;
		}
		_asBurburinho.Play();
		
		mainCamera.transform.position = Vector3.forward * MissaoAtual.camPosZ;
		// All three cameras share one projection; camSize times CameraAdjust becomes the
		// orthographic size or the field of view.
		destaqueCamera.orthographic = feedbackCamera.orthographic = mainCamera.orthographic = MissaoAtual.orthographic;
		if(MissaoAtual.orthographic) {
			destaqueCamera.orthographicSize = feedbackCamera.orthographicSize = mainCamera.orthographicSize = MissaoAtual.camSize * GameController.instance.CameraAdjust;			
		} else {
			destaqueCamera.fieldOfView = feedbackCamera.fieldOfView = mainCamera.fieldOfView = MissaoAtual.camSize * GameController.instance.CameraAdjust;
		}
		
		combinacoesAleatorias = new List<int[]>();

		//Cria combinações aleatorias a partir de uma lista especifica de combinações
		combinacoesRegulares = Cores.Combinacoes.XmlSerialize().XmlDeserialize< List<int[]> >();
		// The XML round trip above makes a deep copy, so RemoveAt never touches Cores; drawing
		// then removing gives each spawn a distinct combination, e.g. 3 spawns out of 10
		// combinations leave 7 unused.
		for(int i=0; i<spawns.Count; i++) {
			int indice =	Random.Range(0, combinacoesRegulares.Count);
			combinacoesAleatorias.Add(combinacoesRegulares[indice]);
			combinacoesRegulares.RemoveAt(indice);
		}
		
		for(int i=0; i<spawns.Count; i++) {
			spawns[i].gameObject.SetActive(false);
			
			if(i<combinacoesAleatorias.Count) {
				Personagem p =  Instantiate(personagemPrefab, spawns[i].transform.position, spawns[i].transform.rotation);
				int[] combinacao = combinacoesAleatorias[i];
				
				CharAnimation anim = p.GetComponent<CharAnimation>();
				// Body type is 0 to 3; types 0 and 1 pass true to the movement Init below.
				int bodyType = (int)(Random.value*4);
				anim.SetaTipoCorpo(bodyType);

				// Each combination holds four indices: head, shirt, pants and hair color, in that
				// order.
				p.Init(i, Cores.HeadColors[combinacao[0]], Cores.ShirtColors[combinacao[1]], Cores.PantsColor[combinacao[2]], Cores.HairColor[combinacao[3]]);
				
				PersonagemMovimento pm = p.GetComponent<PersonagemMovimento>();
				pm.Subindo = spawns[i].sobe;
				pm.Init(bodyType<2);
				
				if(GameController.ModoDeJogoEscolhido != ModoDeJogo.maleta) {
					pm.PegaMaleta(false);
				}
				
				float startVelocity = pm.Velocidade ;
				// The offset grows with spawn index and alternates sign: with 10 spawns, i=3 gets
				// +7.5 and i=4 gets -10, and the animation speed is scaled by new over old speed
				// to match.
				pm.Velocidade += i * (1f/spawns.Count) * (i%2 > 0 ? 1 : -1) * 25;
				anim.SetState(0, pm.Velocidade/startVelocity);
				
				pm.Fixo = spawns[i].fixo;
				
				p.transform.SetParent(personagensParent);
				
				pm.SetDefaultParent();
				
				p.name = "Pessoa " + i;
				// Id equals the list index, the same index DestacaPersonagem uses to reach a
				// character.
				p.Id = _personagens.Count;
				_personagens.Add(p);
			}
		}
						
		
		//Ajusta o colisor do alvo para ficar um pouco maior que o normal
		SetColisorAlvo();
		
		//Paredes laterais nas laterais da cena
		CreateWalls();
		

		
		groupDica.gameObject.SetActive(false);
		// Alpha is restored because BtDica fades this group to zero.
		groupDica.alpha = 1;
		
		//Tempo randomico para o alerta
		_tempoParaAlertar = MissaoAtual.tempoParaAlerta * Random.Range(0.75f, 1.25f);
		
		// maleta returns early, so the shared SetTarget call at the end is skipped for that mode.
		switch(GameController.ModoDeJogoEscolhido) {
			case ModoDeJogo.maleta:
				MaletaPassageira maleta = Instantiate(maletaPrefab);
				maleta.SetOwner(_personagens[_alvoId]);
		
				_uiController.ShowObjective();
				_uiController.SetMissionData();
				return;
			case ModoDeJogo.encontreOsSuspeitos:
				// 5 suspects plus one per 8 characters, e.g. 20 characters gives 5 + 2 = 7; the
				// alert time then becomes the base plus 3 s per suspect, replacing the random
				// value.
				contagemDePersonagens = 5 + (int)(_personagens.Count / 8f);
				
				_uiController.UpdateUI();
				
				_tempoParaAlertar = MissaoAtual.tempoParaAlerta + (3 * contagemDePersonagens);
				break;
			case ModoDeJogo.todosSaoSuspeitos:
				// 1 plus one per 7 characters, e.g. 20 gives 1 + 2 = 3, with 8 s of extra time per
				// suspect.
				contagemDePersonagens = 1 + (int)(_personagens.Count / 7f);
				
				_tempoParaAlertar = MissaoAtual.tempoParaAlerta + (8 * contagemDePersonagens);
				break;
			case ModoDeJogo.indiqueSaida:
				CreateExitButtons();
				
				groupDica.gameObject.SetActive(true);
				break;
			
			case ModoDeJogo.foqueNoPersonagem:
				groupDica.gameObject.SetActive(true);
				break;
		}
		
		_uiController.ShowObjective();
		_uiController.SetMissionData();
		_uiController.SetTarget(_personagens[_alvoId], true);
	}
	
	public void BtDica () {
		LeanTween.alpha(groupDica, 0, 0.5f);
		desempenhoFaseAtual.usouDica = true;
	}
	
	public void SetaAlvo(Personagem p) {
		// Shrinks the old target's collider before moving the index and enlarges the new one, so
		// only one collider stays enlarged.
		SetColisorAlvo(false);
		_alvoId = _personagens.IndexOf(p);
		SetColisorAlvo(true);
	}
	
	/// <summary>
	/// Button index equals exit id, since CreateExitButtons adds a left and a right button per
	/// floor. After every button is disabled, only the chosen one and the correct one are
	/// re-enabled and tinted at full alpha.
	/// </summary>
	public void BtSaida (int id) {
		for(int i=0; i<_botoesSaida.Count; i++) {
			 _botoesSaida[i].interactable = false;
		}
		
		if(id == _saidaCorreta) {
			Color c = _feedbackController.colorCorrect;
			c.a = 1;
			_botoesSaida[id].targetGraphic.color = c;
			_botoesSaida[id].interactable = true;
		} else {
			_botoesSaida[id].interactable = true;
			
			Color c = _feedbackController.colorAlert;
			c.a = 1;
			_botoesSaida[id].targetGraphic.color = c;
			
			_botoesSaida[_saidaCorreta].interactable = true;
			c = _feedbackController.colorCorrect;
			c.a = 1;
			_botoesSaida[_saidaCorreta].targetGraphic.color = c;
		}
		
		DestacaPersonagem(id);
	}
	
	public bool DestacaPersonagem (int id) {
		// Returns false once an answer is locked; the suspect modes, and indiqueSaida before
		// everyone has left, release the lock again so clicking can continue.
		if(_respondido) {
			return false;
		}
		_respondido = true;
		
		switch(GameController.ModoDeJogoEscolhido) {
			case ModoDeJogo.foqueNoPersonagem:
				// Picking the target before the alert still counts as wrong.
				bool right = _alertaDado && id == _alvoId;
				
				if(right) {
					desempenhoFaseAtual.acertos ++;
				} else {
					desempenhoFaseAtual.tentativasErradas ++;
				}
				
				_feedbackController.RightAnswer(right, _personagens[id].transform);
				
				for(int i=0; i<_personagens.Count; i++) {
					if(_personagens[i] != null) {
						_personagens[i].Destaca(false);
					}
				}
				
				// On a miss, both the picked character and the target stay highlighted.
				if(id != _alvoId && _personagens[_alvoId] != null) {
					_personagens[_alvoId].Destaca(true);
				}
				if(_personagens[id] != null) {
					_personagens[id].Destaca(true);
				}
				
				FinalizaMissao(right);
				break;
			
			case ModoDeJogo.indiqueSaida:
				// An answer given before everyone has left only adds a wrong try and keeps the
				// question open.
				if(_todosSairam) {
					if(id == _saidaCorreta) {
						desempenhoFaseAtual.acertos ++;
					} else {
						desempenhoFaseAtual.tentativasErradas ++;
					}
					
					FinalizaMissao(id == _saidaCorreta);
				} else {
					_respondido = false;
					
					desempenhoFaseAtual.tentativasErradas ++;
				}
				break;
					
			case ModoDeJogo.maleta:
				bool sucesso = _alertaDado && id == _alvoId;
				
				if(sucesso) {
					desempenhoFaseAtual.acertos ++;
				} else {
					desempenhoFaseAtual.tentativasErradas ++;
				}
				
				_feedbackController.RightAnswer(sucesso, _personagens[id].transform);
				
				for(int i=0; i<_personagens.Count; i++) {
					if(_personagens[i] != null) {
						_personagens[i].Destaca(false);
					}
				}
				
				if(id != _alvoId && _personagens[_alvoId] != null) {
					_personagens[_alvoId].Destaca(true);
				}
				if(_personagens[id] != null) {
					_personagens[id].Destaca(true);
				}
				
				FinalizaMissao(_alertaDado && id == _alvoId);
				break;
			
			case ModoDeJogo.encontreOsSuspeitos:
				_respondido = false;
				
				bool rightAnswer = id == _alvoId;
				
				if(rightAnswer) {
					desempenhoFaseAtual.acertos ++;
				} else {
					desempenhoFaseAtual.tentativasErradas ++;
				}

				_feedbackController.RightAnswer(rightAnswer, _personagens[id].transform);				
				
				if(rightAnswer) {
					contagemDePersonagens--;
					
					_uiController.UpdateUI();
					
					if(contagemDePersonagens>0) {
						int aux = _alvoId;
						SetColisorAlvo(false);
						// Re-rolls until the index differs from the last target; an earlier target
						// can be drawn again.
						while(aux == _alvoId) {
							_alvoId = (int)(Random.value*_personagens.Count);
						}
						SetColisorAlvo();
						
						_uiController.SetTarget(_personagens[_alvoId], false);
					} else {
						FinalizaMissao(true);
					}
				} 
				break;
			
			case ModoDeJogo.todosSaoSuspeitos:
				_respondido = false;
				
				bool acertou = id == _alvoId;
				
				if(acertou) {
					desempenhoFaseAtual.acertos ++;
				} else {
					desempenhoFaseAtual.tentativasErradas ++;
				}
				
				_feedbackController.RightAnswer(acertou, _personagens[id].transform);
				
				if(acertou) {
					contagemDePersonagens--;
					
					int aux = _alvoId;
					SetColisorAlvo(false);
					while(aux == _alvoId) {
						_alvoId = (int)(Random.value*_personagens.Count);
					}
					SetColisorAlvo();
										
					_uiController.SetTarget(_personagens[_alvoId], false);
				}
				break;
		}
		return true;
	}
	
	void FinalizaMissao(bool victory) {
		
		if(victory) {
			_audioController.Play(_audioController.asResultado);
			
			// 5 points per win while the day total is under 95, e.g. 90 becomes 95 and 95 stays at
			// 95.
			if(desempenhoDia.pontosTotal < 95) {
				desempenhoFaseAtual.pontos += 5;
				desempenhoDia.pontosTotal += 5;
			}
			
			//Libera a próxima fase, caso exista:
			DesempenhoJogoGeral dpg = GameController.currentPlayerData.desempenhoGeral[(int)GameController.ModoDeJogoEscolhido];
			// Only when a later holder exists: winning mission id 2 with 5 holders raises the
			// value to at least 4, and Max keeps any higher earlier unlock.
			if(missoesHolder.Length > MissaoAtual.id + 1) {
				dpg.ultimaFaseLiberada = Mathf.Max (dpg.ultimaFaseLiberada, MissaoAtual.id + 2);
			}
			
		}
		
		desempenhoFaseAtual.resultado = victory;
		// Set here too because timeouts arrive without passing through DestacaPersonagem.
		_respondido = true;
		
		GameController.instance.SavePlayerData(true);
		
		_asBurburinho.Stop();
		
		_timeController.PauseTime();
		
		for(int i=0; i<_personagens.Count; i++) {
			_personagens[i].personagemAnim.SetState(-1);
		}
		
		_resultadoController.Open(victory);
	}
	
	/// <summary>
	/// Rebuilds the exits for each indiqueSaida load: one UI row per floor center, placed at that
	/// floor's screen height, holding buttons with exit ids 2i and 2i+1.
	/// </summary>
	void CreateExitButtons () {
		if(_saidas) {
			Destroy(_saidas);
		}
		
		if(_botoesLinha != null && _botoesLinha.Count > 0) {
			for(int i=0; i<_botoesLinha.Count; i++) {
				Destroy(_botoesLinha[i].gameObject);
			}
		}
		
		_botoesLinha = new List<GameObject>();
		_botoesSaida = new List<Button>();
		
		GameObject saidas = new GameObject("Saidas");
		saidas.transform.parent = MissaoAtual.transform;
		
		int saidaId = 0;
		Vector3 spawnPos = MissaoAtual.spawns[0].transform.position;
		Vector3 escalaSaida = new Vector3(0.5f,1,3);
		for(int i=0; i<MissaoAtual.floorCenters.Length; i++) {
			RectTransform btClone = Instantiate(btExitReference);
			_botoesLinha.Add(btClone.gameObject);
			btClone.transform.SetParent(btExitHolder);
			btClone.transform.localScale = Vector3.one;
			btClone.sizeDelta = new Vector2(btExitHolder.sizeDelta.x, btClone.sizeDelta.y);
			btClone.anchoredPosition = Vector2.up *  mainCamera.WorldToScreenPoint(MissaoAtual.floorCenters[i].position).y;
			btClone.name = MissaoAtual.name + " Botoes " + i;
			
			spawnPos.y = MissaoAtual.floorCenters[i].position.y;
			spawnPos.x = MissaoAtual.floorCenters[i].position.x;
			
			BotaDeSaidaHolder bsHolder = btClone.GetComponent<BotaDeSaidaHolder>();
			bsHolder.btEsquerda.botaoId = saidaId;
			bsHolder.btDireita.botaoId = saidaId + 1;
			_botoesSaida.Add(bsHolder.btEsquerda.GetComponent<Button>());
			_botoesSaida.Add(bsHolder.btDireita.GetComponent<Button>());
						
			// Casts left, then right, from the floor center to the LimitWalls colliders that
			// CreateWalls makes earlier in the load, and puts an invisible exit trigger 2 units
			// past the hit. A miss makes no exit, but the id still advances so ids stay matched to
			// buttons.
			for(int j=0; j<2; j++) {
				RaycastHit hit;
				Vector3 raycastDirection = -MissaoAtual.floorCenters[i].right;
				
				// Even ids are left exits, odd ids right exits.
				bool saidaDireita = saidaId%2>0;
				
				if( saidaDireita ) {
					raycastDirection *= -1;
				}
								
				int mask = 1 << LayerMask.NameToLayer("LimitWalls");
				if (Physics.Raycast(spawnPos, raycastDirection, out hit, 100f, mask)) {
					GameObject saida = GameObject.CreatePrimitive(PrimitiveType.Cube);
					saida.name = "Saida " + saidaId;
					saida.transform.SetParent(saidas.transform);
					saida.transform.localScale = escalaSaida;
					saida.transform.position = hit.point + Vector3.right * (saidaDireita ? 1 : -1) * 2;
					saida.GetComponent<Renderer>().enabled = false;
					ColisorDeSaida cs = saida.AddComponent<ColisorDeSaida>();
					cs.SaidaId = saidaId;
				}
				saidaId++;
			}
		}

		// Stays hidden until PersonagemSaiu counts the last departure.
		btExitHolder.gameObject.SetActive(false);
		_saidas = saidas;
	}
	
	
	//Cria duas paredes para barrar qualquer pessoa que tenha descido da plataforma
	void CreateWalls () {
		// The left wall goes at the camera's left frustum plane (index 0), shifted one unit
		// further left and tilted to the camera's pitch; the right wall mirrors its local x and
		// yaw relative to the camera, which is their parent at that point.
		if(_paredes) {
			Destroy(_paredes);
		}
		
		GameObject[] ColisoresObj = new GameObject[2];
		GameObject paredes = new GameObject("Paredes Laterais");
		
		//Cria duas paredes, nas pontas laterais da cena.
		ColisoresObj[0] = CreateWall("Left_Wall", new Vector3(50, 1, 200));
		ColisoresObj[1] = CreateWall("Right_Wall", new Vector3(50, 1, 200));

		Plane[] p = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		ColisoresObj[0].transform.position = - p[0].normal * p[0].distance - Vector3.right;
		ColisoresObj[0].transform.rotation = Quaternion.FromToRotation(Vector3.up, p[0].normal);
		
		Vector3 rotEuler = ColisoresObj[0].transform.rotation.eulerAngles;
		rotEuler.x = Camera.main.transform.rotation.eulerAngles.x;
		ColisoresObj[0].transform.rotation = Quaternion.Euler(rotEuler);
		
		Vector3 localPos = ColisoresObj[0].transform.localPosition;
		localPos.x *= -1;
		ColisoresObj[1].transform.localPosition = localPos;
		
		rotEuler.y *= -1;
		ColisoresObj[1].transform.localRotation = Quaternion.Euler(rotEuler);
		
		
		// SetParent keeps each wall's world pose, but ties the walls' lifetime to the mission
		// holder.
		paredes.transform.SetParent(MissaoAtual.transform);
		
		ColisoresObj[0].transform.SetParent(paredes.transform);
		ColisoresObj[1].transform.SetParent(paredes.transform);
		_paredes = paredes;
	}

	//Cria colisores maiores no personagem para facilitar o click do mesmo, caso este seja o personagem alvo.
	public void SetColisorAlvo(bool aumentar = true) {
		// Adds or removes _tamanhoColisorAlvo on the z size of the target's click collider; two
		// grows without a shrink between them leave it larger.
		BoxCollider bc = _personagens[_alvoId].GetComponentInChildren<PersonagemOnMouseDown>().GetComponent<BoxCollider>();
		Vector3 s = bc.size;
		s.z += aumentar ? _tamanhoColisorAlvo : -_tamanhoColisorAlvo;
		bc.size = s;
	}

	/// <summary>
	/// Invisible trigger cube on the LimitWalls layer, centered on the main camera; the caller
	/// positions and reparents it.
	/// </summary>
	GameObject CreateWall(string name, Vector3 scale) {
		GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
		wall.name = name;
		wall.transform.rotation = Quaternion.identity;
		wall.transform.localScale = scale;
		wall.transform.parent = Camera.main.transform;
		wall.transform.localPosition = Vector3.zero;
		wall.layer = LayerMask.NameToLayer("LimitWalls");
		wall.GetComponent<Collider>().isTrigger = true; 
		wall.GetComponent<Renderer>().enabled = false;
		wall.AddComponent<ColisorLateral>();
		
		return wall;
	}
}
