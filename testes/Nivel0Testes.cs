/*
 * Drives the menu scene through the TesteDoJogo helpers: Rodar advances simulated time, Clicar and
 * Exemplo click, type and drag, and Tela is a text listing of what is on screen that the
 * assertions search. The tests cover the login screen (input locked during the intro, field-length
 * warnings, the guest account, a local test server and its failure replies), the update prompt,
 * logoff, the options menu, the game carousel and the paged level list, ending with loading a
 * level. Most tests log in first with LogarVisitante or LogarNoServidor.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Nível 0: login, menu do jogo e seleção de fases (J1 a J11).
public class Nivel0Testes : TesteDoJogo
{
    [Fact]
    public void J1_LoginAbreEDestravaNoFimDaIntro()
    {
        // Before the intro ends the guest button and the enrollment field both refuse input, so
        // Clicar and Digitar return false; after 2.1 seconds the login buttons are listed and
        // typing works.
        Assert.False(Exemplo.Clicar("Visitante"));
        Assert.False(Exemplo.Digitar("Matricula", "1234567"));
        Rodar(2.1f);
        Assert.Contains("botões: Entrar, Visitante", Tela);
        Assert.True(Exemplo.Digitar("Matricula", "1234567"));
    }

    [Fact]
    public void J2_VisitanteEntraComOsDadosSalvos()
    {
        // Data saved beforehand under the guest id 0000000 is what the guest login loads, so the
        // unlocked level 3 must come back in currentPlayerData.
        var salvo = new PlayerData();
        salvo.desempenhoGeral[0].ultimaFaseLiberada = 3;
        Salvar("0000000", salvo);
        LogarVisitante();
        Assert.Contains("txtUser: Usuário: Visitante", Tela);
        Assert.Equal(3, GameController.currentPlayerData.desempenhoGeral[0].ultimaFaseLiberada);
    }

    [Fact]
    public void J3_ChecagensDoLoginEOVisitanteDigitado()
    {
        Rodar(2.1f);
        // The enrollment code must have exactly seven characters and the password at least six;
        // six and five characters each trip their own warning, and closing it brings the login
        // buttons back.
        Exemplo.Digitar("Matricula", "123456");
        Exemplo.Digitar("Senha", "senha123");
        Clicar("Entrar");
        Assert.Contains("O código de matrícula precisa ter sete caracteres", Tela);
        Clicar("Fechar Aviso");
        Assert.Contains("botões: Entrar, Visitante", Tela);
        Exemplo.Digitar("Matricula", "1234567");
        Exemplo.Digitar("Senha", "12345");
        Clicar("Entrar");
        Assert.Contains("A senha precisa ter ao menos seis caracteres", Tela);
        Clicar("Fechar Aviso");

        // Sem dados salvos, o visitante digitado ganha dados novos.
        Exemplo.Digitar("Matricula", "Visitante");
        // The password is typed in a different case from the code, and the logoff test types both
        // in lower case; both spellings log in as the guest with id 0000000 and, with nothing
        // saved, level 1 unlocked.
        Exemplo.Digitar("Senha", "VISITANTE");
        Clicar("Entrar");
        Rodar(0.6f);
        Assert.Contains("txtUser: Usuário: Visitante", Tela);
        Assert.Equal("0000000", GameController.currentPlayerData.id);
        Assert.Equal(1, GameController.currentPlayerData.desempenhoGeral[0].ultimaFaseLiberada);
    }

    [Fact]
    public void J4_LoginNoServidorSincronizaEAbreOMenu()
    {
        // A successful server login shows the menu without the update prompt, stores the profile
        // locally under 1234567 and leaves exactly one record for that id on the server.
        IniciarServidor();
        LogarNoServidor();
        Assert.Contains("txtUser: Usuário: 1234567", Tela);
        Assert.DoesNotContain("Versão Disponível", Tela);
        Assert.Equal("1234567", Salvo("1234567").id);
        Assert.Single(servidor.Registros["1234567"]);
    }

    [Fact]
    public void AsRespostasDoLogin()
    {
        IniciarServidor();
        // A wrong password gets the mismatch reply; with the server then stopped, the retry shows
        // a countdown from 5 while testing the connection and after 5.5 seconds in total shows the
        // connection failure text.
        LogarNoServidor("errada1");
        Assert.Contains("txtAvisoFalha: Falha ao realizar login. Código e senha não conferem.", Tela);
        Assert.Contains("botões: Fechar Aviso", Tela);

        PararServidor();
        Clicar("Fechar Aviso");
        Exemplo.Digitar("Senha", "senha123");
        Clicar("Entrar");
        Rodar(1);
        Assert.Contains("txtAvisoFalha: Testando Conexão... (5)", Tela);
        Rodar(4.5f);
        Assert.Contains("txtAvisoFalha: Falha ao realizar login. Verifique sua conexão com a internet", Tela);
    }

    [Fact]
    public void J5_VersaoDesatualizada()
    {
        // The server reports version 5 while the app is version 1, so the prompt lists both;
        // Atualizar opens the update page through Application.OpenURL, which the Host logs, and
        // Depois dismisses the prompt.
        IniciarServidor(appId: 5);
        LogarNoServidor();
        Assert.Contains("txtVersaoAtual: Versão Atual: 1", Tela);
        Assert.Contains("txtVersaoNova: Versão Disponível: 5", Tela);
        Clicar("Atualizar");
        Assert.Contains("Application.OpenURL: http://portal.example/loa/OsSuspeitos", Host.log);
        Clicar("Depois");
        Assert.DoesNotContain("Versão Disponível", Tela);
    }

    [Fact]
    public void J6_LogoffSalvaEnviaEVoltaAoLogin()
    {
        IniciarServidor();
        LogarNoServidor();
        // Points set through Hoje before logoff must reach both the local save and the last record
        // sent to the server, and the login screen returns with the menu and user label gone.
        Hoje(GameController.currentPlayerData).pontosTotal = 35;
        Clicar("Opcoes");
        Clicar("Logoff");
        Rodar(1.1f);
        Assert.Contains("botões: Entrar, Visitante", Tela);
        Assert.DoesNotContain("Jogar", Tela);
        Assert.DoesNotContain("txtUser", Tela);
        Assert.Equal(35, Hoje(Salvo("1234567")).pontosTotal);
        Assert.Contains("<pontosTotal>35</pontosTotal>", servidor.Registros["1234567"].Last());
        Assert.False(PlayerPrefs.HasKey(""));

        // Depois do logoff, o visitante digitado entra sem o servidor.
        Exemplo.Digitar("Matricula", "visitante");
        Exemplo.Digitar("Senha", "visitante");
        Clicar("Entrar");
        Rodar(0.6f);
        Assert.Contains("txtUser: Usuário: Visitante", Tela);
    }

    [Fact]
    public void J7_MenuSuperior()
    {
        LogarVisitante();
        Clicar("Opcoes");
        // Som toggles AudioListener.volume between 0 and 1 and swaps the button sprite to match;
        // the sprite name is how the state is read here.
        Clicar("Som");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("Som Desligado", Exemplo.Achar("Som").GetComponent<Image>().sprite.name);
        Clicar("Som");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("Som Ligado", Exemplo.Achar("Som").GetComponent<Image>().sprite.name);

        // The credits panel takes about a second to open and to close, and while it shows, Logoff
        // is no longer listed.
        Clicar("Creditos");
        Rodar(1.1f);
        Assert.Contains("txtCreditos: Os Suspeitos", Tela);
        Assert.DoesNotContain("Logoff", Tela);
        Clicar("Fechar Creditos");
        Rodar(1.1f);
        Assert.DoesNotContain("txtCreditos", Tela);

        Clicar("Opcoes");
        Clicar("Fechar Opcoes");
        Assert.DoesNotContain("Logoff", Tela);
    }

    [Fact]
    public void J8_CarrosselDeJogos()
    {
        var salvo = new PlayerData();
        // One level record added to game 1 turns its check mark green; the mark of the game on
        // display is white, so mark 0 is white at start and mark 1 turns white once the carousel
        // reaches it.
        Hoje(salvo).desempenhoJogo[1].desempenhoFases.Add(new DesempenhoFase());
        Salvar("0000000", salvo);
        LogarVisitante();
        Assert.Equal(Color.white, Marca(0));
        Assert.Equal(Color.green, Marca(1));
        Assert.NotEqual(Color.green, Marca(2));
        // The preview picture changes by itself: after 2.1 seconds the first print is replaced by
        // the second.
        Assert.Equal("Foque no Personagem 1", Exemplo.Achar("imgGameplayPrint").GetComponent<Image>().sprite.name);
        Rodar(2.1f);
        Assert.Equal("Foque no Personagem 2", Exemplo.Achar("imgGameplayPrint").GetComponent<Image>().sprite.name);

        Clicar("Proximo Jogo");
        Rodar(0.6f);
        Assert.Contains("txtGameplayName: Indique a Saída", Tela);
        Assert.Equal(Color.white, Marca(1));
        Clicar("Jogo Anterior");
        Rodar(0.6f);
        Assert.Contains("txtGameplayName: Foque no Personagem", Tela);
        Clicar("Jogo Anterior");
        Rodar(0.6f);
        Assert.Contains("txtGameplayName: Todos são suspeitos", Tela);

        // A drag from x 900 to 300 moves the carousel forward one game, while a drag of only 100
        // units, 700 to 600, leaves it where it was.
        Exemplo.Arrastar(900, 300);
        Assert.Contains("txtGameplayName: Foque no Personagem", Tela);
        Assert.DoesNotContain("Todos são suspeitos", Tela);
        Exemplo.Arrastar(700, 600);
        Assert.Contains("txtGameplayName: Foque no Personagem", Tela);
    }

    /// <summary>
    /// Reads the background colour of the check mark with index i in the carousel.
    /// </summary>
    static Color Marca(int i) { return Exemplo.Achar("CheckMark_" + i).GetComponent<CheckMarkHolder>().imgBackground.color; }

    [Fact]
    public void J9_JogarAbreAsFasesDoModo()
    {
        LogarVisitante();
        Clicar("Proximo Jogo");
        Rodar(0.6f);
        // Jogar opens the level list of the selected game, and the user label there shows the id
        // 0000000 instead of the name shown in the menu.
        Clicar("Jogar");
        Assert.Contains("txtTitle: Indique a Saída", Tela);
        Assert.Contains("txtUser: Usuário: 0000000", Tela);
        Assert.DoesNotContain("txtGameplayName", Tela);
    }

    [Fact]
    public void J10_PaginasDeFases()
    {
        var salvo = new PlayerData();
        // With level 6 unlocked the first page lists four clickable levels and the second two; the
        // second page's items are named B1 onward but show numbers from 5, and B4 shows 8, so each
        // page has four slots.
        salvo.desempenhoGeral[0].ultimaFaseLiberada = 6;
        Salvar("0000000", salvo);
        LogarVisitante();
        Clicar("Jogar");
        Assert.Contains("botões: Opcoes, Fase A1, Fase A2, Fase A3, Fase A4, Proximas Fases, Voltar", Tela);
        Clicar("Proximas Fases");
        Rodar(0.6f);
        Assert.Contains("Fase B1/Numero: 5", Tela);
        Assert.Contains("botões: Opcoes, Fase B1, Fase B2, Fases Anteriores, Proximas Fases, Voltar", Tela);
        // Dragging right, 300 to 900, goes back a page, and dragging left goes forward again.
        Exemplo.Arrastar(300, 900);
        Assert.Contains("Fase A1/Numero: 1", Tela);
        Assert.DoesNotContain("Fase B1/Numero: 5", Tela);
        Exemplo.Arrastar(900, 300);
        Assert.Contains("Fase B4/Numero: 8", Tela);
        Clicar("Voltar");
        Assert.Contains("txtTitle: Seleção de Jogo", Tela);
        // reaberta, volta à primeira página: sem página anterior
        Clicar("Jogar");
        // On reopening, the B slots hold the first page, so B1 shows level 1.
        Assert.Contains("Fase B1/Numero: 1", Tela);
        Assert.DoesNotContain("Fases Anteriores", Tela);
    }

    [Fact]
    public void J11_EscolherFaseCarregaOJogo()
    {
        LogarVisitante();
        Clicar("Jogar");
        Assert.Contains("botões: Opcoes, Fase A1, Proximas Fases, Voltar", Tela);
        // Kept so the fade of the menu music can be checked while the level loads.
        var musica = GameController.instance.audioController.bgMenu;
        // soltar sobre a fase depois de arrastar para a direita não a escolhe
        Input.Set(new Vector2(300, 360), true);
        // Input.Set sets the pointer position and button state that the next Host.Frame reads; the
        // press moves 100 units right before the release.
        Host.Frame(Exemplo.Quadro);
        Input.Set(new Vector2(400, 360), true);
        Host.Frame(Exemplo.Quadro);
        Input.Set(new Vector2(400, 360), false);
        Clicar("Fase A1");
        // The click right after that drag is ignored as well: 1.2 seconds later nothing is
        // loading, and only the next click shows Carregando.
        Rodar(1.2f);
        Assert.DoesNotContain("Carregando", Tela);
        Clicar("Fase A1");
        Assert.Contains("txtCarregando: Carregando...", Tela);
        Rodar(0.5f);
        // Half a second into loading the menu music is mid fade, strictly between silent and full;
        // by 1.1 seconds scene 1 is loaded, and a second later the mission text names the game and
        // level.
        Assert.InRange(musica.volume, 0.01f, 0.99f);
        Rodar(0.6f);
        Assert.Equal(1, Host.loadedLevel);
        Rodar(1);
        Assert.Contains("txtMissao: Foque no Personagem | Fase 1", Tela);
    }
}
