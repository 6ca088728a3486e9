// O exemplo: carrega o nível 0, roda os quadros do motor e lê comandos digitados, um por linha:
//   clicar <nome>            clica num botão ou num personagem pelo nome (pai/nome quando o nome se repete)
//   digitar <campo> <texto>  digita o texto num campo
//   esperar <segundos>       deixa o jogo rodar
//   arrastar <x0> <x1>       arrasta o mouse de um x a outro
// Depois de cada um, mostra a tela: os textos e campos ativos, as imagens, as cores que não são brancas, o gráfico,
// os botões que se podem clicar e os personagens (e quem está com a maleta).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Exemplo
{
    public const float Quadro = 1 / 30f;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Iniciar();
        Console.WriteLine(Tela());
        string linha;
        while ((linha = Console.ReadLine()) != null)
        {
            if (linha.Trim().Length == 0) continue;
            Console.WriteLine("> " + linha);
            Console.WriteLine(Executar(linha) ? Tela() : "(não foi possível: " + linha + ")");
        }
    }

    public static void Iniciar()
    {
        Host.Reset();
        Niveis.Registrar();
        Host.LoadLevel(0);
        Rodar(Quadro);
    }

    public static bool Executar(string linha)
    {
        var partes = linha.Trim().Split(' ', 2);
        string resto = partes.Length > 1 ? partes[1] : "";
        switch (partes[0])
        {
            case "clicar": return Clicar(resto);
            case "esperar":
                if (!float.TryParse(resto, NumberStyles.Float, CultureInfo.InvariantCulture, out float segundos)) return false;
                Rodar(segundos);
                return true;
            case "digitar":
                var campo = resto.Split(' ', 2);
                return Digitar(campo[0], campo.Length > 1 ? campo[1] : "");
            case "arrastar":
                var x = resto.Split(' ').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
                if (x.Length != 2 || x.Any(float.IsNaN)) return false;
                Arrastar(x[0], x[1]);
                return true;
        }
        return false;
    }

    // Roda os quadros do motor por tantos segundos de jogo; um quadro espera as chamadas à web que estão a caminho.
    public static void Rodar(float segundos)
    {
        RodarAte(() => false, segundos);
    }

    // Roda até a condição valer (ou o tempo de jogo acabar); diz se valeu.
    public static bool RodarAte(Func<bool> condicao, float segundos = 30)
    {
        for (float t = 0; t < segundos - 1e-4f && !condicao(); t += Quadro)
        {
            while (WWW.anyPending) Thread.Sleep(1);
            Host.Frame(Quadro);
        }
        return condicao();
    }

    public static bool Clicar(string nome)
    {
        var alvo = Visiveis().FirstOrDefault(g => Nome(g) == nome && (Clicavel(g) || g.GetComponent<Personagem>() != null));
        if (alvo == null || !Host.Click(alvo)) return false;
        Rodar(Quadro);
        return true;
    }

    public static bool Digitar(string nome, string texto)
    {
        var campo = Visiveis().Select(g => g.GetComponent<InputField>()).FirstOrDefault(c => c != null && Nome(c.gameObject) == nome && c.interactable);
        if (campo == null) return false;
        campo.text = texto;
        Rodar(Quadro);
        return true;
    }

    public static void Arrastar(float x0, float x1)
    {
        float y = Screen.height / 2f;
        for (int i = 0; i <= 10; i++)
        {
            Input.Set(new Vector2(x0 + (x1 - x0) * i / 10, y), true);
            Host.Frame(Quadro);
        }
        Input.Set(new Vector2(x1, y), false);
        Rodar(1);
    }

    public static GameObject Achar(string nome) { return Host.Objects().FirstOrDefault(g => Nome(g) == nome || g.name == nome); }

    static bool Clicavel(GameObject g)
    {
        var b = g.GetComponent<Button>();
        return b != null && b.interactable && b.enabled;
    }

    // Nome pelo qual se clica: pai/nome quando outro objeto da tela tem o mesmo nome.
    static string Nome(GameObject g)
    {
        bool repetido = Host.Objects().Count(o => o.name == g.name && o.activeInHierarchy) > 1;
        return repetido && g.transform.parent != null ? g.transform.parent.name + "/" + g.name : g.name;
    }

    // O que está na tela: ativo, sem grupo transparente acima, e dentro da tela.
    static IEnumerable<GameObject> Visiveis()
    {
        return Host.Objects().Where(g => g.activeInHierarchy && NaTela(g)).ToList();
    }

    static bool NaTela(GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent)
        {
            var grupo = t.GetComponent<CanvasGroup>();
            if (grupo != null && grupo.alpha <= 0.01f) return false;
            if (t is RectTransform r && t.GetComponent<Personagem>() == null && (Math.Abs(r.anchoredPosition.x) >= Screen.width || Math.Abs(r.anchoredPosition.y) >= Screen.height)) return false;
        }
        return true;
    }

    static string Cores(Material m)
    {
        return string.Join("/", new[] { "_ColorRC", "_ColorGC", "_ColorBC", "_ColorAC" }.Select(n => Hex(m.GetColor(n))));
    }

    static string Hex(Color c) { return ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2"); }

    // A cor de um texto ou imagem, depois da sua linha, quando não é branca.
    static string Cor(Graphic g) { return Hex(g.color) == "FFFFFF" ? "" : " " + Hex(g.color); }

    public static string Tela()
    {
        var s = new StringBuilder();
        var visiveis = Visiveis();
        foreach (var g in visiveis)
        {
            var t = g.GetComponent<Text>();
            if (t != null && t.text.Length > 0) s.AppendLine("  " + Nome(g) + ": " + t.text.Replace("\n", " ") + Cor(t));
            var campo = g.GetComponent<InputField>();
            if (campo != null) s.AppendLine("  [" + Nome(g) + ": " + campo.text + "]");
        }
        foreach (var img in visiveis.Select(g => g.GetComponent<Image>()).Where(i => i != null && (i.sprite != null || Cor(i) != "")))
            s.AppendLine("  " + Nome(img.gameObject) + ":" + (img.sprite != null ? " " + img.sprite.name : "")
                + (img.name.StartsWith("imgPersonagem") ? " " + Cores(img.material) : "") + Cor(img));
        foreach (var grafico in visiveis.Select(g => g.GetComponent<UIChartPoints>()).Where(c => c != null && c.pontos?.Count > 0))
            s.AppendLine("  Grafico: " + string.Join(" ", grafico.pontos.Select(p => (p.rectTransform.anchoredPosition.y / grafico.rtArea.sizeDelta.y * 100).ToString("0", CultureInfo.InvariantCulture))));
        s.AppendLine("  botões: " + string.Join(", ", visiveis.Where(Clicavel).Select(Nome)));
        var pessoas = visiveis.Select(g => g.GetComponent<Personagem>()).Where(p => p != null)
            .Select(p => p.name + " " + (Vector2)p.transform.position + " corpo " + p.personagemAnim.TipoCorpo + " " + Cores(p.GetComponentInChildren<SpriteRenderer>().material)
                + (p.GetComponentInChildren<MaletaPassageira>() != null ? " com a maleta" : "")).ToList();
        if (pessoas.Count > 0) s.AppendLine("  personagens:\n    " + string.Join("\n    ", pessoas));
        return s.ToString();
    }
}
