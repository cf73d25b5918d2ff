/*
 * Switches between weather effect objects taken by child order from the scene object
 * WeatherController: wind, rain and snow. Start always calls Stop first, so at most one effect is
 * active.
 */
using UnityEngine;
using ext;


public class CWeather
{
	private GameObject weather;
	private GameObject wind;
	private GameObject rain;
	private GameObject snow;

	public int currentType;//0无1风2雨3雪

	public CWeather ()
	{
		weather = GameObject.Find("WeatherController");
		wind = weather.transform.GetChild(0).gameObject;
		rain = weather.transform.GetChild(1).gameObject;
		snow = weather.transform.GetChild(2).gameObject;

		weather.transform.position = new Vector3(0f,OVal.GameHeight/2f,10f);
		wind.transform.localPosition = new Vector3 (OVal.GameHeight/8, 0f, 0f);
	}

	public void Start (int type) {
		Stop();

		this.currentType = type;

		// Types other than 1 to 3 leave every effect off but still record the type.
		switch (type) {
		case 1:
			wind.SetActive(true);
			break;
		case 2:
			rain.SetActive(true);
			break;
		case 3:
			snow.SetActive(true);
			break;
		}
	}

	public void Stop () {
		this.currentType = -1;
		wind.SetActive(false);
		rain.SetActive(false);
		snow.SetActive(false);
	}
}
