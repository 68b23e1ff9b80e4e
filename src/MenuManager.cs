/*
 * Runs a menu scene: Awake shows only the panel named PanelMain among objects tagged PanelMenu,
 * then applies the static music and sound flags to the audio source and the toggle buttons.
 * Handlers swap panels with the same hide-all-then-show-one loop, and most play a click through
 * PlaySound. The level handlers show PanelLoading and then load a scene by build index.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour 
{
	public AudioClip button;
	public AudioClip money_shaking;
	public AudioClip cancel;
	private AudioSource audioSource;

	public GameObject ButtonSoundOn;
	public GameObject ButtonSoundOff;

	/// <summary>
	/// Filled once in Awake. The tag lookup finds only active objects, so every panel must start
	/// active.
	/// </summary>
	private GameObject[] Panels;

	/// <summary>
	/// These flags are static, so the choices survive scene loads within a run but are not saved.
	/// </summary>
	public static bool playMusic = true;
	public static bool playSound = true;

	public bool deleteSaveData;
	
	void Awake()
	{
		ButtonSoundOn.SetActive(false);
		audioSource = GetComponent<AudioSource> ();
		Panels = GameObject.FindGameObjectsWithTag ("PanelMenu");
		foreach (GameObject item in Panels) 
		{
			// Hides each panel, then reactivates only those named PanelMain.
			item.SetActive(false);
			if(item.name == "PanelMain")
			{
				item.SetActive(true);
			}
		}

		if (playMusic) 
		{
			audioSource.mute = false;
			audioSource.Play();
		} 
		else 
		{
			audioSource.mute = true;
		}

		if (playSound) 
		{
			// The On button shows while sound is off and the Off button while it is on, so the
			// visible one names the available action.
			ButtonSoundOn.SetActive(false);
			ButtonSoundOff.SetActive(true);
		} 
		else 
		{
			ButtonSoundOn.SetActive(true);
			ButtonSoundOff.SetActive(false);
		}
	}

	void Start () 
	{
		if(deleteSaveData)
		{
			// Clears every PlayerPrefs key, including level unlocks, stars, coins and shop
			// purchases.
			PlayerPrefs.DeleteAll();
		}
	}

	void Update()
	{
		if (Input.GetButtonUp("Cancel"))
		{
			Application.Quit();
		}
	}

	public void OnButtonMusicOnOff()
	{
		PlaySound(button);
		// Toggles on the source's current mute state and mirrors it into playMusic; Play restarts
		// the clip when unmuting.
		if (audioSource.mute == false) 
		{
			audioSource.mute = true;
			playMusic = false;
		} 
		else 
		{
			audioSource.mute = false;
			audioSource.Play();
			playMusic = true;
		}
	}

	public void OnButtonSoundsOff()
	{
		playSound = false;
		ButtonSoundOff.SetActive(false);
		ButtonSoundOn.SetActive(true);
	}
	
	public void OnButtonSoundsOn()
	{
		// Calls PlayClipAtPoint directly because playSound is still false here, so PlaySound would
		// stay silent.
		AudioSource.PlayClipAtPoint (button, transform.position);
		playSound = true;
		ButtonSoundOff.SetActive(true);
		ButtonSoundOn.SetActive(false);
	}
	
	public void OnButtonAdventure()
	{
		PlaySound(button);

		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if(item.name == "PanelLevels")
			{
				item.SetActive(true);
			}
		}
	}

	public void OnButtonCredits()
	{
		PlaySound(button);
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if(item.name == "PanelCredits")
			{
				item.SetActive(true);
			}
		}
	}

	public void OnButtonHowToPlay()
	{
		PlaySound(button);
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if(item.name == "PanelHowToPlay")
			{
				item.SetActive(true);
			}
		}
	}
	
	public void OnButtonShop()
	{
		PlaySound(button);
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if(item.name == "PanelShop")
			{
				item.SetActive(true);
			}
		}
	}
	
	public void OnButtonExitGame()
	{
		PlaySound(button);
		Application.Quit();
	}
	
	public void OnButtonHome()
	{
		PlaySound(button);
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if(item.name == "PanelMain")
			{
				item.SetActive(true);
			}
		}
	}
	
	public void OnButtonLevel_1()
	{
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if (item.name == "PanelLoading")
			{
				item.SetActive(true);
			}
		}
		PlaySound(button);
		Application.LoadLevel(1);
	}
	
	public void OnButtonLevel_2()
	{
		// Level 2 loads only when PlayerPrefs key "1" equals 1. Otherwise the press does nothing,
		// not even a click. The other level handlers have no such check.
		if (PlayerPrefs.GetInt ("1") == 1) 
		{
			foreach (GameObject item in Panels) 
			{
				item.SetActive(false);
				if (item.name == "PanelLoading")
				{
					item.SetActive(true);
				}
			}
			PlaySound(button);
			Application.LoadLevel(2);
		}
	}

	public void OnButtonLevel_3()
	{
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if (item.name == "PanelLoading")
			{
				item.SetActive(true);
			}
		}
		PlaySound(button);
		Application.LoadLevel(3);
	}

	public void OnButtonLevel_4()
	{
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if (item.name == "PanelLoading")
			{
				item.SetActive(true);
			}
		}
		PlaySound(button);
		Application.LoadLevel (4);
	}

	public void OnButtonLevel_5()
	{
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if (item.name == "PanelLoading")
			{
				item.SetActive(true);
			}
		}
		PlaySound(button);
		Application.LoadLevel(5);
	}

	public void OnButtonLevel_6()
	{
		foreach (GameObject item in Panels) 
		{
			item.SetActive(false);
			if (item.name == "PanelLoading")
			{
				item.SetActive(true);
			}
		}
		PlaySound(button);
		Application.LoadLevel(6);
	}

	public void PlaySound(AudioClip clip)
	{
		// Skips the click while sound is off; PlayClipAtPoint plays it at this object's position.
		if (playSound) 
		{
			AudioSource.PlayClipAtPoint(clip, transform.position);
		}
	}
}
