/*
 * Checks that progress written through SaveManager and SaveDatabase survives a restart of the host
 * on the same data folder. This includes recovery from the backup file when the main file is
 * damaged, and the move of a save from external storage to the signed-in player's file. Each test
 * keeps the folder its field initializer creates and hands it back to TestGame.NewStart to
 * restart. The level tests save an edited Level through SerializedLevelDataManager, read it with
 * LevelData.CreateFromSave, and check each shipped level's layout and pickups.
 */
using System.Collections.Generic;
using System.IO;
using FullSerializer;
using UnityEngine;
using Xunit;

// The save game through SaveManager and SaveDatabase, the
// level files through SerializedLevelDataManager and LevelData.CreateFromSave.
public class SaveTests
{
	/// <summary>
	/// Runs once per test instance, so each test writes into its own new folder, which Restart then
	/// reuses.
	/// </summary>
	private readonly string dataPath = TestGame.NewStart();

	// The menu as the program opens it: MenuController makes the databases from their prefabs and
	// hands them to SaveManager.Init.
	private static SaveManager StartGame()
	{
		SceneLoader.LoadLevel(2);
		// One frame lets MenuController set up the databases before SaveManager.Instance is read.
		Player.Step();
		return SaveManager.Instance;
	}

	// The host stops and starts again on the same data folder.
	private SaveManager Restart()
	{
		// A new engine on the old folder drops static state, while the files written so far stay.
		TestGame.NewStart(dataPath);
		return StartGame();
	}

	private static string SaveFile(string name)
	{
		// The user id is appended to each file name, so signing in with another id reads and
		// writes other files.
		return Path.Combine(UMU.AndroidStorage.GetInternalStoragePath(), name + Plugin_Miririo.userid);
	}

	[Fact]
	public void SaveManagerChangesSurviveARestart()
	{
		SaveManager save = StartGame();
		// Starting the menu already writes the main save file.
		Assert.True(File.Exists(SaveFile(SaveDatabase.saveFileName)));
		Assert.Equal(0, coinpl.SwitchToReallyNumber(save.GetTotalCollectedCoins()));
		Assert.True(save.IsLevelUnlocked(0, 0));
		Assert.False(save.IsLevelUnlocked(0, 1));
		Assert.False(save.IsLevelPackUnlocked(1));

		save.AddCoinsOutsideOfStage(300);
		save.ReduceCoins(100);
		save.AddOwnedCharacter(CharacterId.Cat);
		save.SetUsedCharacter(CharacterId.Cat);
		save.RegisterLevelResult(0, 0, true, 7, new List<Position> { new Position(4, 2) }, 5);

		save = Restart();
		// Adding 300, taking 100 and adding 5 from the stage give 205. This is stored in the
		// coinpl.Lock form, and translate shows it with a space before each digit.
		Assert.Equal(coinpl.Lock(205), save.GetTotalCollectedCoins());
		Assert.Equal(" 2 0 5", coinpl.translate(save.GetTotalCollectedCoins()));
		Assert.True(save.HasOwnedCharacter(CharacterId.Cat));
		Assert.Equal(CharacterId.Cat, save.GetUsedCharacter());
		Assert.True(save.GetLevelProgress(0, 0).finished);
		Assert.Equal(1, save.GetLevelProgress(0, 0).tries);
		// Seven points earned two stars on this stage.
		Assert.Equal(2, save.GetTotalCollectedStars());
		Assert.True(save.IsCoinCollected(0, 0, new Position(4, 2)));
		// Finishing stage 0 unlocks stage 1 and nothing past it.
		Assert.True(save.IsLevelUnlocked(0, 1));
		Assert.False(save.IsLevelUnlocked(0, 2));
	}

	[Fact]
	public void StarsAndPurchasesUnlockPacksButNothingPastTheLast()
	{
		SaveManager save = StartGame();
		// Three stages with every point: 9 stars, pack 1 needs 6, pack 2 needs 15.
		for (int level = 0; level < 3; level++)
		{
			// Ten points earn all three stars of a stage.
			save.RegisterLevelResult(0, level, true, 10, new List<Position>(), 0);
		}
		Assert.Equal(9, save.GetTotalCollectedStars());
		// 9 stars meet pack 1's 6 but not pack 2's 15.
		Assert.True(save.IsLevelPackUnlocked(1));
		Assert.True(save.IsLevelUnlocked(1, 0));
		Assert.False(save.IsLevelPackUnlocked(2));

		// Buying opens pack 2 without its stars.
		save.PurchaseLevelPack(2);
		Assert.True(save.IsLevelUnlocked(2, 0));

		// A worse run keeps the best points.
		save.RegisterLevelResult(0, 0, false, 2, new List<Position>(), 0);
		Assert.Equal(10, save.GetLevelProgress(0, 0).pointsCollected);
		// Tries count every run, including worse ones.
		Assert.Equal(2, save.GetLevelProgress(0, 0).tries);

		// Every star reaches the last requirement, but no pack follows the last one.
		for (int stage = 0; stage < 15; stage++)
		{
			// Indexes 0 to 14 spread over packs 0 to 2 with five stages each; for example, 7 maps
			// to pack 1, stage 2.
			save.RegisterLevelResult(stage / 5, stage % 5, true, 10, new List<Position>(), 0);
		}
		Assert.True(save.GetTotalCollectedStars() >= ConfigDatabase.Instance.progressConfig.levelpackRequirements[3]);
		// Pack 3 would follow the last pack, so no stage of it unlocks.
		Assert.False(save.IsLevelUnlocked(3, 0));
	}

	[Fact]
	public void ADamagedSaveFallsBackToTheBackup()
	{
		SaveManager save = StartGame();
		save.AddCoinsOutsideOfStage(42);
		save.AddOwnedCharacter(CharacterId.Frog);

		// Text that is not JSON makes the load of the main file fail, so the values come back from
		// the backup, which must therefore hold the latest coins and character.
		File.WriteAllText(SaveFile(SaveDatabase.saveFileName), "damaged");

		save = Restart();
		Assert.Equal(42, coinpl.SwitchToReallyNumber(save.GetTotalCollectedCoins()));
		Assert.True(save.HasOwnedCharacter(CharacterId.Frog));

		// With the backup damaged too, the game starts on an empty save.
		File.WriteAllText(SaveFile(SaveDatabase.saveFileName), "damaged");
		File.WriteAllText(SaveFile(SaveDatabase.backupFileName), "damaged");
		save = Restart();
		Assert.Equal(0, coinpl.SwitchToReallyNumber(save.GetTotalCollectedCoins()));
	}

	[Fact]
	public void AnExternalSaveMovesToTheSignedInPlayersSave()
	{
		SaveManager save = StartGame();
		save.AddCoinsOutsideOfStage(42);
		string external = UMU.AndroidStorage.GetExternalStoragePath();
		Directory.CreateDirectory(external);
		// The files go to external storage under their plain names, without the user id.
		File.Move(SaveFile(SaveDatabase.saveFileName), Path.Combine(external, SaveDatabase.saveFileName));
		File.Move(SaveFile(SaveDatabase.backupFileName), Path.Combine(external, SaveDatabase.backupFileName));

		// A new id signs in, and the restart must find the external save, write it under this id
		// and empty the external folder.
		Plugin_Miririo.userid = "wx_user01";
		try
		{
			save = Restart();
			Assert.Equal(42, coinpl.SwitchToReallyNumber(save.GetTotalCollectedCoins()));
			Assert.True(File.Exists(SaveFile(SaveDatabase.backupFileName)));
			Assert.Empty(Directory.GetFiles(external));
		}
		finally
		{
			// userid is static and outlives the test, so it is put back even when an assertion
			// throws.
			Plugin_Miririo.userid = string.Empty;
		}
	}

	[Fact]
	public void SaveDatabaseRoundTripKeepsTheWholeSave()
	{
		StartGame();
		// The scene's SaveDatabase component holds the SaveData that the menu loaded.
		SaveDatabase saveDatabase = Object.FindObjectOfType<SaveDatabase>();
		SaveData data = saveDatabase.SaveData;
		// Filling stage, music, tutorial and daily challenge fields puts each collection of the
		// save into the round trip.
		SaveData.LevelProgressSave progress = data.GetProgressForLevel(1, 3);
		progress.finished = true;
		progress.pointsCollected = 8;
		progress.tries = 4;
		progress.pickedUpCoins.Add(new SaveData.PositionForSave(5, 2));
		progress.pickedUpCoins.Add(new SaveData.PositionForSave(9, 3));
		data.OwnedMusicList.Add(new SaveData.MusicSave(MusicType.Ingame002));
		data.GetTutorialProgress(2).finished = true;
		data.DailyChallenge.progress.pickedUpCoins.Add(new SaveData.PositionForSave(1, 1));
		saveDatabase.Save(data);

		Restart();
		SaveData loaded = Object.FindObjectOfType<SaveDatabase>().SaveData;
		// The reload must build a new object, and comparing the serialized JSON checks every field
		// at once.
		Assert.NotSame(data, loaded);
		Assert.Equal(Json(data), Json(loaded));
		SaveData.LevelProgressSave loadedProgress = loaded.Progress[new SaveData.LevelId(1, 3)];
		Assert.True(loadedProgress.finished);
		Assert.Contains(new SaveData.PositionForSave(9, 3), loadedProgress.pickedUpCoins);
		Assert.Equal(MusicType.Ingame002, loaded.OwnedMusicList[0].type);
		// Saving moves the freshness past that of a new empty save.
		Assert.True(SaveHelper.GetSaveFreshness(loaded) > SaveHelper.GetSaveFreshness(SaveData.CreateEmpty()));
	}

	/// <summary>
	/// Serializes with FullSerializer. AssertSuccess throws when serializing fails, and the
	/// compressed printer turns the result into one string for comparison.
	/// </summary>
	private static string Json(SaveData data)
	{
		fsData json;
		new fsSerializer().TrySerialize(data, out json).AssertSuccess();
		return fsJsonPrinter.CompressedJson(json);
	}

	[Fact]
	public void ALevelSavedWithPickupsLoadsBackTheSame()
	{
		StartGame();
		Level level = new GameObject("Level").AddComponent<Level>();
		LevelData shipped = LevelData.CreateFromSave("testtube");
		// Empty tiles are skipped and the rest are cloned, so edits on the level leave the shipped
		// data untouched.
		foreach (TileData tile in shipped.tiles)
		{
			if (tile.type != TileType.Empty)
			{
				level.CreateTile(tile.CreateClone());
			}
		}
		// An edit: a coin on the top tile of column 1 and a new top tile on column 2.
		level.GetTile(new Position(1, 1)).data.pickupData = new PickupData(PickupType.Coin);
		level.CreateTile(new TileData(2, 3, TileType.Grass));
		level.Beautify();
		Dictionary<Position, int> checkpoints = new Dictionary<Position, int> { { new Position(2, 3), 1 } };

		// The save must report success before the file is read back.
		Assert.True(new SerializedLevelDataManager().SaveLevelData("testtube", level, checkpoints));

		LevelData edited = LevelData.CreateFromSave("testtube");
		Assert.Equal(TileType.Ground, edited.tiles[2, 2].type);
		Assert.Equal(TileType.Grass, edited.tiles[2, 3].type);
		Assert.Equal(PickupType.Coin, edited.tiles[1, 1].pickupData.type);
		Assert.Equal(1, edited.checkpointValues[new Position(2, 3)]);
		foreach (TileData tile in shipped.tiles)
		{
			TileData other = edited.tiles[tile.position.index, tile.position.height];
			// Columns 1 and 2 were edited, so every other tile must keep its type and pickup type,
			// with null standing for no pickup.
			if (tile.position.index != 1 && tile.position.index != 2)
			{
				Assert.Equal(tile.type, other.type);
				Assert.Equal(tile.pickupData == null ? (PickupType?)null : tile.pickupData.type, other.pickupData == null ? (PickupType?)null : other.pickupData.type);
			}
		}
	}

	[Fact]
	public void EveryShippedLevelLoadsAndCanBeFinished()
	{
		StartGame();
		List<string> names = new List<string> { "testtube" };
		// Tutorial levels are named by each section number from first to last, inclusive.
		for (int section = ConfigDatabase.Instance.tutorialConfig.firstTutorial; section <= ConfigDatabase.Instance.tutorialConfig.lastTutorial; section++)
		{
			names.Add("tutorial" + section);
		}
		foreach (Database.LevelPack pack in Database.Instance.levelPacks)
		{
			// Each pack must list exactly stagesInPack stage names.
			Assert.Equal(ConfigDatabase.Instance.stagesInPack, pack.levelResources.Length);
			names.AddRange(pack.levelResources);
		}

		foreach (string name in names)
		{
			LevelData data = LevelData.CreateFromSave(name);
			int points = 0;
			int previousTop = data.GetTopHeight(0);
			// A level must start on top of column 0.
			Assert.Equal(new Position(0, previousTop), data.startPosition);
			for (int index = 0; index < data.tiles.GetLength(0); index++)
			{
				int top = data.GetTopHeight(index);
				// Reachable: at most one tile higher than the column before.
				Assert.InRange(top, 0, previousTop + 1);
				previousTop = top;
				for (int height = 0; height < data.tiles.GetLength(1); height++)
				{
					PickupData pickup = data.tiles[index, height].pickupData;
					if (pickup != null && pickup.type == PickupType.Point)
					{
						points++;
					}
				}
			}
			// Only pack stages must hold all points of the points config and exactly one
			// checkpoint.
			if (name.StartsWith("pack"))
			{
				Assert.Equal(ConfigDatabase.Instance.pointsConfig.TotalPoints, points);
				Assert.Single(data.checkpointValues);
			}
		}
	}
}
