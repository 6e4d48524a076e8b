/*
 * Each test starts from a new game and reaches its scene through SceneLoader. The menu is in scene
 * 2, and a stage is in scene 4 with its StageData passed in a Hashtable. The editor opens either
 * from the menu's editor button in scene 5 or from a stage's ReturnToEditor in scene 6. Editor
 * cells are tapped at their screen position, projected through the editor's camera, and results
 * are read from the status text, the selected tile and the saved level. Ads are checked through
 * Player.Log lines, and audio through AndroidNativeAudio's lists of sounds and streams.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The terrain editor (scenes 5-7), ads, audio, quality, the microphone permission
// and sharing.
public class EditorAudioTests
{
	public EditorAudioTests()
	{
		TestGame.NewStart();
	}

	/// <summary>
	/// Waits up to five seconds for both the menu and the save manager to exist, then runs one more
	/// second of frames.
	/// </summary>
	static void OpenMenu()
	{
		SceneLoader.LoadLevel(2);
		Assert.True(Player.RunUntil(() => MenuController.Instance != null && SaveManager.Instance != null, 5));
		Player.Run(1f);
	}

	/// <summary>
	/// One Step starts the load before the wait, which gives the stage ten seconds to reach
	/// BallAppeared; pack and level are both 0.
	/// </summary>
	static GameController PlayStage(string level)
	{
		Hashtable data = new Hashtable();
		data.Add(GameController.StageData, new StageData(level, 0, 0));
		SceneLoader.LoadLevel(4, data);
		Player.Step();
		Assert.True(Player.RunUntil(() => GameController.Instance != null && GameController.Instance.state == GameState.BallAppeared, 10));
		return GameController.Instance;
	}

	// pack1_stage1's editor, as the stage's ReturnToEditor opens it. Its column 3 has tiles at
	// heights 0 and 1, the upper one with a point.
	static TerrainEditorController OpenStageInEditor()
	{
		PlayStage("pack1_stage1").ReturnToEditor();
		Player.Run(0.2f);
		Assert.Equal(6, Player.CurrentScene);
		return TerrainEditorController.Instance;
	}

	// A tap on the centre of the cell, where the editor's marker stands when it is picked.
	static void TapCell(TerrainEditorController editor, int index, int height)
	{
		// Cells are 100 units wide and tall: cell (3, 2) is tapped at world (350, 150), and cell
		// (3, 4) at (350, 350), where the marker is then checked to stand.
		Vector3 screen = editor.mainCamera.WorldToScreenPoint(new Vector3(index * 100 + 50, height * 100 - 50, 0));
		Player.Tap(new Vector2(screen.x, screen.y));
		Player.Run(0.1f);
	}

	static string Status()
	{
		return TerrainEditorPanelController.Instance.statusText.text;
	}

	[Fact]
	public void TheMenusEditorButtonOpensTesttubeWhereATapPicksACellTheCameraMovesAndSaveKeepsItWhole()
	{
		OpenMenu();
		LevelData shipped = LevelData.CreateFromSave("testtube");
		UnityEngine.Object.FindObjectOfType<MainMenuGui>().ButtonEditorPressed();
		Player.Run(0.2f);
		Assert.Equal(5, Player.CurrentScene);
		Assert.Equal("Pálya betöltve: testtube", Status());
		TerrainEditorController editor = TerrainEditorController.Instance;
		// Frames without a touch read the mouse.
		Assert.DoesNotContain(Player.Log, line => line.Contains("IndexOutOfRangeException"));

		TapCell(editor, 3, 2);
		Assert.Equal(new Position(3, 2), editor.selectedTileData.position);
		Assert.NotNull(editor.level.GetTile(new Position(3, 2)));
		// Saving and reading testtube back must keep the same number of columns and the same top
		// height in each.
		TerrainEditorPanelController.Instance.SaveLevel();
		LevelData saved = LevelData.CreateFromSave("testtube");
		Assert.Equal(shipped.tiles.GetLength(0), saved.tiles.GetLength(0));
		for (int index = 0; index < shipped.tiles.GetLength(0); index++)
		{
			Assert.Equal(shipped.GetTopHeight(index), saved.GetTopHeight(index));
		}

		TapCell(editor, 3, 4);
		Assert.Equal(new Vector3(350, 350, 0), editor.selectObject.transform.position);

		Transform camera = editor.mainCamera.transform;
		float x = camera.position.x;
		TerrainEditorCameraController.Instance.MovingCamera(TerrainEditorCameraController.MovingType.Right);
		Assert.Equal(x + 100, camera.position.x);

		TerrainEditorCameraController.Instance.CameraToSelected();
		Assert.Equal(new Vector3(350, 550, 0), camera.position);
	}

	[Fact]
	public void ACellLeftOfAndBelowTheLevelWarnsAndStaysAtZero()
	{
		TerrainEditorController editor = OpenStageInEditor();
		// Picks a cell other than (0, 0) first, so that the clamp to (0, 0) below is a real
		// change.
		TapCell(editor, 3, 1);

		// Cell (-1, -1) lies at world (-50, -150), outside the level, so the selection is held at
		// (0, 0) and the status warns.
		TapCell(editor, -1, -1);
		Assert.Equal(new Position(0, 0), editor.selectedTileData.position);
		Assert.Equal("Ez a mező már nem a pálya része. (Mozgasd a kamerát)", Status());
	}

	[Fact]
	public void APanDoesNotPickAndATapAfterItPicksACellAgain()
	{
		TerrainEditorController editor = OpenStageInEditor();
		float x = editor.mainCamera.transform.position.x;

		// A leftward drag from x 600 to 300 moves the camera to the right, and the selection stays
		// at (0, 1) instead of following the finger.
		Player.Drag(new Vector2(600, 500), new Vector2(300, 500));
		Player.Run(0.5f);
		Assert.True(editor.mainCamera.transform.position.x > x);
		Assert.Equal(new Position(0, 1), editor.selectedTileData.position);

		TapCell(editor, 7, 1);
		Assert.Equal(new Position(7, 1), editor.selectedTileData.position);
	}

	[Fact]
	public void ThePropertiesDeleteAndToggleATilesPickupAndAnEmptyCellWarns()
	{
		TerrainEditorController editor = OpenStageInEditor();
		TerrainEditorGuiPropertySelectController properties = TerrainEditorGuiPropertySelectController.Instance;
		Position top = new Position(3, 1);

		TapCell(editor, 3, 1);
		properties.SelectPickupProperty();
		properties.DeleteProperty();
		Assert.Null(editor.level.GetTile(top).data.pickupData);

		// The tap is on the lower tile of column 3, yet the coin is set on the tile at (3, 1), the
		// column's upper tile.
		TapCell(editor, 3, 0);
		properties.CreateOrDeletePickUp(PickupType.Coin);
		Assert.Equal(PickupType.Coin, editor.level.GetTile(top).data.pickupData.type);
		Assert.NotNull(editor.level.GetTile(top).GetComponentInChildren<Pickup>());
		properties.CreateOrDeletePickUp(PickupType.Coin);
		Assert.Null(editor.level.GetTile(top).data.pickupData);

		// Cell (3, 5) has no tile, so choosing the pickup property only warns.
		TapCell(editor, 3, 5);
		properties.SelectPickupProperty();
		Assert.Equal("Nem jelöltél ki elemet.", Status());
	}

	[Fact]
	public void APickupSetInTheEditorAndSavedComesBackAndIsPlayed()
	{
		TerrainEditorController editor = OpenStageInEditor();
		// Choosing the pickup property on (2, 1) gives it a coin, which the save keeps beside the
		// point already on (3, 1) and the stage's single checkpoint.
		TapCell(editor, 2, 1);
		TerrainEditorGuiPropertySelectController.Instance.SelectPickupProperty();
		TerrainEditorGuiPropertySelectController.Instance.ActiveSelectPanel(false);
		TerrainEditorPanelController.Instance.SaveLevel();

		LevelData saved = LevelData.CreateFromSave("pack1_stage1");
		Assert.Equal(PickupType.Coin, saved.tiles[2, 1].pickupData.type);
		Assert.Equal(PickupType.Point, saved.tiles[3, 1].pickupData.type);
		Assert.Single(saved.checkpointValues);

		GameController game = PlayStage("pack1_stage1");
		Assert.NotNull(game.levelController.level.GetTile(new Position(2, 1)).data.pickupData);
	}

	static int InterstitialsShown()
	{
		return Player.Log.Count(line => line.Contains("interstitial") && line.EndsWith("shown"));
	}

	// Each loss in a stage of its own scene, as a restart after the results would load it; an
	// interstitial comes 0.8 s after a loss or not at all.
	static int LoseBalls(int losses)
	{
		// Worked: after a loss, nothing may show by 0.7 s, and whatever has appeared by 0.9 s is
		// counted; the value returned is the log's total count, not the count for this call.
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
		// Four losses show no interstitial and the fifth shows one, after which the BallKilled
		// count is back at 0; with remove ads bought, five more losses leave the total at 1.
		Assert.Equal(0, LoseBalls(4));
		Assert.Contains("AdProvider LoadRewardVideo", Player.Log);
		Assert.Equal(1, LoseBalls(1));
		Assert.Equal(0, PlayerPrefs.GetInt("BallKilled", -1));

		SaveManager.Instance.SetRemoveAdsPurchased(true);
		Assert.Equal(1, LoseBalls(5));
	}

	[Fact]
	public void AnOfferWallCreditAddsCoinsOnceTheWallWasOpened()
	{
		OpenMenu();
		// A credit that arrives before the offer wall is launched adds no coins; a credit after
		// the launch adds its full 200.
		SupersonicStandIn.CreditOfferwall(50);
		Assert.Equal(0, coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()));

		Assert.True(AdvertManager.Instance.LaunchOfferWall("coin"));
		SupersonicStandIn.CreditOfferwall(200);
		Assert.Equal(200, coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()));
		Assert.Contains("I got OfferwallAdCreditedEvent, current coin = 200", Player.Log);
	}

	static AndroidNativeAudio.Stream[] StreamsOf(string path)
	{
		// A stream is matched to a sound by type and id, then by path, so a stream whose sound has
		// been unloaded is no longer found.
		return AndroidNativeAudio.Streams.Where(s => AndroidNativeAudio.Sounds.Any(d => d.Type == s.Type && d.Id == s.SoundId && d.Path == path)).ToArray();
	}

	// The menu opens its panel with a sound for each button, so PanelOpen plays more than once.
	[Fact]
	public void TheMenuPlaysItsMusicAndPanelSoundsAndAClipKeepsItsNewestStream()
	{
		OpenMenu();
		Assert.Equal(AndroidNativeAudio.StreamState.Playing, StreamsOf("Music/Menu.ogg").Single().State);
		AndroidNativeAudio.Stream[] panelOpen = StreamsOf("Sound/PanelOpen.wav");
		Assert.True(panelOpen.Length > 1);
		// The controls below act on the clip's newest stream only: the first stream keeps volume 1
		// after the newest is set to 0.5.
		AndroidNativeAudio.Stream first = panelOpen[0], newest = panelOpen.Last();

		AndroidNativeAudioPlayer.SetVolume("PanelOpen", 0.5f, NativeAudioType.Sound);
		Assert.Equal(0.5f, newest.LeftVolume);
		AndroidNativeAudioPlayer.Pause("PanelOpen", NativeAudioType.Sound);
		Assert.Equal(AndroidNativeAudio.StreamState.Paused, newest.State);
		AndroidNativeAudioPlayer.Resume("PanelOpen", NativeAudioType.Sound);
		Assert.Equal(AndroidNativeAudio.StreamState.Playing, newest.State);
		AndroidNativeAudioPlayer.Stop("PanelOpen", NativeAudioType.Sound);
		Assert.Equal(AndroidNativeAudio.StreamState.Stopped, newest.State);
		Assert.Equal(1f, first.LeftVolume);

		// Unload frees the clip's sound, whether it was played or not.
		string neverPlayed = AndroidNativeAudio.Sounds.First(d => d.Type == NativeAudioType.Sound && !AndroidNativeAudio.Streams.Any(s => s.Type == d.Type && s.SoundId == d.Id)).Path;
		string neverPlayedId = Path.GetFileNameWithoutExtension(neverPlayed);
		Assert.True(AndroidNativeAudioPlayer.IsLoaded(neverPlayedId, NativeAudioType.Sound));
		AndroidNativeAudioPlayer.Unload("PanelOpen", NativeAudioType.Sound);
		AndroidNativeAudioPlayer.Unload(neverPlayedId, NativeAudioType.Sound);
		Assert.DoesNotContain(AndroidNativeAudio.Sounds, d => d.Path == "Sound/PanelOpen.wav" || d.Path == neverPlayed);
		Assert.False(AndroidNativeAudioPlayer.IsLoaded(neverPlayedId, NativeAudioType.Sound));

		AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Sound);
		Assert.Equal(0, AndroidNativeAudio.PoolSize(NativeAudioType.Sound));
		Assert.False(AndroidNativeAudioPlayer.IsLoaded("PanelOpen", NativeAudioType.Sound));
	}

	[Fact]
	public void AStagePlaysItsMusicACutABeatUntilTheBallFalls()
	{
		GameController game = PlayStage("pack1_stage1");
		Player.Tap(new Vector2(360, 640));
		// The first tap starts the run; the second part of the stage music starts within five
		// seconds, while the first part has played once.
		Assert.True(Player.RunUntil(() => StreamsOf("Music/ingame001_2.ogg").Length == 1, 5));
		Assert.Single(StreamsOf("Music/ingame001_1.ogg"));

		game.KillBall();
		Assert.Equal(AndroidNativeAudio.StreamState.Stopped, AndroidNativeAudio.Streams.Last(s => s.Type == NativeAudioType.Music).State);
	}

	[Fact]
	public void LowQualityIsSavedAndToldAndStopsThePickupAnimations()
	{
		PlayStage("pack1_stage1");
		QualitySettingsData told = null;
		// If the event is not raised, told stays null and reading its preset fails the test.
		QualityManager.Instance.onQualityChanged += settings => told = settings;
		QualityManager.Instance.SetQuality(QualityPreset.Low);
		Assert.Equal(QualityPreset.Low, told.preset);
		Assert.Equal(QualityPreset.Low, SaveManager.Instance.GetQualitySettings().preset);

		// A new load of the stage builds its pickups under the saved Low setting, and each
		// pickup's animator must be off.
		PlayStage("pack1_stage1");
		Pickup[] pickups = GameController.Instance.levelController.level.GetComponentsInChildren<Pickup>();
		Assert.NotEmpty(pickups);
		Assert.All(pickups, pickup => Assert.False(pickup.animator.enabled));
	}

	[Fact]
	public void TheMicrophonePermissionIsGrantedAfterTheRequest()
	{
		Assert.False(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
		ApplicationPermissions.RequestPermissions(PermissionType.RECORD_AUDIO);
		Assert.True(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
	}

	[Fact]
	public void ShareDataTurnsItsSetFieldsIntoShareParameters()
	{
		SocialHandler.ShareData share = new SocialHandler.ShareData();
		share.link = "http://example.com/stage";
		share.caption = "Stage 5";
		var parameters = share.DataConvertToShareObjectParameters();
		// Only link and caption were set, so the keys are app_id and the two they map to, link to
		// contentURL and caption to title, in that order.
		Assert.Equal(new[] { "app_id", "contentURL", "title" }, parameters.Keys);
		Assert.Equal("http://example.com/stage", parameters["contentURL"]);
		Assert.Equal("Stage 5", parameters["title"]);
	}
}
