using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Nível 1: a missão, a multidão e os cinco modos (J12 a J20, J23).
public class Nivel1Testes : TesteDoJogo
{
    [Fact]
    public void J12_InicioDaMissao()
    {
        Jogar(ModoDeJogo.indiqueSaida);
        var pessoas = Personagens();
        // The five characters start 30 units apart from -60 to 60, each with a different colour
        // set, and at least one is fixed in place.
        Assert.Equal(new[] { -60f, -30f, 0f, 30f, 60f }, pessoas.Select(p => p.transform.position.x));
        Assert.Equal(5, pessoas.Select(p => string.Join("/", p.colorsDefault)).Distinct().Count());
        Assert.Contains(pessoas, p => p.personagemMovimento.Fixo);
        // Each body animator override maps the ANM_Default_3 slot to a clip whose name is built
        // from that character's TipoCorpo.
        Assert.All(pessoas, p => Assert.Equal("ANM_Personagem_" + p.personagemAnim.TipoCorpo + "_Anm_3_0",
            ((AnimatorOverrideController)p.personagemAnim.anmCorpoFundo.runtimeAnimatorController)["ANM_Default_3"].name));
        // The walls sit just beyond the outermost characters, 80 to 82 units from the centre, the
        // same bounds the crowd test keeps everyone inside.
        Assert.InRange(Exemplo.Achar("Left_Wall").transform.position.x, -82, -80);
        Assert.InRange(Exemplo.Achar("Right_Wall").transform.position.x, 80, 82);
        // The exit buttons exist but their parent stays hidden at start; the central portrait is
        // tinted with the target's second default colour.
        Assert.NotNull(Exemplo.Achar("Missao 1 Botoes 0").GetComponent<BotaDeSaidaHolder>());
        Assert.False(Exemplo.Achar("Botoes de Saida").activeSelf);
        Assert.Contains("clique no botão próximo à saída utilizada pelo suspeito abaixo", Tela);
        var central = Exemplo.Achar("imgPersonagemCentral").GetComponent<Image>();
        Assert.Equal(Alvo().colorsDefault[1], central.material.GetColor("_ColorGC"));

        // Nobody moves before Iniciar, even after a second; half a second after it the leftmost
        // character has moved right while the fixed one is still at x 0.
        Rodar(1);
        Assert.Equal(-60f, pessoas[0].transform.position.x);
        Clicar("Iniciar");
        Rodar(0.5f);
        Assert.True(pessoas[0].transform.position.x > -60);
        Assert.Equal(0f, pessoas.Single(p => p.personagemMovimento.Fixo).transform.position.x);
    }

    [Fact]
    public void J13_MultidaoAndaViraEMudaDeAndar()
    {
        Jogar(ModoDeJogo.encontreOsSuspeitos, 1);
        Clicar("Iniciar");
        var pessoas = Personagens();
        var elevador = Exemplo.Achar("Elevador").GetComponent<Elevador>();
        var andarInicial = pessoas.Select(p => p.transform.position.y).ToList();
        var estados = new HashSet<Elevador.State>();
        bool virou = false, mudouDeAndar = false, naEscada = false, noElevador = false;
        // Over 450 frames the loop records each elevator state and whether anyone turned, moved
        // more than 24 units vertically, or stood between floors (y between -14 and 9) on the
        // stairs side (x below 0) or inside the elevator cabin.
        for (int f = 0; f < 30 * 15; f++)
        {
            // Facing is read from transform.right before the frame, so a change of sign in its x
            // afterwards counts as a turn.
            var direcao = pessoas.Select(p => p.transform.right.x > 0).ToList();
            Rodar(Exemplo.Quadro);
            estados.Add(elevador.estadoElevador);
            Assert.All(pessoas, p => Assert.InRange(p.transform.position.x, -82, 82));
            virou |= pessoas.Where((p, i) => direcao[i] != p.transform.right.x > 0).Any();
            mudouDeAndar |= pessoas.Where((p, i) => Math.Abs(p.transform.position.y - andarInicial[i]) > 24).Any();
            var entreAndares = pessoas.Where(p => p.transform.position.y > -14 && p.transform.position.y < 9).ToList();
            naEscada |= entreAndares.Any(p => p.transform.position.x < 0);
            noElevador |= entreAndares.Any(p => p.transform.parent == elevador.cabine);
        }
        Assert.True(virou);
        Assert.True(mudouDeAndar);
        Assert.True(naEscada);
        Assert.True(noElevador);
        // Every elevator state seen must be one of the four listed; Superset does not require each
        // of them to appear.
        Assert.Superset(new HashSet<Elevador.State> { Elevador.State.seraChamado, Elevador.State.aguardandoEntrar, Elevador.State.levando, Elevador.State.chamado }, estados);
    }

    [Fact]
    public void J14_FoqueNoPersonagemGanhaComOAlvoDepoisDoAlerta()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        Clicar("Iniciar");
        // The target only counts once the alert countdown shows 3; clicking it then wins within
        // 0.1 seconds.
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtCounting: 3")));
        Clicar(Alvo().name);
        Rodar(0.1f);
        Assert.Contains("txtResultado: Fase Concluida!", Tela);
    }

    [Fact]
    public void FoqueNoPersonagemPerde()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        Clicar("Iniciar");
        // Three ways to lose: clicking the target before the countdown, clicking another character
        // after it, and waiting for the result, after which only the target is on the Destaque
        // layer and a late click changes nothing.
        Clicar(Alvo().name);
        Assert.Contains("txtResultado: Tente Novamente...", Tela);

        Clicar("Proxima");
        Clicar("Iniciar");
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtCounting: 3")));
        Clicar(Personagens().First(p => p != Alvo()).name);
        Assert.Contains("txtResultado: Tente Novamente...", Tela);

        Clicar("Proxima");
        Clicar("Iniciar");
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtResultado")));
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
        Assert.Equal(LayerMask.NameToLayer("Destaque"), Alvo().gameObject.layer);
        Assert.All(Personagens().Where(p => p != Alvo()), p => Assert.NotEqual(LayerMask.NameToLayer("Destaque"), p.gameObject.layer));
        Clicar(Alvo().name);
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
    }

    // Roda até todos saírem, seguindo o alvo: devolve o lado por onde ele saiu.
    static string SaidaDoAlvo()
    {
        // The target is taken before the run, and once the exit buttons show, its final x decides
        // the side: below 0 is left.
        var alvo = Alvo();
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("Saida Esquerda")));
        return alvo.transform.position.x < 0 ? "Saida Esquerda" : "Saida Direita";
    }

    [Fact]
    public void J15_IndiqueASaidaGanhaComASaidaDoAlvo()
    {
        Jogar(ModoDeJogo.indiqueSaida);
        Clicar("Iniciar");
        // Exit buttons are not shown right after Iniciar; after the right one is clicked every
        // character is in the Fugindo state.
        Assert.DoesNotContain("Saida Esquerda", Tela);
        Clicar(SaidaDoAlvo());
        Assert.Contains("txtResultado: Fase Concluida!", Tela);
        Assert.All(Personagens(), p => Assert.True(p.personagemMovimento.Fugindo));
    }

    [Fact]
    public void IndiqueASaidaPerdeComOutraSaida()
    {
        Jogar(ModoDeJogo.indiqueSaida, 1);
        Clicar("Iniciar");
        // Clicking a character gives no result in this mode; the exit buttons come in two rows,
        // chosen by the target's height: row 1 above y 0, row 0 otherwise.
        Clicar(Personagens()[0].name);
        Assert.DoesNotContain("txtResultado", Tela);
        string certa = SaidaDoAlvo(), errada = certa == "Saida Esquerda" ? "Saida Direita" : "Saida Esquerda";
        string linha = "Missao 2 Botoes " + (Alvo().transform.position.y > 0 ? 1 : 0) + "/";
        Clicar(linha + errada);
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
        // Two wrong tries end up on the latest level entry of game 1, after the character click
        // and the wrong exit.
        Assert.Equal(2, Hoje(GameController.currentPlayerData).desempenhoJogo[1].desempenhoFases.Last().tentativasErradas);
    }

    /// <summary>
    /// Finds the single object holding a MaletaPassageira and returns the Personagem on its parent,
    /// the one carrying the briefcase.
    /// </summary>
    static Personagem ComAMaleta() { return Host.Objects().Single(g => g.GetComponent<MaletaPassageira>() != null).transform.parent.GetComponent<Personagem>(); }

    [Fact]
    public void J16_RecupereAMaletaGanhaComQuemAEstaSegurando()
    {
        Jogar(ModoDeJogo.maleta);
        Assert.Contains("txtExplicacao: Acompanhe a maleta", Tela);
        Clicar("Iniciar");
        // Guesses are made once the first character's movement component is switched off, which
        // RodarAte waits for.
        Assert.True(Exemplo.RodarAte(() => !Personagens()[0].personagemMovimento.enabled));
        Clicar(ComAMaleta().name);
        Assert.Contains("txtResultado: Fase Concluida!", Tela);
    }

    [Fact]
    public void RecupereAMaletaPerde()
    {
        Jogar(ModoDeJogo.maleta);
        Clicar("Iniciar");
        Assert.True(Exemplo.RodarAte(() => !Personagens()[0].personagemMovimento.enabled));
        Clicar(Personagens().First(p => p != ComAMaleta()).name);
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
    }

    [Fact]
    public void AMaletaPassaAQuemPodePegar()
    {
        Jogar(ModoDeJogo.maleta);
        var pessoas = Personagens();
        Personagem dono = ComAMaleta(), outro = pessoas.First(p => p != dono), fugindo = pessoas.Last(p => p != dono && p != outro);
        // The carrier's click box has a z depth of 10.5, and the new carrier has it after the
        // handover.
        Assert.Equal(10.5f, dono.GetComponentInChildren<PersonagemOnMouseDown>().GetComponent<BoxCollider>().size.z);
        // Putting another character on the carrier for one frame passes the briefcase, and the
        // second sprite part switches on for the new carrier and off for the old one.
        outro.transform.position = dono.transform.position;
        Rodar(Exemplo.Quadro);
        Assert.Same(outro, ComAMaleta());
        Assert.True(outro.personagemAnim.sprPartes[1].enabled);
        Assert.False(dono.personagemAnim.sprPartes[1].enabled);
        Assert.Equal(10.5f, outro.GetComponentInChildren<PersonagemOnMouseDown>().GetComponent<BoxCollider>().size.z);

        // The old carrier is moved 40 units away for a frame, then put back on top together with a
        // character made to flee; the briefcase still stays with the current carrier.
        dono.transform.position += Vector3.up * 40;
        Rodar(Exemplo.Quadro);
        dono.transform.position = outro.transform.position;
        fugindo.personagemMovimento.Fugir();
        fugindo.transform.position = outro.transform.position;
        Rodar(Exemplo.Quadro);
        Assert.Same(outro, ComAMaleta());
    }

    [Fact]
    public void J17_EncontreOsSuspeitos()
    {
        Jogar(ModoDeJogo.encontreOsSuspeitos);
        Clicar("Iniciar");
        Assert.Contains("txtObjRest: 5", Tela);
        // Five suspects must be found: each right click lowers the counter by one and Alvo() moves
        // to a different character, and the fifth right click wins.
        for (int falta = 4; falta > 0; falta--)
        {
            var alvo = Alvo();
            Clicar(alvo.name);
            Assert.Contains("txtObjRest: " + falta, Tela);
            Assert.NotSame(alvo, Alvo());
        }
        Clicar(Alvo().name);
        Assert.Contains("txtResultado: Fase Concluida!", Tela);
    }

    [Fact]
    public void EncontreOsSuspeitosPerdeQuandoOTempoAcaba()
    {
        Jogar(ModoDeJogo.encontreOsSuspeitos);
        Clicar("Iniciar");
        // A wrong click leaves the counter at 5, and when time runs out the level is lost.
        Clicar(Personagens().First(p => p != Alvo()).name);
        Assert.Contains("txtObjRest: 5", Tela);
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtResultado")));
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
    }

    [Fact]
    public void J18_TodosSaoSuspeitos()
    {
        Jogar(ModoDeJogo.todosSaoSuspeitos);
        Assert.Contains("(Mínimo: 1)", Tela);
        Clicar("Iniciar");
        // The briefing shows a minimum of 1; one right click gives no result yet, and the level
        // ends by itself as a win.
        Clicar(Alvo().name);
        Assert.DoesNotContain("txtResultado", Tela);
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtResultado")));
        Assert.Contains("txtResultado: Fase Concluida!", Tela);

        Clicar("Fases");
        // Back at the level list the mode is played again at level 0 with false passed, and with
        // no click at all it is lost.
        Jogar(ModoDeJogo.todosSaoSuspeitos, 0, false);
        Clicar("Iniciar");
        Assert.True(Exemplo.RodarAte(() => Tela.Contains("txtResultado")));
        Assert.Contains("txtResultado: Tente Novamente...", Tela);
    }

    [Fact]
    public void J19_DicaEscondidaFicaRegistrada()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        Assert.Contains("txtDica", Tela);
        // Hiding the hint takes about half a second, and the win afterwards stores usouDica as
        // true on the single level entry of game 0 in the local save.
        Clicar("Esconder Dica");
        Rodar(0.6f);
        Assert.DoesNotContain("txtDica", Tela);
        Clicar("Iniciar");
        Clicar(Alvo().name);
        Assert.True(Hoje(Salvo("0000000")).desempenhoJogo[0].desempenhoFases.Single().usouDica);
    }

    [Fact]
    public void J20_PausaParaEContinua()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        Clicar("Iniciar");
        var pessoa = Personagens()[0].transform;
        Clicar("Pausar");
        // While paused the character's x stays the same for a second; after Continuar it changes
        // within half a second, and Sair returns to scene 0 with the level list shown.
        float x = pessoa.position.x;
        Rodar(1);
        Assert.Equal(x, pessoa.position.x);
        Assert.Contains("Continuar, Sair", Tela);
        Clicar("Continuar");
        Rodar(0.5f);
        Assert.NotEqual(x, pessoa.position.x);
        Clicar("Pausar");
        Clicar("Sair");
        Assert.Equal(0, Host.loadedLevel);
        Assert.Contains("Fase A1/Numero: 1", Tela);
    }

    [Fact]
    public void J23_TempoDeJogo()
    {
        Jogar(ModoDeJogo.foqueNoPersonagem);
        // Three seconds of play raise the total play time by 2 to 4 and the level time by 2 to 3.
        int antes = Hoje(GameController.currentPlayerData).tempoDeJogoTotal;
        Clicar("Iniciar");
        Rodar(3);
        Assert.InRange(Hoje(GameController.currentPlayerData).tempoDeJogoTotal - antes, 2, 4);
        Assert.InRange(Hoje(GameController.currentPlayerData).desempenhoJogo[0].desempenhoFases.Single().tempoDeFase, 2, 3);
    }
}
