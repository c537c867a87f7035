/*
 * Assigns a sprite to this object's SpriteRenderer from a path once the server manager reports it
 * is initialized. Unless the sprite is marked common or dynamic, the path is built from the
 * hierarchy. Under a parent with SpriteSetting it extends the parent's path, under selected parent
 * names it uses fixed folders, and otherwise it uses the current scene name. Other code, such as
 * PopupInit, also calls SetSprite directly to swap sprites.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;

public class SpriteSetting : SMonoBehaviour<SpriteSetting>
{
    DataManager DM = null;
    bool isAddSprite;
    public bool isDynamicSprite = false;
    public bool isCommonSprite = false;
    public bool isPivotCenter = true;
    public bool isAutoAddCollision = true;

    public string path;

    Sprite sp;

    // Use this for initialization
    void Start()
    {
        DM = DataManager.Instance;
        StartCoroutine(Init());
    }

    public IEnumerator Init()
    {
        while (!ServerManager.Instance.isServerInited)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Common and dynamic sprites keep the path set in the inspector or by a caller.
        if (!isCommonSprite && !isDynamicSprite)
        {
            if (transform.parent != null)
            {
                if (transform.parent.GetComponent<SpriteSetting>() != null)
                {
                    path = transform.parent.GetComponent<SpriteSetting>().path;
                    if (path.IndexOf(".png") >= 0)
                    {
                        // Strips ".png" and nests the child: parent "Main/Bg.png" with child
                        // "Star" gives "Main/Bg/Star.png".
                        path = path.Substring(0, path.Length - 4) + "/" + gameObject.name + ".png";
                    }
                    else
                    {
                        path = path + "/" + gameObject.name + ".png";
                    }
                }
                else
                {
                    SceneCreator SC = SMonoBehaviour<SceneCreator>.Instance;
                    
					// These parents resolve under CommonScene: child "Title" under "Popup" gives
					// "CommonScene/Popup/Title.png".
					if (transform.parent.gameObject.name == "Debugger"||transform.parent.gameObject.name == "Popup"
					                                   ||transform.parent.gameObject.name == "Renew"
					                                   ||transform.parent.gameObject.name == "SceneSelect"
					                                   ||transform.parent.gameObject.name == "ScoreBoard")
                    {
                        path = "CommonScene/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";
                    }
                    else if (transform.parent.gameObject.name == "EnemyManager")
                    {
                        path = "ProdScene/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";
                    }
                    else
                    {
                        path = SC.nowScene.name + "/" + transform.parent.gameObject.name + "/" + gameObject.name + ".png";
                    }

                }
                


            }
            else
            {
                // A root object uses its bare name, with no folder or extension.
                path = gameObject.name;
            }
        }
        if(GetComponent<SpriteRenderer>()!=null)
            isAddSprite = true;
        // Nothing loads when the path is empty or there is no SpriteRenderer.
        if (path != "" && isAddSprite)
        {
			SetSprite (path, isPivotCenter,isAutoAddCollision);
        }
    }

	public void SetSprite(string path, bool isCenter = true,bool isAddCollison = false){
		// Maps "X/Icon.png" to "X.png", so an Icon child uses its folder's image name.
		path = path.Replace ("/Icon.png", ".png");
		Vector2 pivot;
		if (isCenter) {
			pivot = Util.center;
		} else {
			pivot = Vector2.up;
		}
        transform.gameObject.GetComponent<SpriteRenderer> ().sprite = Util.GetSprite (path, pivot);
		if (isAddCollison) {
			// Replaces any existing BoxCollider2D with a new one, which Unity sizes to the newly
			// assigned sprite.
			if (gameObject.GetComponent<BoxCollider2D> () != null) {
				Destroy (gameObject.GetComponent<BoxCollider2D> ());
			}
			gameObject.AddComponent<BoxCollider2D> ();
		}
    }
}
