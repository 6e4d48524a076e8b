/*
 * Drives the opening screen. After the intro animation it loads scene 2 and survives that load,
 * then plays its exit animation and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class InitScreen : MonoBehaviour
{
    public const float comeInAnimLength = 1f;
    public const float goOutAnimLength = 0.5f;

    public const float waitBeforeGoOut = 0.5f;
    public const float waitBeforeMainMenu = 1f;

    public const string goOutTrigger = "out";

    public ImmersiveModeEnabler immersiveMode;
    public Animator animator;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(LoadLevelAfter(comeInAnimLength));
        DontDestroyOnLoad(gameObject);
	}

    IEnumerator LoadLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Hashtable data = new Hashtable();
        data["initialStart"] = true;
        // The initialStart flag in the data table is passed along with the load of scene 2.
        SceneLoader.LoadLevel(2, false, data);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == 2)
        {
            StartCoroutine(GoOutAfter(waitBeforeGoOut));
        }
    }

    IEnumerator GoOutAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        animator.SetTrigger(goOutTrigger);
        // The extra 0.1 seconds lets the 0.5-second exit animation finish before the object is
        // removed.
        Destroy(gameObject, goOutAnimLength+0.1f);
    }
}
