/*
 * Runs the gacha screen. It builds a list of normal gachas and a list of ticket gachas from the
 * game data, filtered by the player's VIP level, and shows them as pages: one page per normal
 * gacha, plus a final ticket page. A play goes through a confirm dialog, a server request, and a
 * coroutine that loads a performer prefab, plays the pulls, restores the UI and shows the results.
 * The lifecycle overrides register popups and network callbacks on initialize, release them on
 * destroy, and reset the paging UI on start and end. ticketID, vipLV, playGachaID and
 * playGachaCount are shared by the UI handlers, the receive callbacks and the coroutines. Tutorial
 * mode replaces the server list with one gacha built locally, and its result arrives through the
 * tutorial status callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extra.UI;

public class SceneGacha : SceneMain
{
    /// <summary>
    /// Id of the tutorial gacha built in InitTutorialGacha; it equals int.MinValue. GetGachaPrefab
    /// and OnClick_PlayConfirmYes test for it explicitly.
    /// </summary>
    private const int TutorialGachaID = -2147483648;

    public GameObject mainUI;
    public PagingView pagingView;
    public UIPaginateButton paginate;
    public Text pageNo;
    public GameObject errorBanner;

    [Header("Popup")]
    public GachaPopupRoot popupRoot;
    public PopupGachaDetail popupDetail;
    public PopupGachaTicket popupTicket;
    public PopupGachaResult popupResult;

    [Header("Dialog")]
    public DialogBackdrop backdrop;
    public DialogGachaConfirm dialogConfirm;
    public DialogMessage dialogMessageOK;
    public DialogGachaNewCharacter dialogNew;

    [Header("Perform")]
    public GameObject playerParent;
    /// <summary>
    /// Cache of performer components, indexed by the GachaPlayerType value. LoadGachaPlayer fills
    /// each slot on first use, so the array needs at least five slots (indices 0 to 4) or indexing
    /// throws.
    /// </summary>
    public GachaPlayer[] gachaPlayer = new GachaPlayer[0];

    /// <summary>
    /// Becomes true only when InitGacha or InitTutorialGacha completes. Every lifecycle hook resets
    /// it, and OnOpenRoot does nothing while it is false.
    /// </summary>
    private bool endInitialize = false;
    /// <summary>
    /// A positive SceneMain.integer captured on initialize, otherwise -1. If a ticket gacha uses
    /// this ticket, it becomes the selection and InitGacha jumps to the ticket page.
    /// </summary>
    private int initTicketID;
    private bool tutorialMode = false;

    private List<GameData.GachaInfo> listNormalGacha = new List<GameData.GachaInfo>();
    private List<GameData.GachaInfo> listTicketGacha = new List<GameData.GachaInfo>();
    /// <summary>
    /// The VIP level the current lists were filtered with. OnOpenRoot fetches the list again when
    /// the player's level no longer matches.
    /// </summary>
    private int vipLV = -1;
    /// <summary>
    /// The ticket whose gacha the ticket page shows; -1 when none is selected.
    /// </summary>
    private int ticketID = -1;
    /// <summary>
    /// Written by OpenConfirm and read by the confirm handler and the play response, so one play
    /// must finish before another confirm changes it.
    /// </summary>
    private int playGachaID = -1;
    private int playGachaCount = -1;

    /// <summary>
    /// Each value is also the index of the performer's slot in gachaPlayer.
    /// </summary>
    private enum GachaPlayerType
    {
        Normal = 0,
        Premium = 1,
        Event = 2,
        Vip = 3,
        Ticket = 4,
    }

    //============================================================
    //  Get text
    //============================================================
    private string TextLoadErrorTitle       { get { return LocalizeDB.f_GetLocalize("gacha", "Load_ErrorTitle");     } }
    /// <summary>
    /// Each property reads a localized string from the "gacha" table every time it is accessed.
    /// </summary>
    private string TextLoadErrorMessage     { get { return LocalizeDB.f_GetLocalize("gacha", "Load_ErrorMessage");   } }
    private string TextTutorialGachaTitle   { get { return LocalizeDB.f_GetLocalize("gacha", "Tutorial_GachaTitle"); } }

    //============================================================
    //  public
    //============================================================
    public GameData.GachaInfo GetGachaInfoByIndex(int _index)
    {
        // Maps a page index to a gacha. Indices below the normal count return that normal gacha.
        // Any later index returns the ticket gacha matching ticketID, or the first ticket gacha
        // when no ticket is selected. For example, with 3 normal gachas, index 3 is the ticket
        // page. The result is null if the selected ticket has no gacha or the ticket list is
        // empty.
        GameData.GachaInfo info = null;

        if (listNormalGacha.Count > _index)
        {
            info = listNormalGacha[_index];
        }
        else if (ticketID > 0)
        {
            if (listTicketGacha.Where(_g => _g.ticket_id == ticketID).Any())
            {
                info = listTicketGacha.Where(_g => _g.ticket_id == ticketID).First();
            }
        }
        else if (listTicketGacha.Any())
        {
            info = listTicketGacha.First();
        }

        return info;
    }

    public GameData.GachaInfo GetGachaInfoByGachaID(int _gachaID)
    {
        GameData.GachaInfo info = null;

        // Normal gachas are searched first. The result is null only if the id is in neither list.
        info = listNormalGacha.Where(_g => _g.gacha_id == _gachaID).FirstOrDefault();
        if (info == null)
        {
            info = listTicketGacha.Where(_g => _g.gacha_id == _gachaID).FirstOrDefault();
        }

        return info;
    }

    public void GetGachaPrefab(int _gachaID, System.Action<int, GameObject> _callback)
    {
        // The tutorial id is checked first because in tutorial mode it also sits in
        // listNormalGacha. The prefab arrives asynchronously through _callback together with the
        // requested id.
        if (_gachaID == TutorialGachaID)
        {
            AssetLoader.f_Load("Gacha/Banner/Gacha_Tutorial.prefab", (Object _obj) =>
            {
                _callback(_gachaID, _obj as GameObject);
            }, typeof(GameObject), AssetLoader.Target.Auto);
        }
        else if (listNormalGacha.Where(_g => _g.gacha_id == _gachaID).Any())
        {
            AssetLoader.f_Load(string.Format("Gacha/Banner/Gacha_{0}.prefab", _gachaID), (Object _obj) =>
            {
                // If a normal gacha's own banner fails to load, errorBanner is used so the page
                // still gets an object. Any other id gets the shared ticket banner.
                if (_obj != null)
                {
                    _callback(_gachaID, _obj as GameObject);
                }
                else
                {
                    _callback(_gachaID, errorBanner);
                }
            }, typeof(GameObject), AssetLoader.Target.Auto);
        }
        else
        {
            AssetLoader.f_Load("Gacha/Banner/Gacha_Ticket.prefab", (Object _obj) =>
            {
                _callback(_gachaID, _obj as GameObject);
            }, typeof(GameObject), AssetLoader.Target.Auto);
        }
    }

    public void OpenGachaDetail(int _gachaID)
    {
        // Ids unknown to GameData are ignored. If the detail is not loaded yet, it is requested
        // first, and RecvCallback_GachaDetail opens the popup once the reply succeeds.
        GameData.GachaInfo info = GameData.GetGachaInfo(_gachaID);
        if (info != null)
        {
            if (info.detail)
            {
                PopupGachaDetail.OpenGachaDetail(_gachaID);
            }
            else
            {
                NetworkManager.f_Request(new ProtocolGacha.SendGachaDetail(_gachaID));
            }
        }
    }

    public void PlayGacha(int _gachaID, int _count)
    {
        // Only asks for confirmation; the request is sent by OnClick_PlayConfirmYes.
        OpenConfirm(_gachaID, _count);
    }

    public int GetActiveTicketID()
    {
        // Returns -1 when no ticket is selected.
        return ticketID;
    }

    //============================================================
    //  SceneMain
    //============================================================
    //----------------------------------------
    //  OnInitializeScene
    //----------------------------------------
    public override void f_OnInitializeScene()
    {
        endInitialize = false;

        GeneralRoot.hud.DisplayDefault();
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Register(popupDetail);
        GeneralRoot.popup.Register(popupTicket);
        GeneralRoot.popup.Register(popupResult);
        // Registration comes before Root so all four popups are known when the root popup is
        // opened.
        GeneralRoot.popup.Root("Root");

        // Each callback registered here has a matching release in f_OnDestroyScene; adding one
        // means adding its release there too.
        NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaDetail, RecvCallback_GachaDetail);
        NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaPlay, RecvCallback_GachaPlay);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_Tutorial);

        GeneralRoot.background.display = true;

        // Only a positive value preselects a ticket; zero or negative means no preselection.
        initTicketID = SceneMain.integer > 0 ? SceneMain.integer : -1;
    }

    //----------------------------------------
    //  OnDestroyScene
    //----------------------------------------
    public override void f_OnDestroyScene()
    {
        endInitialize = false;

        // Popups are cleared before they are unregistered.
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(popupRoot);
        GeneralRoot.popup.Unregister(popupDetail);
        GeneralRoot.popup.Unregister(popupTicket);
        GeneralRoot.popup.Unregister(popupResult);

        NetworkManager.f_ReleaseCallback(ProtocolGacha.MsgType_GachaDetail, RecvCallback_GachaDetail);
        NetworkManager.f_ReleaseCallback(ProtocolGacha.MsgType_GachaPlay, RecvCallback_GachaPlay);
        NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_Tutorial);

        GeneralRoot.background.display = false;
    }

    //----------------------------------------
    //  OnStartScene
    //----------------------------------------
    public override void f_OnStartScene()
    {
        endInitialize = false;

        // The pages, paginator and page number stay hidden until InitGacha or InitTutorialGacha
        // shows the pages they use.
        pagingView.displayContent = false;
        paginate.Close(false);
        pageNo.transform.parent.gameObject.SetActive(false);

        // Tutorial mode is read again on every start, and it skips the server list entirely.
        tutorialMode = GeneralRoot.tutorial.isTutorialGacha;

        if (!tutorialMode)
        {
            GameData.GetGachaList(Callback_RecvGachaList, false);
        }
        else
        {
            InitTutorialGacha();
        }
    }

    //----------------------------------------
    //  OnEndScene
    //----------------------------------------
    public override void f_OnEndScene()
    {
        endInitialize = false;

        pagingView.displayContent = false;
        paginate.Close(false);
        pageNo.transform.parent.gameObject.SetActive(false);
    }

    //============================================================
    //  Event
    //============================================================
    public void OnOpenRoot()
    {
        // A change in VIP level can unlock or hide gachas, so the whole list is rebuilt. Otherwise
        // only the ticket selection is rechecked and the pages are redrawn.
        if (endInitialize)
        {
            if (vipLV != PlayerData.player.vip)
            {
                GameData.GetGachaList(Callback_RecvGachaList, false);
            }
            else
            {
                CheckTicketAndRefresh();
            }
        }
    }

    public void OnClick_SelectTicket()
    {
        GeneralRoot.popup.PushOpen("GachaTicket");
    }

    public void OnClosed_SelectTicket(int _ticketID)
    {
        // A non-positive id means no ticket was chosen, so the current selection is kept.
        if (_ticketID > 0)
        {
            ticketID = _ticketID;
            // Redraws the page elements so the ticket page reflects the new ticketID.
            pagingView.scrollRectPaging.layoutGroupEco.RefreshElements(false);
        }
    }

    public void OnClosed_GachaResult()
    {
        if (tutorialMode)
        {
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.EndGacha, null, false);
        }
    }

    public void OnClick_PagingPrev()
    {
        // Paging wraps around. With pageCount 4, Prev on page 0 goes to page 3, and Next on page 3
        // goes to page 0.
        if (pagingView.pageIndex > 0)
        {
            pagingView.MovePage(pagingView.pageIndex - 1);
        }
        else
        {
            pagingView.MovePage(pagingView.pageCount - 1);
        }
    }

    public void OnClick_PagingNext()
    {
        if (pagingView.pageIndex < pagingView.pageCount - 1)
        {
            pagingView.MovePage(pagingView.pageIndex + 1);
        }
        else
        {
            pagingView.MovePage(0);
        }
    }

    public void OnPageChanged_Gacha(ScrollRectPaging _scroll)
    {
        // Shows the page number counting from 1; pageIndex 0 of 4 pages reads "1/4".
        pageNo.text = string.Format("{0}/{1}", _scroll.pageIndex + 1, _scroll.pageCount);
    }

    public void OnClick_PlayConfirmYes()
    {
        dialogConfirm.Close();

        GameData.GachaInfo info = GameData.GetGachaInfo(playGachaID);
        if (info != null)
        {
            // price_type 3 marks a ticket gacha, as in Callback_RecvGachaList. Its request also
            // carries the ticket id and how many of that ticket the player holds.
            if (info.price_type != 3)
            {
                NetworkManager.f_Request(new ProtocolGacha.SendGachaPlay(playGachaID, playGachaCount));
            }
            else
            {
                int count = PlayerData.f_GetItemCount(info.ticket_id);
                NetworkManager.f_Request(new ProtocolGacha.SendGachaPlay(playGachaID, playGachaCount, info.ticket_id, count));
            }
        }
        else
        {
            // When GameData has no entry for the id, only the tutorial gacha reacts, by opening
            // the backdrop. Its performance is started later from RecvCallback_Tutorial.
            if (tutorialMode)
            {
                if (playGachaID == TutorialGachaID)
                {
                    backdrop.Open(false);
                }
            }
        }
    }

    //============================================================
    //  Recv
    //============================================================
    private void Callback_RecvGachaList(List<GameData.GachaInfo> _listGacha)
    {
        // Rebuilds from scratch: the ticket selection and both lists are reset, and the VIP level
        // used for filtering is recorded.
        ticketID = -1;
        listNormalGacha.Clear();
        listTicketGacha.Clear();
        vipLV = PlayerData.player.vip;

        for (int i = 0; i < _listGacha.Count; i++)
        {
            // Gachas that need a higher VIP level than the player has are left out of both lists.
            if (_listGacha[i].vip_level > PlayerData.player.vip) continue;

            if (_listGacha[i].price_type != 3)
            {
                listNormalGacha.Add(_listGacha[i]);
            }
            else
            {
                listTicketGacha.Add(_listGacha[i]);

                // The first ticket gacha whose ticket the player holds becomes the default
                // selection.
                if (ticketID <= 0
                    && PlayerData.f_GetItemCount(_listGacha[i].ticket_id) > 0)
                {
                    ticketID = _listGacha[i].ticket_id;
                }
            }
        }

        // Sorts ascending by sort_no. Comparing sort_no 2 with 5 gives -3, so sort_no 2 comes
        // first.
        listNormalGacha.Sort((GameData.GachaInfo _g1, GameData.GachaInfo _g2) => { return _g1.sort_no - _g2.sort_no; });

        //344_IAP購入から戻ったとき、[チケットガチャ]の場合に未開封のエッグを購入したものに変更する
        if (initTicketID > 0
            && listTicketGacha.Where(_t => _t.ticket_id == initTicketID).Any())
        {
            // The preselected ticket overrides the default only if some ticket gacha uses it.
            ticketID = initTicketID;
        }

        InitGacha();
    }

    private void RecvCallback_GachaDetail(Protocol.NetworkRecvData _recv)
    {
        // The cast assumes the registered message type always delivers a RecvGachaDetail.
        ProtocolGacha.RecvGachaDetail recv = _recv as ProtocolGacha.RecvGachaDetail;

        if (recv.apiSuccess)
        {
            PopupGachaDetail.OpenGachaDetail(recv.gachaID);
        }
    }

    private void RecvCallback_GachaPlay(Protocol.NetworkRecvData _recv)
    {
        ProtocolGacha.RecvGachaPlay recv = _recv as ProtocolGacha.RecvGachaPlay;

        if (recv.apiSuccess)
        {
            // Uses playGachaID from OpenConfirm, because the response does not supply the id here.
            StartCoroutine(PlayGachaPerform(playGachaID, recv.prize, recv.bonus, recv.charaInfos, recv.oyatsuInfos));
        }
        else
        {
            Debug.LogWarning("RecvCallback_GachaPlay error. ID[" + playGachaID + "] count[" + playGachaCount + "]");
            // After the error is acknowledged, characters are refreshed and the gacha list is
            // fetched again, which rebuilds the pages.
            dialogMessageOK.OpenOk(TextLoadErrorTitle, TextLoadErrorMessage, () =>
            {
                PlayerData.f_WarningRefreshCharacter((_result) =>
                {
                    GameData.GetGachaList(Callback_RecvGachaList, false);
                });
            });
        }
    }

    private void RecvCallback_Tutorial(Protocol.NetworkRecvData _recv)
    {
        // Tutorial status replies are ignored outside tutorial mode.
        if (!tutorialMode) return;

        ProtocolPlayer.RecvTutorialStatus recv = _recv as ProtocolPlayer.RecvTutorialStatus;

        if (recv.apiSuccess)
        {
            // Only scenario 1 with at least one character triggers a performance. Each character
            // becomes a prize of type 1 with count 1 and first 1, and there are no bonus or info
            // arrays, so presentBox stays false.
            if (recv.scenarioID == 1
                && recv.charaInfos != null
                && recv.charaInfos.Length > 0)
            {
                List<ProtocolGacha.GachaPrize> listPrize = new List<ProtocolGacha.GachaPrize>();
                for (int i = 0; i < recv.charaInfos.Length; i++)
                {
                    listPrize.Add(new ProtocolGacha.GachaPrize() { type = 1, id = recv.charaInfos[i].character_id, count = 1, first = 1, });
                }

                StartCoroutine(PlayGachaPerform(TutorialGachaID, listPrize.ToArray()));
            }
        }
        else
        {
            Debug.LogWarning("RecvCallback_Tutorial error. ID[" + playGachaID + "] count[" + playGachaCount + "]");
        }
    }

    private void InitGacha()
    {
        // Creates one page per normal gacha plus the ticket page; 3 normal gachas give 4 pages,
        // with the ticket page at index 3.
        pagingView.CreateElements(listNormalGacha.Count + 1);
        paginate.Open(false);
        pageNo.transform.parent.gameObject.SetActive(true);

        if (initTicketID > 0)
        {
            // Index Count is the ticket page. initTicketID is cleared so later rebuilds do not
            // jump there again.
            pagingView.WarpPage(listNormalGacha.Count);
            initTicketID = -1;
        }

        pagingView.displayContent = true;

        endInitialize = true;
    }

    private void InitTutorialGacha()
    {
        // Replaces both lists with a single local gacha. Its price_type of 999 is none of 1, 2 or
        // 3, so GetPlayerType treats it as Normal.
        listNormalGacha.Clear();
        listTicketGacha.Clear();

        GameData.GachaInfo info = new GameData.GachaInfo();
        info.gacha_id = TutorialGachaID;
        info.description = TextTutorialGachaTitle;
        info.price_type = 999;
        info.price = 1;
        info.ticket_id = 230000001;
        info.vip_level = 0;
        info.max_count = 10;
        info.message_one = string.Empty;
        info.message_max = string.Empty;
        info.end_time = 0;
        info.sort_no = 0;

        listNormalGacha.Add(info);

        // The tutorial gets one page, with no paginator and no page number.
        pagingView.CreateElements(1);
        pagingView.displayContent = true;

        paginate.Close(false);
        pageNo.transform.parent.gameObject.SetActive(false);

        endInitialize = true;
    }

    private void OpenConfirm(int _gachaID, int _count)
    {
        // Stored for OnClick_PlayConfirmYes and the play response, which have no other way to get
        // the id and count.
        playGachaID = _gachaID;
        playGachaCount = _count;

        dialogConfirm.Open(_gachaID, _count);
    }

    //============================================================
    //  演出
    //============================================================
    private IEnumerator PlayGachaPerform(
            int _gachaID,
            ProtocolGacha.GachaPrize[] _prize,
            ProtocolGacha.GachaPrize[] _bonus = null,
            PlayerData.CharacterInfo[] _charaInfos = null,
            PlayerData.OyatsuInfo[] _oyatsuInfos = null)
    {
        //============================================================
        //  開始演出
        //============================================================
        //=== 表示マスク(溜め)
        //----------------------------------------
        backdrop.Open(true);

        // The coroutine masks the screen, wipes out, loads the performer for the gacha's type,
        // hides the UI, and plays prizes and bonuses together until the performer stops. It then
        // fades to restore the UI and hands over to ResultPerform. A null bonus becomes an empty
        // array so the loops need no null checks.
        if (_bonus == null)
        {
            _bonus = new ProtocolGacha.GachaPrize[0];
        }

        //=== 画面を暗転する(フォアグラウンド)
        GeneralRoot.foreground.f_WipeOut(GeneralForeground.Silhouette.Nyarocco, 0.5f);
        // Waits for the wipe duration, then keeps waiting while the foreground still reports a
        // fade.
        yield return new WaitForSeconds(0.5f);
        while (GeneralRoot.foreground.isFadeNow) { yield return new WaitForEndOfFrame(); }

        //=== ガチャの演者をロードする
        //----------------------------------------
        GameData.GachaInfo info = GetGachaInfoByGachaID(_gachaID);
        // GetPlayerType dereferences info, so the id must be in one of the two lists.
        GachaPlayerType type = GetPlayerType(info);

        bool waitLoad = true;
        GachaPlayer player = null;

        // LoadGachaPlayer as written calls back before returning, so waitLoad is already false
        // when the loop below runs.
        LoadGachaPlayer(type, (GachaPlayer _player) =>
        {
            player = _player;
            waitLoad = false;
        });

        while (waitLoad) { yield return new WaitForEndOfFrame(); }

        // With no player the backdrop is released, the screen wiped back in and the HUD stays as
        // it was, so the screen remains usable.
        if (player == null)
        {
            Debug.LogError("can't load player. ID[" + _gachaID + "] type[" + type + "]");
            backdrop.Close(true);
            GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, 0.5f);
            yield break;
        }

        //=== サウンド
        //----------------------------------------
        AudioManager.f_PlayBGM("BGM0", "0009Gacha");

        //=== 不要なUIを表示OFF
        //----------------------------------------
        GeneralRoot.hud.display = false;
        mainUI.SetActive(false);
        GeneralRoot.background.display = false;

        //=== 表示マスク(疑似)
        //----------------------------------------
        backdrop.Close(true);

        //============================================================
        //  演出再生
        //  ガチャの結果に含まれるExpに関しては後でエラー表示を行うため除外しておく
        //============================================================
        int charaCount = 0;
        List<int> oyatsuIDs = new List<int>();
        List<GachaPlayer.GachaData> list = new List<GachaPlayer.GachaData>();
        List<ProtocolGacha.GachaPrize> listResultBonus = new List<ProtocolGacha.GachaPrize>();

        // Every prize is performed. Characters are counted, and each non-character id is collected
        // once.
        for (int i = 0; i < _prize.Length; i++)
        {
            list.Add(new GachaPlayer.GachaData(_prize[i].id, _prize[i].count, _prize[i].isNew));
            if (_prize[i].isChara)
            {
                charaCount++;
            }
            else
            {
                if (!oyatsuIDs.Contains(_prize[i].id)) oyatsuIDs.Add(_prize[i].id);
            }
        }

        // A non-character bonus is performed only if ItemDB has no entry for it or the entry's
        // type is 1. For example, a bonus whose ItemDB type is 2 is left out of both the
        // performance and the results.
        for (int i = 0; i < _bonus.Length; i++)
        {
            if (!_bonus[i].isChara)
            {
                ItemDB.Item itemDB = ItemDB.f_GetItemById(_bonus[i].id);

                if ((itemDB != null) && (itemDB.type != 1))
                    continue;
            }

            list.Add(new GachaPlayer.GachaData(_bonus[i].id, _bonus[i].count, _bonus[i].isNew));
            listResultBonus.Add(_bonus[i]);

            if (_bonus[i].isChara)
            {
                charaCount++;
            }
            else
            {
                if (!oyatsuIDs.Contains(_bonus[i].id)) oyatsuIDs.Add(_bonus[i].id);
            }
        }

        GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, 0.5f);
        // The wipe-in starts together with playback, so the performance is revealed as it begins.
        player.Play(list.ToArray());

        while (player.isPlaying) { yield return new WaitForEndOfFrame(); }

        // presentBox becomes true when the server's character infos differ in count from the
        // characters performed (3 performed and 2 infos gives true). It also becomes true when any
        // performed non-character id has no matching oyatsu info.
        bool presentBox = false;
        if (_charaInfos != null)
        {
            presentBox = (charaCount == _charaInfos.Length) ? false : true;
        }

        if (_oyatsuInfos != null)
        {
            for (int idx = 0; idx < oyatsuIDs.Count; idx++)
            {
                if (!_oyatsuInfos.Where(_o => _o.oyatsu_id == oyatsuIDs[idx]).Any())
                {
                    presentBox = true;
                    break;
                }
            }
        }

        //============================================================
        //  結果演出
        //============================================================
        StartCoroutine(FadeOutIn(() =>
        {
            // Runs while the screen is fully wiped out: the map BGM, HUD, main UI and background
            // come back and the performer ends before the results open. FadeOutIn wipes in after
            // this.
            AudioManager.f_PlayBGM("BGM0", "0002Map");

            GeneralRoot.hud.display = true;
            mainUI.SetActive(true);
            GeneralRoot.background.display = true;

            player.End();

            ResultPerform(_prize, listResultBonus.ToArray(), presentBox);
        }));
    }

    private void ResultPerform(ProtocolGacha.GachaPrize[] _prize, ProtocolGacha.GachaPrize[] _bonus, bool _presentBox)
    {
        // Example: 10 prizes plus 1 performed bonus gives 11, so the result popup opens; a single
        // prize takes the dialog branch.
        int prizeCount = _prize.Length + ((_bonus != null) ? _bonus.Length : 0);

        if (prizeCount > 1)
        {
            PopupGachaResult.OpenGachaResult(_prize, _bonus, _presentBox);
        }
        else
        {
            ProtocolGacha.GachaPrize prize = _prize[0];

            // Only a new character gets the dialog. In tutorial mode, closing it runs the EndGacha
            // scenario, which OnClosed_GachaResult does for the popup path.
            if (prize.isChara && prize.isNew)
            {
                dialogNew.Open(prize.id, prize.count, true, () =>
                {
                    CheckTicketAndRefresh();

                    if (tutorialMode)
                    {
                        GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.EndGacha, null, false);
                    }
                });
            }
            else
            {
                CheckTicketAndRefresh();
            }
        }
    }

    //----------------------------------------
    //  ガチャ演者読込
    //----------------------------------------
    private void LoadGachaPlayer(GachaPlayerType _type, System.Action<GachaPlayer> _callback)
    {
        // On first use the performer prefab is loaded from Resources, parented under playerParent,
        // created inactive and cached. Later calls reuse the cached component. Both branches
        // invoke the callback before returning.
        if (gachaPlayer[(int)_type] == null)
        {
            string prefab = string.Empty;
            switch (_type)
            {
                case GachaPlayerType.Normal: prefab = "NormalGacha"; break;
                case GachaPlayerType.Premium: prefab = "PremiumGacha"; break;
                case GachaPlayerType.Event: prefab = "EventGacha"; break;
                case GachaPlayerType.Vip: prefab = "VipGacha"; break;
                case GachaPlayerType.Ticket: prefab = "TicketGacha"; break;
            }

            GameObject source = (GameObject)Resources.Load(string.Format("Gacha/Player/{0}", prefab), typeof(GameObject));

            GameObject gacha = Object.Instantiate<GameObject>(source) as GameObject;
            gacha.name = prefab;
            gacha.transform.SetParent(playerParent.transform);
            gacha.transform.localScale = Vector3.one;
            gacha.transform.position = new Vector3(0, 0, 7.2f);
            gacha.SetActive(false);

            gachaPlayer[(int)_type] = gacha.GetComponent<GachaPlayer>();
            gachaPlayer[(int)_type].testFlag = false;

            _callback(gachaPlayer[(int)_type]);
        }
        else
        {
            _callback(gachaPlayer[(int)_type]);
        }
    }

    //----------------------------------------
    //  ガチャタイプ判定
    //----------------------------------------
    private GachaPlayerType GetPlayerType(GameData.GachaInfo _info)
    {
        // price_type 1 gives Normal. price_type 2 gives Vip when vip_level > 0, else Event when
        // end_time > 0, else Premium. price_type 3 gives Ticket, and any other value stays Normal.
        // Example: price_type 2 with vip_level 0 and end_time 0 gives Premium.
        GachaPlayerType type = GachaPlayerType.Normal;

        if (_info.price_type == 1)
        {
            type = GachaPlayerType.Normal;
        }
        else if (_info.price_type == 2)
        {
            if (_info.vip_level > 0)
            {
                type = GachaPlayerType.Vip;
            }
            else if (_info.end_time > 0)
            {
                type = GachaPlayerType.Event;
            }
            else
            {
                type = GachaPlayerType.Premium;
            }
        }
        else if (_info.price_type == 3)
        {
            type = GachaPlayerType.Ticket;
        }

        return type;
    }

    //----------------------------------------
    //  指定チケットが0の場合は所持しているチケットに変更
    //----------------------------------------
    private void CheckTicketAndRefresh()
    {
        // A selected ticket the player no longer holds is replaced by the first ticket gacha whose
        // ticket is held, or -1 if none is held. When no ticket is selected, the selection is left
        // unchanged.
        if (ticketID > 0)
        {
            if (PlayerData.f_GetItemCount(ticketID) == 0)
            {
                ticketID = -1;

                for (int i = 0; i < listTicketGacha.Count; i++)
                {
                    if (PlayerData.f_GetItemCount(listTicketGacha[i].ticket_id) > 0)
                    {
                        ticketID = listTicketGacha[i].ticket_id;
                        break;
                    }
                }
            }
        }

        // Pages are redrawn in every case, so held counts and the ticket page stay current.
        pagingView.scrollRectPaging.layoutGroupEco.RefreshElements(false);
    }

    //----------------------------------------
    //  画面のFade用コールチン
    //----------------------------------------
    private IEnumerator FadeOutIn(System.Action _callback, float _outTime = 0.5f, float _inTime = 0.5f)
    {
        // The callback runs only after the wipe-out finishes and before the wipe-in starts, so any
        // UI changes it makes happen behind the cover.
        GeneralRoot.foreground.f_WipeOut(GeneralForeground.Silhouette.Nyarocco, _outTime);
        yield return new WaitForSeconds(_outTime);
        while (GeneralRoot.foreground.isFadeNow) { yield return new WaitForEndOfFrame(); }

        _callback();

        GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, _inTime);
    }

    private IEnumerator FadeOut(System.Action _callback, float _outTime = 0.5f)
    {
        // Same as FadeOutIn but without the wipe-in, so the screen stays covered after the
        // callback.
        GeneralRoot.foreground.f_WipeOut(GeneralForeground.Silhouette.Nyarocco, _outTime);
        yield return new WaitForSeconds(_outTime);
        while (GeneralRoot.foreground.isFadeNow) { yield return new WaitForEndOfFrame(); }

        _callback();
    }
}
