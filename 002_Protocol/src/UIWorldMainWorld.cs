/*
 * Each frame, shows or hides the world screen's factory, stage boss, temporary shop and time sale
 * buttons from player and game data.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIWorldMainWorld : MonoBehaviour {

    // Widgets.
    public GameObject factoryButton;
	public GameObject stageBossButton;
	public GameObject temporaryShopButton;
	public GameObject timeSaleButton;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
		factoryButton.SetActive(PlayerData.isEnableCollectFactory);
		stageBossButton.SetActive(PlayerData.isExistStageBoss);
		// The shop button shows only while shops exist and the server time has not passed the next
		// update time.
		temporaryShopButton.SetActive(GameData.dicTemporaryShop.Count > 0 && !(GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime()));
		timeSaleButton.SetActive(GameData.GetShopBoostFlg.time_sale_flg != (int)ParamType.False || GameData.GetShopBoostFlg.limited_item_flg != (int)ParamType.False);
	}
}
