/*
 * Plots one point per day of the current player's desempenhoDia inside rtArea. DrawLineWithDelay
 * destroys any earlier points, resets pontos and restarts the coroutine, which waits delay and
 * then adds a copy of imgPontoModelo every duration / days seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChartPoints : MonoBehaviour {

    // Área do gráfico: os dias na largura, os pontos (até 100) na altura
    public RectTransform rtArea;
    public Image imgPontoModelo;

    public List<Image> pontos { get; private set; }

    public void DrawLineWithDelay( float delay, float duration )
    {
        if (pontos != null)
        {
            foreach (var p in pontos) Destroy( p.gameObject );
        }
        pontos = new List<Image>();

        StopAllCoroutines();
        StartCoroutine( DrawLine( delay, duration ) );
    }

    IEnumerator DrawLine( float delay, float duration )
    {
        yield return new WaitForSeconds( delay );

        DesempenhoDia[] dias = GameController.currentPlayerData.desempenhoDia;
        for (int i = 0; i < dias.Length; i++)
        {
            Image ponto = Instantiate( imgPontoModelo );
            ponto.name = "Ponto " + i;
            ponto.rectTransform.SetParent( rtArea, false );
            // x spreads the days evenly across the width, and y is pontosTotal percent of the
            // height. On a 600 x 200 area with 7 days, day 3 at 45 sits at (300, 90).
            ponto.rectTransform.anchoredPosition = new Vector2( rtArea.sizeDelta.x * i / (dias.Length - 1), rtArea.sizeDelta.y * dias[i].pontosTotal / 100f );
            pontos.Add( ponto );

            yield return new WaitForSeconds( duration / dias.Length );
        }
    }
}
