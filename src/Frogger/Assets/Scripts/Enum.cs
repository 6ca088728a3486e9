/// <summary>
/// Game modes; each value's integer also indexes per-mode performance records.
/// </summary>
public enum ModoDeJogo {
	foqueNoPersonagem,
	indiqueSaida,
	maleta,
	encontreOsSuspeitos,
	todosSaoSuspeitos
}
