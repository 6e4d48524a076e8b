/*
 * Holds inspector references to a checkpoint button's cost label and its cost and free display
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointButtonReferences : MonoBehaviour
{
	public Text checkpointCostText;
	public GameObject costObject;
	public GameObject freeObject;
}
