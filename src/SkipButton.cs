/*
 * SkipButton survives scene loads. On touch it plays a sound, loads "Main" and sets a flag. Update
 * then waits for "Main" to be the loaded level before it plays BGM, creates the ProdScene
 * directories and tells StoryManager to tear down the story.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour
{
	private SpriteRenderer SR;
	private SoundManager SM;
	
	private bool isTransMain;


	void Start()
	{
		SR = GetComponent<SpriteRenderer>();
		SM = SMonoBehaviour<SoundManager>.Instance;
		
		// The button must outlive the scene change so Update can see "Main" load.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update()
	{
		if(!isTransMain) {
			return;
		}
		
		if(Application.loadedLevelName == "Main") {
			isTransMain = false;
			SMonoBehaviour<SoundManager>.Instance.PlayBGM(0);
			SMonoBehaviour<SceneCreator>.Instance.CreateDirectories("ProdScene", 0);
			SMonoBehaviour<StoryManager>.Instance.OnEndStory();
		}
	}
	
	// タッチした時
	void OnTouch()
	{
		Debug.Log("SkipButtonタッチしました");
		
		SMonoBehaviour<SoundManager>.Instance.PlaySE((int)SoundManager.TypeSE.TapPrivate);
		
		Application.LoadLevel("Main");
		// LoadLevel completes on a later frame, so setting the flag after the call still comes
		// before Update checks the level name.
		isTransMain = true;
	}
	
	// 長押し
	void OnLongTouch()
	{
		SR.color = new Color(0.5f, 0.5f, 0.5f, 1);
	}
	
	// 長押し後タッチを離した時
	void OnLongTouchEnd()
	{
		SR.color = new Color(1, 1, 1, 1);
	}
}
