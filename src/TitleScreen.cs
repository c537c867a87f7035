/*
 * Keeps the title object across scene loads and destroys it once more than two seconds have passed
 * since Main or Story became the loaded level.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    SpriteRenderer sr;
    float a;
    bool isDisappear;

    float timer;
    // Use this for initialization
    void Start ()
    {
        DontDestroyOnLoad(this.gameObject);
        isDisappear = false;
        a = 1f;        
    }
	
	// Update is called once per frame
	void Update ()
	{
        if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Story")
            isDisappear = true;

        if (!isDisappear)
            return;

        // Counts only after a qualifying level has been seen.
        timer += Time.deltaTime;

        if (timer > 2)
            Destroy(this.gameObject);
	
	}
}
