/*
 * Keeps the login state in static properties that the rest of the app reads, and runs only one
 * login attempt at a time. Logar refuses while an attempt is running, accepts the guest
 * credentials without any request, checks minimum lengths and then starts LoginWeb, which posts
 * the form and looks for status markers in the reply. LoginBase polls Logando, Sucesso and
 * Resposta to follow an attempt, and LimparRespostaLogin resets them before the next one.
 */
using UnityEngine;
using System.Collections;

public class Login : MonoBehaviour
{
    public static string GameId ="8";//8 eh a do suspeitos
    private const string URL = "http://portal.example/wsgames/WsGamesLog.asmx/Login";
    private const string IP = "203.0.113.4";
    private const float TimeOut = 5.0f;

    public static bool Conectado { get; private set; }
    public static bool Logando { get; private set; }
    /// <summary>
    /// Null while there is no result yet; it is set to true or false before Logando goes back to
    /// false, so a poller that sees Logando false can read it.
    /// </summary>
    public static bool? Sucesso { get; private set; }
    public static string Resposta { get; private set; }
    public static string IdUsuario { get; private set; }
    public static string IdSessao { get; private set; }

    public bool Logar(string codigo, string senha)
    {
        return Logar(GameId, codigo, senha);
    }

    /// <summary>
    /// True means the attempt was accepted, either handled at once as a guest or handed to the
    /// coroutine. On false, Resposta holds the reason, except when an attempt is already running,
    /// where Resposta is left untouched.
    /// </summary>
    public bool Logar(string game, string codigo, string senha)
    {
        if(Logando)
        {
            return false;
        }

        // The comparison ignores case, so "Visitante" also matches. No request is sent and Logando
        // is never set, so Sucesso can be read at once.
        if(codigo.ToLower() == "visitante" && senha.ToLower() == "visitante")
        {
            IdUsuario = "0000000";
            Conectado = false;
            Sucesso = true;
            Resposta = "Logando como visitante...";
            return true;
        }

        if (codigo.Length < 7)
        {
            Resposta = "Falha ao realizar login. O código de matrícula precisa ter sete caracteres.";
            return false;
        }
        if (senha.Length < 6)
        {
            Resposta = "Falha ao realizar login. A senha precisa ter ao menos seis caracteres.";
            return false;
        }
        StartCoroutine(LoginWeb(game, codigo, senha));
        return true;
    }

    public void LimparLogin()
    {
        IdSessao = IdUsuario = string.Empty;
    }
    public void LimparRespostaLogin()
    {
        Resposta = string.Empty;
        Logando = false;
        Sucesso = null;
    }

    private IEnumerator LoginWeb(string game, string codigo, string senha)
    {
        Resposta = "Realizando login...";
        IdSessao = IdUsuario = string.Empty;
        Logando = true;
        Sucesso = null;
        Conectado = true;

        WWWForm form = new WWWForm();
        form.AddField("idGame", game);
        form.AddField("senha", senha);
        form.AddField("CodPessoa", codigo);

        WWW www = new WWW(URL, form);
        yield return www;
        

        // Failure is the default, and only the "[0]" marker turns it into success; "[0]" is tested
        // before "[2]".
        Sucesso = false;
        
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.text.IndexOf("[0]") != -1)
            {
                Sucesso = true;
                IdUsuario = codigo;
                // The session id is the 36 characters that start at offset 85 of the raw reply
                // text.
                IdSessao = www.text.Substring(85, 36);
            }
            else if(www.text.IndexOf("[2]") != -1)
            {
                Resposta = "Falha ao realizar login. Código e senha não conferem.";
            }
            else
            {
                Resposta = "Falha ao realizar login. Problemas no servidor";
            }
        }
        else
        {
            // After a transport error, a ping with a TimeOut countdown tells a failing server
            // apart from a missing connection. With t = 5.0 the label first shows 6, and it shows
            // 5 once t drops below 5.
            Ping ping = new Ping(IP);
            float t = TimeOut;

            // The loop ends when the ping finishes or when the countdown runs out. Running out
            // clears Conectado, which picks the connection message below.
            while (!ping.isDone && Conectado)
            {
                Resposta = "Testando Conexão... (" + (int)(t + 1) + ")";
                t -= Time.deltaTime;
                if(t > 0)
                {
                    yield return null;
                }
                else
                {
                    Conectado = false;
                }
            }
            
            Resposta = "Falha ao realizar login. ";
            if (Conectado)
            {
                Resposta += www.error;
            }
            else
            {
                Resposta += "Verifique sua conexão com a internet";
            }
        }
        Logando = false;
    }
}
