/*
 * Inspector references for the results screen: chart, navigation buttons, result text and weekday
 * labels, with separate fonts and colors for the current day and the other days.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultadoHolder : MonoBehaviour {

    public Image imgBg;
    public CanvasGroup canvasGroup;
    public UIChartPoints chartPoints;
    public Button btJogos;
    public Button btFases;
    public Button btProxima;
    public Text txtBtProxima;
    public Text txtResultado;
    public Text txtDiaDaSemanaAtual;
    public Text[] txtDiasDaSemana;
    public Font fontDiaDefault;
    public Font fontDiaAtual;

    public Color colorDiaDefault;
    public Color colorDiaAtual;


}
