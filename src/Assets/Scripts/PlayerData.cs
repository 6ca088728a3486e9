/*
 * Serializable player save record: an id, a save date, per-mode progress and a per-weekday
 * performance log. Both constructors call FirstInit, which builds five general entries (ModoDeJogo
 * values 0 to 4) and seven day entries indexed by DayOfWeek, each holding five per-mode phase
 * lists. SetarSemana then stamps each day with its date in the current week.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class PlayerData
{
    public string id;
    public DateTime saveDate;
    
    public DesempenhoJogoGeral[] desempenhoGeral;
    public DesempenhoDia[] desempenhoDia;

	public PlayerData()
	{
        id = "0000000";
        FirstInit();
	}

    public PlayerData(string playerId)
    {
        id = playerId;
        FirstInit();
    }

    void FirstInit()
    {
        desempenhoGeral = new DesempenhoJogoGeral[5];
        
        for (int i = 0; i < desempenhoGeral.Length; i++)
                 desempenhoGeral[i] = new DesempenhoJogoGeral() { jogo = (ModoDeJogo)i };

        desempenhoDia = new DesempenhoDia[7];

        for(int i = 0; i < desempenhoDia.Length; i++)
        {
            desempenhoDia[i] = new DesempenhoDia() { diaDaSemana = (DayOfWeek)i, desempenhoJogo = new DesempenhoJogoDia[5] };

            for (int j = 0; j < desempenhoDia[i].desempenhoJogo.Length; j++)
                desempenhoDia[i].desempenhoJogo[j] = new DesempenhoJogoDia() { jogo = (ModoDeJogo)j, desempenhoFases = new List<DesempenhoFase>() };

        }

        SetarSemana();

    }

    /// <summary>
    /// Maps each weekday to its date in the week that contains today, with Sunday as day 0: if
    /// today is Wednesday (3), the Monday entry (1) gets today minus 2 days and the Saturday entry
    /// (6) gets today plus 3.
    /// </summary>
    public void SetarSemana()
    {

		for(int i = 0; i < desempenhoDia.Length; i++)
            desempenhoDia[i].dateTime = DateTime.Today.AddDays((int)desempenhoDia[i].diaDaSemana - (int)DateTime.Today.DayOfWeek);

    }

    
}

[Serializable]
public class DesempenhoJogoGeral
{
    public ModoDeJogo jogo;
    /// <summary>
    /// Stage ids start at 1, so a fresh record has only the first stage unlocked in the stage menu.
    /// </summary>
    public int ultimaFaseLiberada = 1;
}

[Serializable]
public class DesempenhoDia
{
    public DayOfWeek diaDaSemana;

    public DateTime dateTime;

    public int pontosTotal;
    public int tempoDeJogoTotal;

    public DesempenhoJogoDia[] desempenhoJogo;

}

[Serializable]
public class DesempenhoJogoDia
{	
	public ModoDeJogo jogo;
    public List<DesempenhoFase> desempenhoFases;

}

[Serializable]
public class DesempenhoFase
{
    public int faseId;
    public int pontos;
    public int tempoDeFase;
    public int acertos;
    public int tentativasErradas;
    public bool resultado;
    public bool usouDica;

}
