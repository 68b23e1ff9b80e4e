/*
 * Marks eight level buttons unlocked or locked from PlayerPrefs keys "0" to "7". For unlocked
 * ones, it enables one to three star images from key "stars" plus the index plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelLevelsManager : MonoBehaviour 
{
	public Image[] stars_1_level;
	public Image[] stars_2_level;
	public Image[] stars_3_level;

	public GameObject[] Button;
	public GameObject[] Button_Locked;

	void Awake () 
	{
		// Forces the first level unlocked on every load.
		PlayerPrefs.SetInt ("0",1);

		// Each of the five arrays needs at least eight elements, or the indexing throws.
		for (int i = 0; i <= 7; i++) 
		{
			if (PlayerPrefs.GetInt (i.ToString ()) == 1) 
			{
				Button[i].SetActive(true);
				
				if (PlayerPrefs.GetInt ("stars" + (i + 1)) == 1) 
				{
					stars_1_level [i].enabled = true;
				}
				
				if (PlayerPrefs.GetInt ("stars" + (i + 1)) == 2) 
				{
					stars_1_level [i].enabled = true;
					stars_2_level[i].enabled = true;
				}
				
				if (PlayerPrefs.GetInt ("stars" + (i + 1)) == 3) 
				{
					stars_1_level [i].enabled = true;
					stars_2_level[i].enabled = true;
					stars_3_level[i].enabled = true;
				}
				
				Button_Locked[i].SetActive(false);
			}
			else
			{
				Button[i].SetActive(false);
				Button_Locked[i].SetActive(true);
			}
		}
	}
}
