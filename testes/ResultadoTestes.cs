/*
 * These tests drive the game through its menus, finish focus-on-character missions and check three
 * things: the result screen, the PlayerData saved in PlayerPrefs, and the records on the test
 * server. The helpers from TesteDoJogo share several things: the server field, the PlayerPrefs
 * folder and the game's static fields. The base constructor resets all of them before each test.
 * Several tests log in first, then call Jogar with logar false so they do not log in a second
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvaTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// O fim da missão, a tela de resultado e os dados do jogador (J21, J22; LoadRemote e a semana).
public class ResultadoTestes : TesteDoJogo
{
    /// <summary>
    /// Wins the current phase. It presses start, waits for the countdown to show 3, then clicks the
    /// suspect that Alvo matches to the HUD photo. A mission must already be loaded.
    /// </summary>
    static void GanharFoque()
    {
        Clicar("Iniciar");
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtCounting: 3")));
        Clicar(Alvo().name);
    }

    [Fact]
    public void J21_FimDaMissaoRegistraSalvaEMostraASemana()
    {
        IniciarServidor();
        LogarNoServidor();
        Jogar(ModoDeJogo.foqueNoPersonagem, 0, false);
        GanharFoque();
        Assert.Contains("txtResultado: Fase Concluida!", Tela);

        var dados = Salvo("1234567");
        var fase = Hoje(dados).desempenhoJogo[0].desempenhoFases.Single();
        // Winning phase 0 is expected to give today 5 points and to set the last unlocked phase to
        // 2.
        Assert.Equal(5, Hoje(dados).pontosTotal);
        Assert.Equal(2, dados.desempenhoGeral[0].ultimaFaseLiberada);
        Assert.True(fase.resultado);
        Assert.Equal(1, fase.acertos);
        Assert.Equal(0, fase.tentativasErradas);
        // The phase time is checked against a range, not an exact value.
        Assert.InRange(fase.tempoDeFase, 3, 7);
        // The last record the server holds for this player must contain the successful result.
        Assert.Contains("<resultado>true</resultado>", servidor.Registros["1234567"].Last());

        var holder = Exemplo.Achar("Tela de Resultado").GetComponent<ResultadoHolder>();
        // The day entries are indexed by DayOfWeek, so on a Wednesday the current-day text is
        // txtDiasDaSemana[3].
        Assert.Same(holder.txtDiasDaSemana[(int)DateTime.Now.DayOfWeek], holder.txtDiaDaSemanaAtual);
        Assert.Equal(holder.colorDiaAtual, holder.txtDiaDaSemanaAtual.color);
        // The chart positions are read only after this extra time has run.
        Rodar(2.6f);
        var pontos = holder.chartPoints.pontos;
        Assert.Equal(7, pontos.Count);
        // On a Wednesday, point 3 is expected at (300, 10). Every other point must have y 0, which
        // the sum on the next line checks.
        Assert.Equal(new Vector2(100 * (int)DateTime.Today.DayOfWeek, 10), (Vector2)pontos[(int)DateTime.Today.DayOfWeek].rectTransform.anchoredPosition);
        Assert.Equal(0, pontos.Where((p, i) => i != (int)DateTime.Today.DayOfWeek).Sum(p => p.rectTransform.anchoredPosition.y));
    }

    [Fact]
    public void PontosNoLimiteENaUltimaFaseNadaMuda()
    {
        // Visitor data is stored under 0000000 with 95 points and the last phase already unlocked.
        // Winning the final phase then leaves the total and the unlock unchanged, and the phase
        // records 0 points.
        var salvo = new PlayerData();
        Hoje(salvo).pontosTotal = 95;
        salvo.desempenhoGeral[0].ultimaFaseLiberada = Niveis.MaxFases;
        Salvar("0000000", salvo);
        LogarVisitante();
        Jogar(ModoDeJogo.foqueNoPersonagem, Niveis.MaxFases - 1, false);
        GanharFoque();
        Assert.Contains("txtResultado: Fase Concluida!", Tela);
        Assert.Equal(95, Hoje(Salvo("0000000")).pontosTotal);
        Assert.Equal(Niveis.MaxFases, Salvo("0000000").desempenhoGeral[0].ultimaFaseLiberada);
        Assert.Equal(0, Hoje(Salvo("0000000")).desempenhoJogo[0].desempenhoFases.Single().pontos);
    }

    [Fact]
    public void J22_BotoesDoResultado()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        Clicar("Iniciar");
        // With the seed fixed in Recomecar, the first character is not the target, so this click
        // loses and the button offers a retry.
        Clicar(Personagens()[0].name);
        Assert.Contains("txtBtProxima: Tentar Novamente", Tela);
        Clicar("Proxima");
        Assert.Contains("txtMissao: Foque no Personagem | Fase 1", Tela);
        Assert.DoesNotContain("txtResultado", Tela);

        GanharFoque();
        Assert.Contains("txtBtProxima: Próxima Fase", Tela);
        Clicar("Proxima");
        Assert.Contains("txtMissao: Foque no Personagem | Fase 2", Tela);

        Clicar("Iniciar");
        Clicar(Personagens()[0].name);
        Clicar("Jogos");
        // The Jogos button goes back to level 0, where five check marks are expected.
        Assert.Equal(0, Host.loadedLevel);
        Assert.Contains("txtTitle: Seleção de Jogo", Tela);
        Assert.Equal(5, Host.Objects().Count(g => g.GetComponent<CheckMarkHolder>() != null));

        Jogar(ModoDeJogo.foqueNoPersonagem, Niveis.MaxFases - 1, false);
        GanharFoque();
        // After the last phase, Proxima returns to level 0 and shows phase A1.
        Clicar("Proxima");
        Assert.Equal(0, Host.loadedLevel);
        Assert.Contains("Fase A1/Numero: 1", Tela);

        Jogar(ModoDeJogo.foqueNoPersonagem, 0, false);
        Clicar("Iniciar");
        Clicar(Personagens()[0].name);
        Clicar("Fases");
        Assert.Contains("txtTitle: Foque no Personagem", Tela);
        Assert.Contains("Fase A1/Numero: 1", Tela);
    }

    /// <summary>
    /// A positive horas makes the data newer than now. For example, Dados(10, 1) is saved one hour
    /// ahead.
    /// </summary>
    static PlayerData Dados(int pontos, double horas)
    {
        var d = new PlayerData("1234567");
        Hoje(d).pontosTotal = pontos;
        d.saveDate = DateTime.Now.AddHours(horas);
        return d;
    }

    // LoadRemote: o mais novo entre o servidor e o local vence, e o outro lado é atualizado.
    [Fact]
    public void LoginEscolheOsDadosMaisNovos()
    {
        IniciarServidor();
        // In the first case the server copy is one hour ahead and the local copy one hour behind,
        // so the server's 10 points win. A missing side takes the other side's value, and when
        // both are missing the result is 0.
        var casos = new (PlayerData servidor, PlayerData local, int pontos)[]
        {
            (Dados(10, 1), Dados(20, -1), 10),
            (Dados(10, -1), Dados(20, 1), 20),
            (Dados(10, 0), null, 10),
            (null, Dados(20, 0), 20),
            (null, null, 0),
        };
        foreach (var caso in casos)
        {
            // Each case restarts the game, empties the server and uses a new PlayerPrefs folder,
            // so no case sees data from an earlier one.
            Recomecar();
            servidor.Registros.Clear();
            if (caso.servidor != null) servidor.Registros["1234567"] = new List<string> { caso.servidor.XmlSerialize() };
            PastaNova();
            if (caso.local != null) Salvar("1234567", caso.local);
            LogarNoServidor();
            Assert.Contains("txtUser: Usuário: 1234567", Tela);
            Assert.Equal(caso.pontos, Hoje(GameController.currentPlayerData).pontosTotal);
            // The server must end with exactly one record, holding the winning points.
            Assert.Equal(caso.pontos, Hoje(servidor.Registros["1234567"].Single().XmlDeserialize<PlayerData>()).pontosTotal);
            Assert.Equal(caso.pontos, Hoje(Salvo("1234567")).pontosTotal);
        }
    }

    // VerificaRegistoSemana: dados de uma semana passada ganham as datas desta e um registro novo no servidor.
    [Fact]
    public void SemanaNovaPedeRegistroNovo()
    {
        IniciarServidor();
        // The save is 200 hours old, and its day dates are moved back seven more days, into a past
        // week.
        var antigo = Dados(30, -200);
        foreach (var dia in antigo.desempenhoDia) dia.dateTime = dia.dateTime.AddDays(-7);
        servidor.Registros["1234567"] = new List<string> { antigo.XmlSerialize() };
        LogarNoServidor();
        Assert.Contains("txtUser: Usuário: 1234567", Tela);
        // The old record stays, and a new one is added dated today.
        Assert.Equal(2, servidor.Registros["1234567"].Count);
        var novo = servidor.Registros["1234567"].Last().XmlDeserialize<PlayerData>();
        Assert.Equal(DateTime.Today, Hoje(novo).dateTime);

        Recomecar();
        Salvar("0000000", antigo);
        LogarVisitante();
        Assert.Equal(DateTime.Today, Hoje(GameController.currentPlayerData).dateTime);
    }
}
