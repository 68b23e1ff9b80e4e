/*
 * Runs a shop of three items priced 10, 20 and 30 coins, all kept in PlayerPrefs: "allcoins" holds
 * the balance, and "apple", "juice" and "duck" hold 1 once bought. Awake shows the balance and
 * hides the buy buttons for owned items. Each buy handler checks the balance, deducts the price,
 * marks the item owned, refreshes the text and hides its button, with sounds played through the
 * MenuManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShopManager : MonoBehaviour 
{
	public GameObject allCoinsText;
	public GameObject buttonApple;
	public GameObject buttonJuice;
	public GameObject buttonDuck;
	
	private MenuManager menuManager;

	void Awake () 
	{
		
		// Needs an object tagged MainCamera carrying a MenuManager; otherwise this line or the
		// later PlaySound calls throw.
		menuManager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<MenuManager>();
		allCoinsText.GetComponent<Text> ().text = PlayerPrefs.GetInt("allcoins", 0).ToString ();
		
		if(PlayerPrefs.GetInt ("apple") == 0)
		{
			buttonApple.SetActive(true);
		}
		else
		{
			buttonApple.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt ("juice") == 0)
		{
			buttonJuice.SetActive(true);
		}
		else
		{
			buttonJuice.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt ("duck") == 0)
		{
			buttonDuck.SetActive(true);
		}
		else
		{
			buttonDuck.SetActive(false);
		}

	}

	void Update () 
	{
	
	}

	public void OnBuyApple()
	{
		// The check is >=, so exactly 10 coins buys the apple and leaves 0; for example, 25 coins
		// becomes 15.
		if (PlayerPrefs.GetInt ("allcoins", 0) >= 10) 
		{
			menuManager.PlaySound (menuManager.money_shaking);
			int Coins = PlayerPrefs.GetInt ("allcoins", 0) - 10;
			PlayerPrefs.SetInt ("allcoins", Coins);
			allCoinsText.GetComponent<Text> ().text = PlayerPrefs.GetInt("allcoins", 0).ToString ();
			PlayerPrefs.SetInt ("apple", 1);
			buttonApple.SetActive (false);
		} 
		else 
		{
			menuManager.PlaySound (menuManager.cancel);
		}
	}

	public void OnBuyJuice()
	{
		if (PlayerPrefs.GetInt ("allcoins", 0) >= 20) 
		{
			menuManager.PlaySound (menuManager.money_shaking);
			int Coins = PlayerPrefs.GetInt ("allcoins", 0) - 20;
			PlayerPrefs.SetInt ("allcoins", Coins);
			allCoinsText.GetComponent<Text> ().text = PlayerPrefs.GetInt("allcoins", 0).ToString ();
			PlayerPrefs.SetInt ("juice", 1);
			buttonJuice.SetActive (false);
		} 
		else 
		{
			menuManager.PlaySound (menuManager.cancel);
		}
	}

	public void OnBuyDuck()
	{
		if (PlayerPrefs.GetInt ("allcoins", 0) >= 30) 
		{
			menuManager.PlaySound (menuManager.money_shaking);
			int Coins = PlayerPrefs.GetInt ("allcoins", 0) - 30;
			PlayerPrefs.SetInt ("allcoins", Coins);
			allCoinsText.GetComponent<Text> ().text = PlayerPrefs.GetInt("allcoins", 0).ToString ();
			PlayerPrefs.SetInt ("duck", 1);
			buttonDuck.SetActive (false);
		}
		else 
		{
			menuManager.PlaySound (menuManager.cancel);
		}
	}
}
