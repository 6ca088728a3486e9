/*
 * Inspector settings for building floors: prefabs for stairs, dividers, walls, floor, exit button
 * and spawn, plus dimensions, counts of floors, divisions and characters per division, and a
 * screen size.
 */
using UnityEngine;

public class CriadorDeAndares : MonoBehaviour {

    public GameObject Escada;
    public GameObject Divisorias;
    public GameObject Parede;
    public GameObject Piso;
    public BotaoDeSaida ModeloBotaoSaida;
    public Spawn ModeloSpawn;

    // Dimensões
    public float AlturaEntreAndares;
    public float TamanhoEscada;
    public float TamahhoDivisoria;
    public float TamanhoPoste;
    public float TamanhoDaPlataforma;
    public int NoDeAndares;
    public int NoDeDivisorias;
    public int PersonagensPorDivisao;
    public Vector2 ScreenSize;
}
