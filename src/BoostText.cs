/*
 * Clears both text meshes on start, then writes a fixed flavour text followed by the player's chip
 * count from User.chip; the text is not refreshed afterwards.
 */
using UnityEngine;
using SylaRiaFramework;

public class BoostText : MonoBehaviour{

    public TextMesh tm;

    public GameObject SubExplain;

    private TextMesh Stm;
    // Use this for initialization
    void Start ()
    {
        tm = GetComponent<TextMesh>();
        tm.text = "";

        Stm = SubExplain.GetComponent<TextMesh>();
        Stm.text = "";
        Show();
        
	}

    //テキストの表示
    void Show()
    {
        string Text = "黒い服を着たおじさんが、\nある日突然くれたもの。\n合法的かはともかく使ってみよう。\n\n";

        Text += "所持闇の栄養剤数:" + User.chip + "個";

        GetComponent<TextMesh>().text = Text;
    }
}
