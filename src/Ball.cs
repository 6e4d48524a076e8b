using UnityEngine;

/// <summary>
/// The player's ball: the tile it stands on, its graphics shown once it appears with the used
/// character's sprite, and a fall.
/// </summary>
public class Ball : MonoBehaviour
{
	public GameObject graphics;
	public BallSpriteAnimation spriteAnimation;
	public float fallSpeed = 600f;

	private Position position;
	private bool falling;

	public void Appear()
	{
		graphics.SetActive(true);
	}

	/// <summary>
	/// Told by GameController.onBallAppeared.
	/// </summary>
	public void ShowCharacter(CharacterId character)
	{
		spriteAnimation.Initialize(Database.Instance.GetBallPrefab(character).spriteResourceName);
	}

	public Position GetPosition()
	{
		return position;
	}

	/// <summary>
	/// Stands the ball on the tile at the position (on top of the cell, as Level places tiles).
	/// </summary>
	public void SetPosition(Position position)
	{
		this.position = position;

		ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
		transform.localPosition = new Vector3(position.index * config.tileWidth + config.tileWidth / 2f, position.height * config.tileHeight, 0f);
	}

	public void Fall()
	{
		falling = true;
	}

	void Update()
	{
		if (falling)
		{
			transform.localPosition += Vector3.down * fallSpeed * Time.deltaTime;
		}
	}
}
