/*
 * Plays level 1 through the host's text commands and checks movement, pickups, winning, star
 * rating, failing, pausing, enemies, the HUD, moving blocks and effects. The base Game constructor
 * has already cleared PlayerPrefs, so the items saved here are in place when the level loads, and
 * the three objects are looked up only once the level exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Game
{
	readonly GameController game;
	readonly PlayerMovement player;
	readonly EnemyController enemy;

	public LevelTests()
	{
		// These make the level hold the juice, duck and apple pick-ups, since MenuTests shows that
		// the level's items depend on what was bought.
		PlayerPrefs.SetInt("juice", 1);
		PlayerPrefs.SetInt("duck", 1);
		PlayerPrefs.SetInt("apple", 1);
		Run("click OnButtonLevel_1");
		game = Find<GameController>("Main Camera");
		player = Find<PlayerMovement>("Cat");
		enemy = Find<EnemyController>("Enemy");
	}

	Vector3 Cat => player.transform.position;

	/// <summary>How far the player goes in a second, once it has turned to the button's side.</summary>
	Vector3 Moved(string button)
	{
		// The first second lets the player turn; only the second one is measured, giving the
		// distance walked per second.
		Run("click " + button, "wait 1");
		Vector3 from = Cat;
		Run("wait 1");
		return Cat - from;
	}

	[Fact]
	public void ThePlayerTurnsMovesStopsJumpsAndSlamsDown()
	{
		Assert.Equal(GameController.GameState.InProgress, game.gameState);
		Assert.True(Shown("PanelInProgress") && !Shown("PanelLevelPaused"));
		Assert.Equal("sound jump\n", Run("key j"));
		Run("wait 0.3");
		Assert.True(Cat.y > 1 && !player.isGrounded);
		Run("wait 1.5");
		Assert.True(player.isGrounded, Cat.ToString());

		// A second jump 0.2 s after the first, with the juice picked up, starts the power jump: it
		// plays the roll sound, uses one of the ten juice jumps (10 to 9) and drives a fast fall.
		Run("touch Cat item_Juice", "click OnButtonJump", "wait 0.2", "click OnButtonJump");
		Assert.Equal("sound roll\n", Run("wait 0.8"));
		Assert.True(player.powerJump);
		Assert.Equal(9, game.powerJumpCount);
		Assert.True(player.rb.velocity.y < -5);

		Assert.InRange(Moved("OnButtonRight").x, 1, 1.2f);
		Assert.Equal("Walk Cat", player.anim.playing);
		Assert.InRange(Moved("OnButtonLeft").x, -1.2f, -1);
		Assert.InRange(Moved("OnButtonUp").z, 1, 1.2f);
		Assert.InRange(Moved("OnButtonDown").z, -1.2f, -1);
		Run("click OnButtonStop");
		Vector3 stopped = Cat;
		Run("wait 1");
		Assert.Equal(stopped.ToString(), Cat.ToString());
	}

	[Fact]
	public void PickUpsAddTheirScoreAndPowers()
	{
		Assert.Equal("sound pickUp_coin\n", Run("touch Cat Coin1"));
		Assert.Equal(1, game.coins);
		Assert.False(Find<Image>("imageKeys").enabled);
		Assert.Equal("sound pickUp_key\n", Run("touch Cat item_Key"));
		Assert.True(game.hasKey && Find<Image>("imageKeys").enabled);
		Run("touch Cat item_Star", "touch Cat item_Apple", "touch Cat item_Juice");
		player.transform.position = new Vector3(0, 0, 15);
		Run("wait 0.02", "touch Cat item_Duck");
		// 220 in all: 10, 50 and 100 from three pick-ups and 20 from each of the other three.
		Assert.Equal(10 + 50 + 100 + 3 * 20, game.score);
		Assert.Equal(2, player.speed);
		Assert.Equal("10", Find<Text>("juiceText").text);
		Assert.True(Shown("appleI") && Shown("juiceI") && Shown("duckI"));
		Assert.False(Shown("item_Duck"));
		Run("wait 4");
		Assert.InRange(Cat.y, 4, 5);
		Assert.InRange(Find<Slider>("appleSlider").value, 25.5f, 26.5f);
		Run("wait 12");
		Assert.False(Shown("duckI"));
		Assert.True(game.timePowerFly <= 0);
	}

	[Fact]
	public void TheKeyOpensTheExit_AndTheWonLevelIsSaved()
	{
		Assert.Equal("sound pop_ahh\n", Run("touch Cat Watchtower_Entrance_winGame"));
		Assert.True(Find<Image>("imageKeys").enabled);
		Run("untouch Cat Watchtower_Entrance_winGame");
		Assert.False(Find<Image>("imageKeys").enabled);

		// With the key the exit plays two sounds and an interstitial; the win panel follows 1.1 s
		// later, and 4 s on the score of 150 earns one star.
		Assert.Equal("sound pickUp_key\nsound yeahoo\nad interstitial shown\n", Run("touch Cat item_Key", "touch Cat Watchtower_Entrance_winGame"));
		Assert.Equal("Success Cat", player.anim.playing);
		Assert.Equal("sound level_won\nmusic off\n", Run("wait 1.1"));
		Assert.True(Shown("PanelLevelWon") && !Shown("Enemy") && !Shown("EnemyCanvas"));
		Run("wait 4");
		Assert.Equal("Score: 150", Find<Text>("TextScore").text);
		Assert.Equal(1, game.stars);
		Assert.True(Find<Image>("Star_1").enabled && !Find<Image>("Star_2").enabled);

		// Three saved stars survive a later one-star win of level 1, while level 2's first win
		// saves 1.
		PlayerPrefs.SetInt("stars1", 3);
		Assert.Contains("level 1 loaded", Run("click OnRestartGameButton_LevelWon"));
		Win();
		Assert.Contains("level 2 loaded", Run("click OnPlayButton_LevelWon"));
		Win();
		Assert.Contains("level 0 loaded", Run("click OnButtonHome_LevelWon"));
		Assert.Equal(3, PlayerPrefs.GetInt("stars1"));
		Assert.Equal(1, PlayerPrefs.GetInt("stars2"));
		Assert.Equal(1, PlayerPrefs.GetInt("2"));
	}

	/// <summary>
	/// Wait makes the controller rate the level in the next frame. At 270 points 63 s gives 3 stars
	/// and 64 s gives 2; 135 points give 1 star up to 93 s and none at 94; 134 points give none
	/// even at 33 s.
	/// </summary>
	[Theory]
	[InlineData(270, 63, 3)]
	[InlineData(270, 64, 2)]
	[InlineData(180, 83, 2)]
	[InlineData(135, 93, 1)]
	[InlineData(135, 94, 0)]
	[InlineData(134, 33, 0)]
	public void StarsComeFromScoreAndTime(int score, float time, int stars)
	{
		game.score = score;
		game.time = time;
		game.gameState = GameController.GameState.Wait;
		Run("wait 0.02");
		Assert.Equal(stars, game.stars);
	}

	[Fact]
	public void LavaFailsTheLevel_AndARestartBanksTheCoins()
	{
		Run("touch Cat Coin1", "bump Cat Lava_Block");
		Assert.Equal("sound level_Failed\nmusic off\n", Run("wait 0.7"));
		Assert.True(Shown("PanelLevelFailed") && !Shown("PanelInProgress"));
		Assert.Contains("level 1 loaded", Run("click OnRestartGameButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("allcoins"));
	}

	[Fact]
	public void AFallBelowMinus30FailsTheLevel()
	{
		// Falling from rest under the stub's 9.81 gravity, the cat reaches y -30 after about
		// √(60/9.81) ≈ 2.47 s: nothing is printed for 2.4 s, and the failure comes within 0.2 s
		// more.
		player.transform.position = new Vector3(50, 0, 0);
		Assert.Equal("", Run("wait 2.4"));
		Assert.Contains("sound level_Failed", Run("wait 0.2"));
		Assert.True(Shown("PanelLevelFailed") && player.rb.isKinematic);
	}

	[Fact]
	public void PauseFreezesTheGame_AndExitBanksTheCoins()
	{
		Run("touch Cat Coin1", "click OnButtonRight", "click OnPauseButton");
		Assert.True(Shown("PanelLevelPaused") && player.rb.isKinematic);
		Vector3 cat = Cat, foe = enemy.transform.position;
		Run("wait 1");
		// While paused nothing moves; on resume the right button clicked before the pause still
		// moves the cat.
		Assert.Equal(cat.ToString(), Cat.ToString());
		Assert.Equal(foe.ToString(), enemy.transform.position.ToString());
		Run("click OnButtonOptions");
		Assert.True(Shown("PanelSounds") && !Shown("PanelLevelPaused"));
		Run("click OnButtonSoundsBack");
		Assert.True(Shown("PanelLevelPaused"));
		Run("click OnResumeGameButton", "wait 1");
		Assert.True(Shown("PanelInProgress") && Cat.x > cat.x);
		Assert.Contains("level 0 loaded", Run("click OnButtonExit"));
		Assert.Equal(1, PlayerPrefs.GetInt("allcoins"));
	}

	[Fact]
	public void EnemiesChaseAreStompedDieAndComeBackCountSpawnsTimes()
	{
		Run("wait 1");
		Assert.InRange(enemy.transform.position.z, 4.9f, 5.1f);
		Run("key j", "wait 0.8");
		// The stomp takes one from the enemy's count of 3, so damageCount and its slider both read
		// 2.
		Assert.Equal("sound hitEnemy\n", Run("bump Cat Enemy", "unbump Cat Enemy"));
		Run("wait 0.3");
		Assert.Equal(2, enemy.damageCount);
		Assert.Equal(2, enemy.slider.value);

		Run("wait 2");
		player.transform.position = new Vector3(8, 0, 0);
		enemy.transform.position = new Vector3(6, 0, 0);
		// With the enemy at x 6, its bump pushes the cat at x 8 along +x at 1 unit per second, and
		// soon the cat's health is gone.
		Run("bump Enemy Cat");
		Assert.InRange(player.rb.velocity.x, 0.99f, 1.01f);
		Run("wait 0.3");
		Assert.Contains("sound level_Failed", Run("wait 1"));
		Assert.Equal(0, player.playerHealth);
	}

	[Fact]
	public void APowerJumpDeals10AndIsUsedUp_AndTheEnemyReturnsCountSpawnsTimes()
	{
		// The power jump takes damageCount from 3 to -7, which is 10 in one hit, and adds 20 and
		// 15 to the score; the enemy then hides at its spawner and returns 3 s later with 3.
		Run("touch Cat item_Juice", "key j", "wait 0.2", "key j", "wait 0.8", "bump Cat Enemy", "unbump Cat Enemy", "wait 0.3");
		Assert.False(player.powerJump);
		Assert.Equal(-7, enemy.damageCount);
		Assert.Equal(20 + 15, game.score);
		Run("wait 1");
		Assert.False(Find<Renderer>("EnemyBody").enabled);
		Assert.Equal(enemy.Spawner.position.ToString(), enemy.transform.position.ToString());
		Run("wait 3");
		Assert.True(Find<Renderer>("EnemyBody").enabled);
		Assert.Equal(3, enemy.damageCount);

		// Put in the hit state with one point left, the enemy dies within 6 s.
		enemy.enemyState = EnemyController.EnemyState.Hit;
		enemy.damageCount = 1;
		Run("wait 6");
		Assert.False(Find<Renderer>("EnemyBody").enabled);
		Assert.Equal(EnemyController.EnemyState.Death, enemy.enemyState);
	}

	[Fact]
	public void TheHudFollowsTheGame()
	{
		Run("touch Cat Coin1", "wait 65");
		Assert.Equal("0000001", Find<Text>("TextCoins").text);
		Assert.Equal("Score:10", Find<Text>("TextScore").text);
		Assert.Equal("01:05", Find<Text>("TextTime").text);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BlocksTurnAtTheirBounds_AndCarryThePlayer(bool backwards)
	{
		// A fresh block replaces the level's elevator so its settings are known. 500 frames of
		// 0.02 s make 10 s, room for 6-unit legs at 2 per second (3 s each) plus 1 s stops, so the
		// carried cat must reach both bounds whichever way the block starts.
		GameObject.Find("ElevatorBlock").SetActive(false);
		GameObject elevator = new GameObject("ElevatorBlock");
		elevator.AddComponent<Collider>();
		BlockMovement block = elevator.AddComponent<BlockMovement>();
		block.changeStartDirection = backwards;
		block.moveHorizontal = true;
		block.distanceFrom = -3;
		block.distanceTo = 3;
		block.stopTime = 1;
		block.speed = 2;
		float low = 100, high = -100;
		Run("bump Cat ElevatorBlock");
		for (int i = 0; i < 500; i++)
		{
			Run("wait 0.02");
			low = System.Math.Min(low, Cat.x);
			high = System.Math.Max(high, Cat.x);
		}
		Assert.InRange(low, -3.1f, -2.9f);
		Assert.InRange(high, 2.9f, 3.1f);
		Run("unbump Cat ElevatorBlock");
		float x = Cat.x;
		Run("wait 2");
		Assert.Equal(x, Cat.x);
	}

	[Fact]
	public void EffectsAreRemovedOrOnlyDeactivatedOnceTheirParticlesEnd()
	{
		Run("wait 1");
		Assert.True(Shown("Poof") && Shown("Sparkles"));
		Run("wait 0.5");
		Assert.DoesNotContain(Engine.scene, go => go.name == "Poof");
		Assert.Contains(Engine.scene, go => go.name == "Sparkles" && !go.activeSelf);
	}

	[Fact]
	public void AnObjectLeavingTheSkyTriggerIsDestroyed()
	{
		Run("untouch SkyTrigger Coin1");
		Assert.DoesNotContain(Engine.scene, go => go.name == "Coin1");
	}
}
