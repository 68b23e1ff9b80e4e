/*
 * Fills the engine's scene for a level number, standing in for a saved scene file. Build picks the
 * menu for level 0 and one shared level layout for every other number. Both layouts are assembled
 * from the same helpers: Make creates a named, tagged object under an optional parent, and Block,
 * Trigger, Star and Hud add colliders or UI parts on top of it. Each script's public fields are
 * wired to the objects just made. Clips gives every AudioClip field a clip named after the field,
 * so played sounds print readable names.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects each scene holds, as the scene would: scene 0 is the menu, 1 to 6 the levels
/// (one plain layout for each).
/// </summary>
public static class Scenes
{
	public static void Build(int level)
	{
		// Any level number other than 0 builds the same Level layout, including numbers beyond the
		// six levels.
		if (level == 0)
			Menu();
		else
			Level();
	}

	static void Menu()
	{
		// The MainCamera tag is what lets Camera.main find this object.
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		// Clips is called on the script just added, so the menu's sound fields hold clips before
		// its Awake or Start runs on the first frame.
		MenuManager menu = Clips(camera.AddComponent<MenuManager>());
		GameObject admob = Make("AdMob", null);
		admob.AddComponent<AdMobPlugin>();
		admob.AddComponent<AdMobManager>();

		GameObject canvas = Make("Canvas", null);
		canvas.AddComponent<Canvas>();
		menu.ButtonSoundOn = Make("ButtonSoundOn", canvas);
		menu.ButtonSoundOff = Make("ButtonSoundOff", canvas);
		foreach (string name in new[] { "PanelMain", "PanelCredits", "PanelHowToPlay", "PanelLoading" })
			Make(name, canvas, "PanelMenu");

		GameObject panelLevels = Make("PanelLevels", canvas, "PanelMenu");
		PanelLevelsManager levels = panelLevels.AddComponent<PanelLevelsManager>();
		// All five arrays hold eight entries, and index i belongs to level i + 1 (Button_1,
		// Level1_Star1 and so on).
		levels.Button = new GameObject[8];
		levels.Button_Locked = new GameObject[8];
		levels.stars_1_level = new Image[8];
		levels.stars_2_level = new Image[8];
		levels.stars_3_level = new Image[8];
		for (int i = 0; i < 8; i++)
		{
			levels.Button[i] = Make("Button_" + (i + 1), panelLevels);
			levels.Button_Locked[i] = Make("Button_Locked_" + (i + 1), panelLevels);
			// Star creates each star image disabled, so no star shows until a script enables it.
			levels.stars_1_level[i] = Star("Level" + (i + 1) + "_Star1", panelLevels);
			levels.stars_2_level[i] = Star("Level" + (i + 1) + "_Star2", panelLevels);
			levels.stars_3_level[i] = Star("Level" + (i + 1) + "_Star3", panelLevels);
		}

		GameObject panelShop = Make("PanelShop", canvas, "PanelMenu");
		PanelShopManager shop = panelShop.AddComponent<PanelShopManager>();
		shop.allCoinsText = Make("TextAllCoins", panelShop);
		// The coin text object carries a Text component; the three buttons below are bare objects.
		shop.allCoinsText.AddComponent<Text>();
		shop.buttonApple = Make("ButtonApple", panelShop);
		shop.buttonJuice = Make("ButtonJuice", panelShop);
		shop.buttonDuck = Make("ButtonDuck", panelShop);
	}

	static void Level()
	{
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0, 6, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		// The level's GameController sits on the camera, just as MenuManager does in the menu.
		GameController game = Clips(camera.AddComponent<GameController>());
		game.LevelTime = 60;

		GameObject cat = Make("Cat", null, "Player");
		// The Rigidbody makes the engine apply gravity and its ground check to the cat every
		// frame, since Step moves every non-kinematic rigidbody.
		cat.AddComponent<Rigidbody>();
		cat.AddComponent<SphereCollider>();
		cat.AddComponent<Animation>();
		PlayerMovement player = cat.AddComponent<PlayerMovement>();
		player.coinScore = 10;
		player.powerUpScore = 20;
		player.KeyScore = 50;
		player.levelUpScore = 100;
		// These are the points the player script is given for each kind of pickup or event.
		player.killEnemyScore = 15;

		// The tag is the category the scripts see: the ground is a plain "Block", and the small
		// square at x = -12 is "Lava_Block".
		Block("Ground", "Block", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
		Block("Lava_Block", "Lava_Block", new Vector3(-12, -0.5f, 0), new Vector3(2, 1, 2));
		BlockMovement elevator = Block("ElevatorBlock", "Block", new Vector3(12, -0.5f, 0), new Vector3(2, 1, 2)).AddComponent<BlockMovement>();
		// These settings are read by BlockMovement; here they only set the elevator's range (-3 to
		// 3), pause and speed.
		elevator.moveHorizontal = true;
		elevator.distanceFrom = -3;
		elevator.distanceTo = 3;
		elevator.stopTime = 1;
		elevator.speed = 2;

		// Triggers are found by the host's touch command through their names. Their tags (Coins,
		// PowerUp, Untagged) are what a touched script can tell them apart by.
		Trigger("Coin1", "Coins", new Vector3(2, 0.5f, 0));
		Trigger("Coin2", "Coins", new Vector3(4, 0.5f, 0));
		Trigger("Coin3", "Coins", new Vector3(6, 0.5f, 0));
		Trigger("item_Key", "Untagged", new Vector3(-2, 0.5f, 0));
		Trigger("item_Star", "Untagged", new Vector3(-4, 0.5f, 0));
		Trigger("item_Apple", "PowerUp", new Vector3(0, 0.5f, 2));
		Trigger("item_Juice", "PowerUp", new Vector3(0, 0.5f, 4));
		Trigger("item_Duck", "PowerUp", new Vector3(0, 0.5f, -2));
		Trigger("Watchtower_Entrance_winGame", "Untagged", new Vector3(0, 0.5f, -8));
		GameObject sky = Trigger("SkyTrigger", "Untagged", new Vector3(0, 0, 0));
		sky.AddComponent<SkyTrigger>();
		// The sky trigger is scaled to 100 in every axis, much larger than the 20 by 20 ground.
		sky.transform.localScale = new Vector3(100, 100, 100);

		GameObject enemies = Make("Enemies", null);
		// The enemy and its spawner are children of Enemies. Because a transform's position setter
		// shifts its children, moving Enemies moves both.
		GameObject enemy = Make("Enemy", enemies, "Enemy");
		enemy.transform.position = new Vector3(0, 0, 6);
		enemy.AddComponent<Animation>();
		enemy.AddComponent<NavMeshAgent>();
		enemy.AddComponent<Collider>();
		EnemyController enemyController = enemy.AddComponent<EnemyController>();
		enemyController.countSpawns = 1;
		enemyController.timeToNextSpawn = 3;
		enemyController.damageCount = 3;
		// Spawner holds the spawner's Transform itself, so setting its position on the next line
		// moves the Spawner object.
		enemyController.Spawner = Make("Spawner", enemies).transform;
		enemyController.Spawner.position = new Vector3(0, 0, 8);
		Make("EnemyBody", enemy).AddComponent<Renderer>();
		enemyController.canvas = Make("EnemyCanvas", enemy).AddComponent<Canvas>();
		// The slider's object is a child of the enemy canvas, found through the Canvas component's
		// gameObject.
		enemyController.slider = Make("EnemySlider", enemyController.canvas.gameObject).AddComponent<Slider>();

		// GetComponent can find a ParticleSystem here only through AddComponent, which also adds
		// the types named by the script's RequireComponent attributes. Each effect is given a 1.2
		// s duration.
		Make("Poof", null).AddComponent<CFX_AutoDestructShuriken>().GetComponent<ParticleSystem>().duration = 1.2f;
		CFX_AutoDestructShuriken sparkles = Make("Sparkles", null).AddComponent<CFX_AutoDestructShuriken>();
		// Sparkles is set to deactivate only, while Poof keeps the default.
		sparkles.OnlyDeactivate = true;
		sparkles.GetComponent<ParticleSystem>().duration = 1.2f;
		// The object must be named exactly LevelGenerator: Host.Map finds it by that name and
		// reads the map through the LevelGenerator base class.
		Make("LevelGenerator", null).AddComponent<PerlinGenerator>();

		GameObject canvas = Make("Canvas", null);
		canvas.AddComponent<Canvas>();
		GameObject inProgress = Make("PanelInProgress", canvas, "PanelGame");
		Hud(inProgress);
		GameObject keys = Make("imageKeys", inProgress);
		// The keys image starts hidden.
		keys.AddComponent<Image>().enabled = false;
		keys.AddComponent<TextManager>();
		game.appleI = Make("appleI", inProgress);
		game.appleSlider = Make("appleSlider", game.appleI).AddComponent<Slider>();
		// The power-up sliders get their maxima here: 30 for the apple, 15 for the duck, and 100
		// for health below.
		game.appleSlider.maxValue = 30;
		game.juiceI = Make("juiceI", inProgress);
		game.juiceText = Make("juiceText", game.juiceI).AddComponent<Text>();
		game.duckI = Make("duckI", inProgress);
		game.duckSlider = Make("duckSlider", game.duckI).AddComponent<Slider>();
		game.duckSlider.maxValue = 15;
		player.Healthslider = Make("HealthSlider", inProgress).AddComponent<Slider>();
		player.Healthslider.maxValue = 100;

		GameObject won = Make("PanelLevelWon", canvas, "PanelGame");
		Hud(won);
		// The won panel gets Star_1 to Star_3, each with a hidden image and a disabled audio
		// source.
		for (int i = 1; i <= 3; i++)
		{
			GameObject star = Make("Star_" + i, won);
			star.AddComponent<Image>().enabled = false;
			star.AddComponent<AudioSource>().enabled = false;
			star.AddComponent<TextManager>();
		}
		// The failed, paused, sounds and loading panels are empty objects tagged PanelGame.
		foreach (string name in new[] { "PanelLevelFailed", "PanelLevelPaused", "PanelSounds", "PanelLoading" })
			Make(name, canvas, "PanelGame");
	}

	static GameObject Make(string name, GameObject parent, string tag = "Untagged")
	{
		// The GameObject constructor already adds the object to Engine.scene, so nothing else
		// needs registering.
		GameObject go = new GameObject(name);
		go.tag = tag;
		// A null parent leaves a root object. Engine.Load destroys root objects on the next load
		// unless DontDestroyOnLoad kept them.
		go.transform.SetParent(parent?.transform);
		return go;
	}

	static GameObject Block(string name, string tag, Vector3 position, Vector3 scale)
	{
		GameObject block = Make(name, null, tag);
		block.transform.position = position;
		block.transform.localScale = scale;
		// Blocks get a solid collider, unlike Trigger's pickups.
		block.AddComponent<Collider>();
		return block;
	}

	static GameObject Trigger(string name, string tag, Vector3 position)
	{
		GameObject item = Make(name, null, tag);
		item.transform.position = position;
		// isTrigger marks the collider as a trigger, in contrast to the solid blocks.
		item.AddComponent<Collider>().isTrigger = true;
		return item;
	}

	static Image Star(string name, GameObject parent)
	{
		Image star = Make(name, parent).AddComponent<Image>();
		star.enabled = false;
		return star;
	}

	/// <summary>The coins, score and time texts of a panel.</summary>
	static void Hud(GameObject panel)
	{
		foreach (string name in new[] { "TextCoins", "TextScore", "TextTime" })
		{
			GameObject text = Make(name, panel);
			text.AddComponent<Text>();
			text.AddComponent<TextManager>();
		}
	}

	/// <summary>Each sound clip is named after the field that holds it.</summary>
	static T Clips<T>(T script)
	{
		// The search uses typeof(T), the type the caller passed. Only public AudioClip fields are
		// filled, and private or non-clip fields stay as they were.
		foreach (FieldInfo field in typeof(T).GetFields())
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(script, new AudioClip { name = field.Name });
		return script;
	}
}
