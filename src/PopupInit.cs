/*
 * Singleton popup controller. OnPopupUpdate fills the title, texts, action button and icon from a
 * string array and shows the popup behind a filter. OnClose hides both, and OnShake plays a
 * refusal animation. isAnim blocks closing and shaking until OnAnimation clears it and resets the
 * animator flags. shareType and path are left here for the share action to read.
 */
using UnityEngine;
using System.Collections;

using SylaRiaFramework;

public class PopupInit : SMonoBehaviour<PopupInit>
{
	public GameObject Popup = null;
	public GameObject Title = null;
	public GameObject Desc = null;
    public GameObject SubDesc = null;
	public GameObject bt_buy = null;
    public GameObject icon = null;
    public GameObject bt_close = null;

    public GameObject bt_iOSShare = null;
    public GameObject bt_AndroidShare = null;
    public Sprite[] button = new Sprite[3];

	
	ServerManager SM = null;

	SoundManager Sm = null;



	Animator animator;
    /// <summary>
    /// True while the open or shake animation plays; OnClose and OnShake do nothing while it is
    /// set.
    /// </summary>
    public bool isAnim;
    /// <summary>
    /// Makes the open animation and sound play only on the first update after a close; further
    /// updates to an open popup just refresh its content.
    /// </summary>
    public bool isFirstOpen;

    public string shareType = "";
    public string path;


	// Use this for initialization
	void Start()
	{
		Sm = SMonoBehaviour<SoundManager>.Instance;
		SM = SMonoBehaviour<ServerManager>.Instance;
        animator = GetComponent<Animator>();
        isFirstOpen = false;
	}

    /// <summary>
    /// param holds title, explanation, sub-explanation and button mode at indices 0 to 3, so it
    /// needs at least four entries. A status above 0 other than 5 blacks out the icon: status 3
    /// gives black, while 0 or 5 gives white.
    /// </summary>
    public void OnPopupUpdate(string[] param, string iconPath, GameObject targetBuy, int status = 0)
    {
        Popup.SetActive(true);
        bt_iOSShare.SetActive(false);
        bt_AndroidShare.SetActive(false);
        bt_buy.SetActive(true);
        if (!isFirstOpen)
        {
            isAnim = true;
            animator.SetBool("open", true);
            SMonoBehaviour<SoundManager>.Instance.PlaySE(3);
            isFirstOpen = true;
        }



        // The filter is shown on every update, not only the first.
        SMonoBehaviour<FilterManager>.Instance.ShowFilter(-79f);
        foreach(Transform child in Popup.transform)
        {
            GameObject popupChild = child.gameObject;
            // Children are matched by exact name, and children with other names are left
            // unchanged.
            switch (popupChild.name)
            {
                case "Title" :
                    popupChild.GetComponent<TextMesh>().text = param[0];
                    break;
                case "Explain" :
                    popupChild.GetComponent<TextMesh>().text = param[1];
                    break;
                case "SubExplain":
                    popupChild.GetComponent<TextMesh>().text = param[2];
                    break;
                case "bt_buy":
                    SpriteRenderer sr = popupChild.GetComponent<SpriteRenderer>();
                    PopupBuy pb = popupChild.GetComponent<PopupBuy>();

                    pb.target = targetBuy;
                    shareType = param[3];

                    
                    // Mode "false" hides the action button and shows the close button. The three
                    // share modes switch to the Android share button and point it at targetBuy.
                    // Any other mode loads sprite bt_<mode>.png, so "buy" gives
                    // .../Popup/bt_buy.png.
                    if (param[3] == "false") {
                        sr.enabled = false;
                        pb.target = null;
                        bt_close.SetActive(true);
                        bt_buy.SetActive(false);
                    } else if (param[3] == "server" || param[3] == "screenshot" || param[3] == "achievement") {
                        bt_buy.SetActive(true);
                        bt_iOSShare.SetActive(false);
                        bt_buy.SetActive(false);
                        bt_AndroidShare.SetActive(true);

                        pb = bt_AndroidShare.GetComponent<PopupBuy>();
                        pb.target = targetBuy;
                    }  else {
                        string buttonPath = "CommonScene/Popup/PopupManager/Popup/bt_" + param[3] + ".png";
                        SpriteSetting sprite = popupChild.GetComponent<SpriteSetting>();
                        sprite.SetSprite(buttonPath);
                        sr.enabled = true;
                    }
                  
                    break;
                case "TitleIcon" :
                    // Stored for the achievement share, which builds its image path from this file
                    // name.
                    path = iconPath;

                    // The screenshot image "src.png" is shown at one tenth scale, and every other
                    // icon at full scale.
                    if (iconPath == "src.png") {
                        popupChild.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    } else {
                        popupChild.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    // Uses the large variant when it exists, as "icon.png" becomes "iconL.png".
                    string LPath =iconPath.Replace(".png", "L.png");
                    Sprite newSprite = Util.GetSprite(LPath, Util.center);
                    if (newSprite != null) {
                        popupChild.GetComponent<SpriteSetting>().SetSprite(LPath, true);
                    } else {
                        popupChild.GetComponent<SpriteSetting>().SetSprite(iconPath, true);
                    }

                    break;
            }
        }
        if (status > 0 && status != 5) {
            icon.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
        } else {
            icon.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        }

    }

    public void OnClose(bool isDead = false)
    {
        if(isAnim)
            return;
        isFirstOpen = false;
        SMonoBehaviour<FilterManager>.Instance.HideFilter();

        Popup.SetActive(false);
        if (isDead)
            SMonoBehaviour<DataManager>.Instance.isDead = false;    

	}

    public void OnShake()
    {
        if (isAnim)
            return;
        animator.SetBool("shake", true);
        isAnim = true;
        // Hash of the CantBuy state, compared by CheckState with the current state of layer 0.
        state = Animator.StringToHash("Base Layer.CantBuy");
        Sm.PlaySE(2);
        StartCoroutine(CheckState());
    }

    public void OnAnimation()
    {
        isAnim = false;
        animator.SetBool("open", false);
        animator.SetBool("shake", false);
    }

    public void OnCameraFollow()
    {
        // Keeps the popup's x and z but moves it to the main camera's height.
        transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
    }

    int state;

    /// <summary>
    /// While layer 0 is in the CantBuy state, clears the shake flag and isAnim every 0.1 seconds.
    /// It ends as soon as another state is current, including on the first check.
    /// </summary>
    IEnumerator CheckState()
    {
        while (animator.GetCurrentAnimatorStateInfo(0).nameHash == state)
        {
            animator.SetBool("shake", false);
            isAnim = false;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
