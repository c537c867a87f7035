/*
 * Boot object that survives scene loads, sets 30 fps with vsync off, and polls each frame until
 * data and explanations are loaded. It then loads Story if the GameStart explanation is not done,
 * otherwise Main. About a second later it starts the story, or the main BGM and ProdScene, then
 * destroys itself.
 */
using UnityEngine;

using SylaRiaFramework;

public class Init : MonoBehaviour
{
    FilterManager FM = null;
    SceneCreator SC = null;
    float timer;

	public GameObject Splash;
	bool isTransMain;

	bool isTransStory;

	string startScene = "ProdScene";

    // Use this for initialization
    void Start()
    {
        timer = 0f;
        DontDestroyOnLoad(this.gameObject);
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
		isTransMain = false;

		Global.Init();
    }

	void OnApplicationPause(bool pause)
	{
	}

    // Update is called once per frame
    void Update()
    {
        // Binds server values while the appname binding is empty, retrying each frame until it is
        // filled.
        if (Server.GetBind("appname").Length<1)
        {
            Server.SetBind();
        }


		if (DataManager.Instance.isLoadedAll && !isTransMain && ExplainManager.Instance.isLoaded) {
            if (!ExplainManager.Instance.isExplained[(int)ExplainManager.State.GameStart] && !isTransStory)
            {
				Application.LoadLevel("Story");
                isTransStory = true;
				Destroy (Splash);
            }
            else if(ExplainManager.Instance.isExplained[(int)ExplainManager.State.GameStart])
            {
				Application.LoadLevel ("Main");
				isTransMain = true;
				Destroy (Splash);
				// Restarts the timer so the one-second wait counts from the Main load.
				timer = 0f;
            }
		}
		if (isTransMain || isTransStory) {
			timer += Time.deltaTime;
		}
		// Each branch needs its level loaded and at least one second of accumulated time since a
		// transition began.
		if (Application.loadedLevelName == "Main" && timer>=1f) {
            SMonoBehaviour<SoundManager>.Instance.PlayBGM(0);
			SMonoBehaviour<SceneCreator>.Instance.CreateDirectories (startScene, 0);
			Destroy (gameObject);
		} 
		if (Application.loadedLevelName == "Story" && timer >= 1f) {
            SMonoBehaviour<StoryManager>.Instance.StartStory(0);
            Destroy(gameObject);
		}
    }
}
