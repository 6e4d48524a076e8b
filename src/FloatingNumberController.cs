/*
 * Initialize subscribes OnPickup to GameController.onPickup; each pickup then spawns a copy of
 * numberPrefab placed over the picked tile, which rises by floatSpeed units a second for floatTime
 * seconds and is then destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// At each pickup a "+1" floats up from the tile and goes away.
/// </summary>
public class FloatingNumberController : MonoBehaviour
{
	public Text numberPrefab;
	public float floatTime = 0.8f;
	public float floatSpeed = 120f;

	public void Initialize()
	{
		GameController.Instance.onPickup += OnPickup;
	}

	void OnPickup(TileData tileData)
	{
		Text number = Instantiate(numberPrefab);
		// Passing false keeps the prefab's local layout under this parent; the world position is
		// set on the next line.
		number.transform.SetParent(transform, false);
		number.transform.position = GameController.Instance.levelController.level.GetTile(tileData.position).transform.position;
		number.text = "+1";
		number.gameObject.SetActive(true);

		StartCoroutine(Float(number));
	}

	IEnumerator Float(Text number)
	{
		float endTime = Time.time + floatTime;
		while (Time.time < endTime)
		{
			// Scaled by deltaTime, so at the defaults the number rises about 96 units over its 0.8
			// seconds.
			number.transform.position += Vector3.up * floatSpeed * Time.deltaTime;
			yield return null;
		}

		Destroy(number.gameObject);
	}
}
