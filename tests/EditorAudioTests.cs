using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Issues 11 and 12: the terrain editor (scenes 5-7), ads, audio and the microphone permission.
public class EditorAudioTests
{
	public EditorAudioTests()
	{
		Player.Reset();
		Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "editoraudiotests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Player.PersistentDataPath);
		Scenes.RegisterAll();
	}

	static GameController PlayStage(string level)
	{
		Hashtable data = new Hashtable();
		data.Add(GameController.StageData, new StageData(level, 0, 0));
		SceneLoader.LoadLevel(4, data);
		Assert.True(Player.RunUntil(() => GameController.Instance != null && GameController.Instance.state == GameState.BallAppeared, 10));
		return GameController.Instance;
	}

	// The stage's editor, as a stage's ReturnToEditor opens it.
	static TerrainEditorController OpenEditor(string level)
	{
		PlayStage(level).ReturnToEditor();
		Player.Run(0.2f);
		Assert.Equal(6, Player.CurrentScene);
		return TerrainEditorController.Instance;
	}

	static Vector2 ScreenPointOf(TerrainEditorController editor, Vector3 world)
	{
		Vector3 screen = editor.mainCamera.WorldToScreenPoint(world);
		return new Vector2(screen.x, screen.y);
	}

	// A tile on the screen below the editor's panel.
	static Tile VisibleTile(TerrainEditorController editor, Func<Tile, bool> match)
	{
		return editor.level.GetTiles().First(t =>
		{
			Vector2 p = ScreenPointOf(editor, t.transform.position);
			return match(t) && p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < 1000;
		});
	}

	static void Tap(Vector2 screen)
	{
		Player.Tap(screen);
		Player.Run(0.1f);
	}

	[Fact]
	public void APickupSetInTheEditorAndSavedComesBackFromTheLevel()
	{
		TerrainEditorController editor = OpenEditor("pack1_stage1");
		Tile tile = VisibleTile(editor, t => t.data.pickupData == null);

		Tap(ScreenPointOf(editor, tile.transform.position));
		Assert.Equal(tile.data.position, editor.selectedTileData.position);

		TerrainEditorGuiPropertySelectController properties = TerrainEditorGuiPropertySelectController.Instance;
		properties.SelectPickupProperty();
		properties.ActiveSelectPanel(false);
		TerrainEditorPanelController.Instance.SaveLevel();

		LevelData saved = LevelData.CreateFromSave("pack1_stage1");
		PickupData pickup = saved.tiles[tile.data.position.index, tile.data.position.height].pickupData;
		Assert.NotNull(pickup);
		Assert.Equal(PickupType.Coin, pickup.type);
		Assert.Single(saved.checkpointValues);

		GameController game = PlayStage("pack1_stage1");
		Assert.NotNull(game.levelController.level.GetTile(tile.data.position).data.pickupData);
	}

	[Fact]
	public void ATapAfterAPanPicksACellAgain()
	{
		TerrainEditorController editor = OpenEditor("pack1_stage1");
		Vector3 cameraBefore = editor.mainCamera.transform.position;

		Player.Drag(new Vector2(600, 500), new Vector2(300, 500));
		Player.Run(0.5f);
		Assert.True(editor.mainCamera.transform.position.x > cameraBefore.x);
		Assert.Equal(new Position(0, 1), editor.selectedTileData.position);

		Tile tile = VisibleTile(editor, t => t.data.position.index > 1);
		Tap(ScreenPointOf(editor, tile.transform.position));
		Assert.Equal(tile.data.position, editor.selectedTileData.position);
	}

	static int InterstitialsShown()
	{
		return Player.Log.Count(line => line.Contains("interstitial") && line.EndsWith("shown"));
	}

	// Each loss in a stage of its own scene, as a restart after the results would load it.
	static int LoseBalls(int losses)
	{
		int shown = InterstitialsShown();
		for (int i = 0; i < losses; i++)
		{
			PlayStage("pack1_stage1").KillBall();
			Player.Run(0.7f);
			Assert.Equal(shown, InterstitialsShown());
			Player.Run(0.2f);
			shown = InterstitialsShown();
		}
		return shown;
	}

	[Fact]
	public void TheFifthLossShowsAnInterstitialAndRemoveAdsStopsIt()
	{
		Assert.Equal(0, LoseBalls(4));
		Assert.Equal(1, LoseBalls(1));
		Assert.Equal(0, PlayerPrefs.GetInt("BallKilled", -1));

		SaveManager.Instance.SetRemoveAdsPurchased(true);
		Assert.Equal(1, LoseBalls(5));
	}

	[Fact]
	public void AnOfferWallCreditAddsCoinsOnceTheWallWasOpened()
	{
		SceneLoader.LoadLevel(2);
		Assert.True(Player.RunUntil(() => MenuController.Instance != null && SaveManager.Instance != null, 5));
		Player.Run(1f);

		SupersonicStandIn.CreditOfferwall(50);
		Assert.Equal(0, coinpl.SwtichToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()));

		Assert.True(AdvertManager.Instance.LaunchOfferWall("coin"));
		SupersonicStandIn.CreditOfferwall(200);
		Assert.Equal(200, coinpl.SwtichToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()));
		Assert.Contains(Player.Log, line => line.Contains("OfferwallAdCreditedEvent, current coin = 200"));
	}

	[Fact]
	public void TheMenuPlaysItsMusicAndAClipPlayedTwiceKeepsItsNewestStream()
	{
		SceneLoader.LoadLevel(2);
		Assert.True(Player.RunUntil(() => AndroidNativeAudio.Streams.Any(s => s.Type == NativeAudioType.Music), 5));
		AndroidNativeAudio.Sound menuMusic = AndroidNativeAudio.Sounds.Single(s => s.Type == NativeAudioType.Music);
		Assert.Equal("Music/Menu.ogg", menuMusic.Path);

		int streams = AndroidNativeAudio.Streams.Count;
		ButtonController.onClickEvent(true);
		ButtonController.onClickEvent(true);
		AndroidNativeAudio.Stream first = AndroidNativeAudio.Streams[streams];
		AndroidNativeAudio.Stream newest = AndroidNativeAudio.Streams[streams + 1];
		Assert.Equal("Sound/ButtonClick.wav", AndroidNativeAudio.Sounds.Single(s => s.Type == NativeAudioType.Sound && s.Id == newest.SoundId).Path);

		AndroidNativeAudioPlayer.Pause("ButtonClick", NativeAudioType.Sound);
		Assert.Equal(AndroidNativeAudio.StreamState.Paused, newest.State);
		AndroidNativeAudioPlayer.Stop("ButtonClick", NativeAudioType.Sound);
		Assert.Equal(AndroidNativeAudio.StreamState.Stopped, newest.State);
		Assert.Equal(AndroidNativeAudio.StreamState.Playing, first.State);

		AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Sound);
		Assert.Equal(0, AndroidNativeAudio.PoolSize(NativeAudioType.Sound));
	}

	[Fact]
	public void TheMicrophonePermissionIsGrantedAfterTheRequest()
	{
		Assert.False(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
		ApplicationPermissions.RequestPermissions(PermissionType.RECORD_AUDIO);
		Assert.True(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
	}
}
