using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using NorvaTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Cada teste joga pelo exemplo, a partir do nível 0, com PlayerPrefs numa pasta sua; quem fala com o servidor
// sobe o servidor stand-in numa porta livre. Sem servidor, o proxy aponta para uma porta fechada.
public abstract class TesteDoJogo : IDisposable
{
    protected Servidor servidor;
    WebApplication _app;

    protected TesteDoJogo()
    {
        Debug.Echo = false;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        PastaNova();
        Recomecar();
    }

    // PlayerPrefs numa pasta nova, só deste teste.
    protected static void PastaNova() { PlayerPrefs.folder = Path.Combine(Path.GetTempPath(), "suspeitos-" + Guid.NewGuid()); }

    // Reabre o jogo: as estáticas do jogo voltam ao início e o nível 0 é carregado.
    protected static void Recomecar()
    {
        foreach (var f in typeof(GameController).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                     .Where(f => f.Name.Contains("k__BackingField")))
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        PlayerPrefs.folder = PlayerPrefs.folder;
        UnityEngine.Random.InitState(7);
        Exemplo.Iniciar();
    }

    protected void IniciarServidor(int appId = 1)
    {
        servidor = new Servidor(appId);
        _app = servidor.Iniciar(0);
        HttpClient.DefaultProxy = new WebProxy(_app.Urls.First());
    }

    protected void PararServidor()
    {
        _app?.StopAsync().Wait();
        _app = null;
    }

    // Nenhuma mensagem do jogo pode ter lançado uma exceção.
    public void Dispose()
    {
        PararServidor();
        Assert.Empty(Host.errors);
    }

    protected static string Tela { get { return Exemplo.Tela(); } }
    protected static void Rodar(float segundos) { Exemplo.Rodar(segundos); }
    protected static void Clicar(string nome) { Assert.True(Exemplo.Clicar(nome), "clicar " + nome + "\n" + Tela); }

    protected static void LogarVisitante()
    {
        Rodar(2.1f);
        Clicar("Visitante");
        Rodar(0.6f);
    }

    protected static void LogarNoServidor(string senha = "senha123")
    {
        Rodar(2.1f);
        Exemplo.Digitar("Matricula", "1234567");
        Exemplo.Digitar("Senha", senha);
        Clicar("Entrar");
        Rodar(0.6f);
    }

    // Entra numa fase como a escolha de uma fase faz: as estáticas e o nível 1.
    protected static void Jogar(ModoDeJogo modo, int fase = 0, bool logar = true)
    {
        if (logar) LogarVisitante();
        GameController.ModoDeJogoEscolhido = modo;
        GameController.faseEscolhidaId = fase;
        GameController.missaoDefinida = true;
        Application.LoadLevel(1);
        Rodar(1.6f);
    }

    protected static void Salvar(string id, PlayerData dados)
    {
        PlayerPrefs.SetString(id, dados.XmlSerialize());
        PlayerPrefs.Save();
    }

    protected static PlayerData Salvo(string id) { return PlayerPrefs.GetString(id).XmlDeserialize<PlayerData>(); }

    protected static DesempenhoDia Hoje(PlayerData dados) { return dados.desempenhoDia[(int)DateTime.Today.DayOfWeek]; }

    protected static List<Personagem> Personagens()
    {
        return Host.Objects().Select(g => g.GetComponent<Personagem>()).Where(p => p != null).ToList();
    }

    // O suspeito mostrado na foto do HUD, achado pelas cores e pelo corpo, como o jogador o acha.
    protected static Personagem Alvo()
    {
        var foto = Exemplo.Achar("imgPersonagemHud").GetComponent<Image>();
        string[] canais = { "_ColorRC", "_ColorGC", "_ColorBC", "_ColorAC" };
        return Personagens().Single(p => foto.sprite.name.Contains("_" + p.personagemAnim.TipoCorpo + "_")
            && Enumerable.Range(0, 4).All(i => p.colorsDefault[i].Equals(foto.material.GetColor(canais[i]))));
    }
}
