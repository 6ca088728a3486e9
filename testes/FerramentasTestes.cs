/*
 * Exercises the NorvaTia extension helpers through xUnit: XML round trips and parsing, currency
 * and percent text, float cutting, string encryption, e-mail checks and file creation, then the
 * failure paths of the same helpers.
 */
using System;
using System.IO;
using NorvaTia;
using Xunit;

// J24: o kit NorvaTia (V_Extension e XmlHelper).
public class FerramentasTestes
{
    [Fact]
    public void J24_XmlCriptografiaETextos()
    {
        var dados = new PlayerData("1234567");
        dados.desempenhoDia[3].pontosTotal = 40;
        // The check reaches a value inside a nested day list, so a round trip that kept only
        // top-level fields would fail.
        var volta = dados.XmlSerialize().XmlDeserialize<PlayerData>();
        Assert.Equal("1234567", volta.id);
        Assert.Equal(40, volta.desempenhoDia[3].pontosTotal);

        Assert.Equal(new[] { "[0]", "<a>1</a>" }, "<r><s>[0]</s><s>&lt;a&gt;1&lt;/a&gt;</s></r>".ReadXmlString());
        // Dots are read as thousands separators and the comma as the decimal mark, so "$1.234,56"
        // gives 1234.56; the Int variant drops the fraction, giving 1234.
        Assert.Equal("1234.56", "$1.234,56".FromCurrencyString());
        Assert.Equal("1234", "$1.234,56".FromCurrencyStringToInt());
        Assert.Equal("45", "45%".FromPercentString());
        // Digits are cut, not rounded: 2.79 keeps one decimal as 2.7, and with 2 requested 2.799
        // gives 2.79.
        Assert.Equal(2.7f, 2.79f.ClearFloat());
        Assert.Equal(2.79f, 2.799f.ClearFloat(2));
        Assert.Equal("segredo", "segredo".Encrypt().Decrypt());
        Assert.True("ana@escola.com.br".IsValidEmail());

        string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        Assert.StartsWith("Xml Created", XmlHelper.CreateXML(pasta, "a.xml", "<a/>"));
        Assert.Equal("<a/>", File.ReadAllText(pasta + "a.xml"));
    }

    [Fact]
    public void CaminhosDeErroDoKit()
    {
        Assert.Null(((string)null).XmlDeserialize<PlayerData>());
        Assert.Null("isto não é xml".XmlDeserialize<PlayerData>());
        Assert.Equal("null object", ((PlayerData)null).XmlSerialize());
        Assert.Null("".ReadXmlString());
        Assert.Equal("sem moeda", "sem moeda".FromCurrencyStringToInt());
        // Text encrypted under a different 32-character key differs from the default-key output,
        // and decrypting it with the default key throws.
        string cifrado = "segredo".Encrypt("OUTRA_CHAVE_DE_32_BYTES_00000000");
        Assert.NotEqual(cifrado, "segredo".Encrypt());
        Assert.Throws<System.Security.Cryptography.CryptographicException>(() => cifrado.Decrypt());
        Assert.False("sem arroba".IsValidEmail());
        Assert.False("".IsValidEmail());
        Assert.False("a@@b.com".IsValidEmail());
    }
}
