/*
 * StoryManager persists across loads. ChangeStoryScene loads "Story" and remembers the story
 * number. Once that level is loaded, Update calls StartStory. StartStory instantiates the
 * background, banner, story image, scrolling text, skip button and filters under this object.
 * Update then scrolls the text's CommonSetting.y down by one unit per frame, OnSlide moves it by
 * touch, and OnEndStory destroys the copies.
 */
using UnityEngine;

public class StoryManager : SMonoBehaviour<StoryManager>
{
	private TextMesh TM;
	
	public GameObject story;
	public GameObject Text;
	public GameObject skipButton;
	public GameObject BG;
	public GameObject Banner;
	public GameObject Filter0;
	public GameObject Filter1;
	
	private bool isStart;
	
	private CommonSetting CS;
	
	private bool isTransStory;
	private bool isStop;
	
	// 引用用
	private GameObject st;
	private GameObject t;
	private GameObject bt;
	private GameObject bg;
	private GameObject bn;
	private GameObject filter0;
	private GameObject filter1;
	
	// 引数用
	private int storyNum;
	
	private float nextY;
	
	
	/// <summary>
	/// The text's y stays within topY and bottomY, and scrolling lowers it toward topY.
	/// </summary>
	private float topY = -100f;
	private float bottomY = 1400f;


	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update()
	{
		if(Application.loadedLevelName != "Story") {
			return;
		}
		
		if(isStart && !isStop) {
			// Auto-scroll only moves y while it is above topY and no higher than bottomY. From y =
			// 0, it reaches -100 after 100 frames and then stops. A y above bottomY never moves
			// and never sets isStop.
			if(CS.y > topY && CS.y <= bottomY) {
				CS.y--;
			}
			
			if(CS.y <= topY) {
				isStop = true;
			}
		}
		
		if(isTransStory && Application.loadedLevelName == "Story") {
			isTransStory = false;
			StartStory(storyNum);
		}
	}
	
	public void StartStory(int num)
	{
		bg = Instantiate(BG) as GameObject;
		bg.transform.parent = transform;
		bg.SetActive(true);
		
		bn = Instantiate(Banner) as GameObject;
		bn.transform.parent = transform;
		bn.SetActive(true);
		
		st = Instantiate(story) as GameObject;
		st.transform.parent = transform;
		st.GetComponent<SpriteSetting>().SetSprite("StoryScene/story" + num + ".png", true, false);
		st.SetActive(true);
		
		t = Instantiate(Text) as GameObject;
		t.transform.parent = transform;
		t.GetComponent<SpriteSetting>().SetSprite("StoryScene/text" + num + ".png", true, false);
		t.SetActive(true);
		
		// Story 1 hides the text's "bt_start" child.
		if(num == 1) {
			t.transform.FindChild("bt_start").gameObject.SetActive(false);
		}
		
		// Update and OnSlide read CS, so StartStory must run before either uses it.
		CS = t.GetComponent<CommonSetting>();
		
		bt = Instantiate(skipButton) as GameObject;
		bt.transform.parent = transform;
		bt.SetActive(true);
		
		filter0 = Instantiate(Filter0) as GameObject;
		filter0.transform.parent = transform;
		filter0.SetActive(true);
		
		filter1 = Instantiate(Filter1) as GameObject;
		filter1.transform.parent = transform;
		filter1.SetActive(true);
		
		isStart = true;
		isStop = false;
		
		SMonoBehaviour<SoundManager>.Instance.PlayBGM(0);
	}
	
	public void OnEndStory()
	{
		isTransStory = false;
		Destroy(st);
		Destroy(t);
		Destroy(bt);
		Destroy(bg);
		Destroy(filter0);
		Destroy(filter1);
		Destroy(bn);
	}
	
	// ストーリーを流すシーンを開始
	public void ChangeStoryScene(int num)
	{
		Application.LoadLevel("Story");
		isTransStory = true;
		storyNum = num;
	}
	
	// ストーリーシーンのスクロールイベントを送る
	public void OnSlide(float dy)
	{
		// A move that would leave the range is dropped rather than clamped. With y = -90 and dy =
		// 20, nextY is -110, so y stays -90.
		nextY = CS.y - dy;
		if(nextY >= topY && nextY <= bottomY) {
			CS.y -= dy;
		}
	}
}
