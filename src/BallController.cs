using UnityEngine;

/// <summary>
/// Moves the ball to the beat: at every beat it hops to the next column, one tile higher when the
/// player tapped within Epsilon of the beat, and lands half a beat later on the highest tile of
/// that column it can reach; with none it falls.
/// </summary>
public class BallController : MonoBehaviour, IInputListener
{
	public Ball ball;
	public float Epsilon = 0.12f;

	[HideInInspector]
	public float BeatTime;
	[HideInInspector]
	public float JumpTime;

	public System.Action<LaneType> onLaneChange = a => {};

	private LaneType lane;
	private bool jumpOnNextBeat;
	private bool hopping;
	private bool hopRaised;
	private float landTime;

	public void Initialize(Position startPosition)
	{
		ball.SetPosition(startPosition);
		lane = LaneCalculator.GetDifficultyForHeight(startPosition.height, ConfigDatabase.Instance.levelConfig);

		GameController.Instance.inputController.AddInputListener(this);
		GameController.Instance.onBallAppeared += ball.ShowCharacter;
	}

	public void InputOccured(InputEventType inputType)
	{
		if (inputType != InputEventType.TouchStart || GameController.Instance.state != GameState.Playing)
		{
			return;
		}

		// The tap belongs to the nearer of the last beat and the next one.
		BeatController beatController = GameController.Instance.beatController;
		float lastBeat = beatController.LastBeatTime;
		float nextBeat = lastBeat + beatController.BeatInterval;

		JumpTime = Time.time;
		BeatTime = JumpTime - lastBeat < nextBeat - JumpTime ? lastBeat : nextBeat;

		if (Mathf.Abs(BeatTime - JumpTime) >= Epsilon)
		{
			return;
		}

		if (BeatTime == nextBeat)
		{
			jumpOnNextBeat = true;
		}
		else if (hopping)
		{
			hopRaised = true;
		}
	}

	/// <summary>
	/// Told by LevelController at each beat.
	/// </summary>
	public void OnBeat(float beatTime)
	{
		if (GameController.Instance.state != GameState.Playing)
		{
			return;
		}

		BeatTime = beatTime;
		hopping = true;
		hopRaised = jumpOnNextBeat;
		jumpOnNextBeat = false;
		landTime = beatTime + GameController.Instance.beatController.BeatInterval / 2f;
	}

	void Update()
	{
		if (hopping && Time.time >= landTime)
		{
			hopping = false;
			Land();
		}
	}

	void Land()
	{
		GameController game = GameController.Instance;
		Level level = game.levelController.level;
		Position from = ball.GetPosition();
		int reach = from.height + (hopRaised ? 1 : 0);

		// The highest column top at or below the reach; a column that rises above it is a wall.
		Tile target = null;
		for (int height = reach; height >= 0 && target == null; height--)
		{
			Tile tile = level.GetTile(new Position(from.index + 1, height));
			if (tile != null && level.GetTile(new Position(from.index + 1, height + 1)) == null)
			{
				target = tile;
			}
		}

		if (target == null)
		{
			ball.Fall();
			game.KillBall();
			return;
		}

		Position position = target.data.position;
		ball.SetPosition(position);

		LaneType newLane = LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);
		if (newLane != lane)
		{
			lane = newLane;
			onLaneChange(lane);
		}

		// Before the checkpoint, so that the checkpoint keeps its own column's progress.
		int lastColumn = game.levelController.LastColumn;
		game.playStatsController.SetProgress((float)position.index / lastColumn);

		if (target.data.pickupData != null)
		{
			game.PickUp(target.data);
		}
		if (level.data.checkpointValues.ContainsKey(position))
		{
			game.SaveCheckpoint(target.data);
		}

		if (position.index >= lastColumn)
		{
			game.FinishGame();
		}
	}
}
