// Stand-in for the game's web server (http://portal.example/wsgames/WsGamesLog.asmx and /loa/OsSuspeitos/AppData.xml):
// a small program on 127.0.0.1 that answers by the path, so the game reaches it through http_proxy.
// Accounts come from contas.txt beside it ("code;password" a line); the players' records are kept while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class Servidor
{
    const string Ws = "/wsgames/WsGamesLog.asmx/";
    const string Cabecalho = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";

    readonly Dictionary<string, string> _contas;
    readonly Dictionary<string, string> _sessoes = new Dictionary<string, string>();
    readonly object _trava = new object();

    public int AppId { get; set; }

    // Each user's weekly records, the newest last.
    public Dictionary<string, List<string>> Registros { get; } = new Dictionary<string, List<string>>();

    public Servidor(int appId, string arquivoContas = null)
    {
        AppId = appId;
        _contas = File.ReadAllLines(arquivoContas ?? Path.Combine(AppContext.BaseDirectory, "contas.txt"))
            .Select(l => l.Split(';')).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
    }

    static string Texto(string s) { return Cabecalho + "<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(s) + "</string>"; }

    // Starts listening on 127.0.0.1 at the port (0: a free one); the address is in Urls.
    public WebApplication Iniciar(int porta)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + porta);
        var app = builder.Build();

        app.MapPost(Ws + "Login", (HttpRequest r) =>
        {
            var f = r.Form;
            string codigo = f["CodPessoa"], senha = f["senha"];
            if (string.IsNullOrEmpty(f["idGame"]) || codigo == null || senha == null) return Results.Text(Texto("[1] Dados incompletos"), "text/xml");
            if (!_contas.TryGetValue(codigo, out var certa) || certa != senha) return Results.Text(Texto("[2] Código e senha não conferem"), "text/xml");
            string sessao = Guid.NewGuid().ToString();
            lock (_trava) _sessoes[sessao] = codigo;
            // Login reads the session at Substring(85, 36): right after "[0] Ok - ".
            return Results.Text(Texto("[0] Ok - " + sessao), "text/xml");
        });

        app.MapPost(Ws + "RecuperaDesempenhoSuspeitos", (HttpRequest r) =>
        {
            string status, xml = "";
            lock (_trava)
            {
                if (!_sessoes.TryGetValue(r.Form["Sessao"].ToString(), out var usuario)) status = "[1] Sessão inválida";
                else if (!Registros.TryGetValue(usuario, out var lista)) status = "[3] Sem registros";
                else { status = "[0]"; xml = lista.Last(); }
            }
            return Results.Text(Cabecalho + "<ArrayOfString xmlns=\"http://tempuri.org/\"><string>" + status + "</string><string>"
                + SecurityElement.Escape(xml) + "</string></ArrayOfString>", "text/xml");
        });

        app.MapPost(Ws + "AtualizaDesempenhoSuspeitos", (HttpRequest r) =>
        {
            var f = r.Form;
            lock (_trava)
            {
                if (!_sessoes.TryGetValue(f["Sessao"].ToString(), out var usuario)) return Results.Text(Texto("[1] Sessão inválida"), "text/xml");
                string xml = WebUtility.HtmlDecode(f["xml"].ToString());
                if (!Registros.TryGetValue(usuario, out var lista)) Registros[usuario] = lista = new List<string>();
                if (lista.Count == 0 || f["requerNovoRegistro"] == "True") lista.Add(xml);
                else lista[lista.Count - 1] = xml;
            }
            return Results.Text(Texto("[0]"), "text/xml");
        });

        app.MapGet("/loa/OsSuspeitos/AppData.xml", () => Results.Text(Cabecalho + "<AppData><AppId>" + AppId + "</AppId></AppData>", "text/xml"));

        app.StartAsync().Wait();
        return app;
    }

    // dotnet run --project stubs/Servidor -- [port] [AppId]
    public static void Main(string[] args)
    {
        int porta = args.Length > 0 ? int.Parse(args[0]) : 8080;
        var app = new Servidor(args.Length > 1 ? int.Parse(args[1]) : 1).Iniciar(porta);
        Console.WriteLine("Servidor stand-in em " + string.Join(", ", app.Urls));
        app.WaitForShutdownAsync().Wait();
    }
}
