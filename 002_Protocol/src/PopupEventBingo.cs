/*
 * Drives the bingo event screen: it draws a sheet's cards, line rewards and completion reward, and
 * it animates the stamps for sheets just played. OpenBingoInfo starts StartBingoInfo, which walks
 * the entries of bingo_data in order. For each sheet it draws the sheet with this play's cleared
 * masses held back, stamps them, then shows the card, line and completion reward dialogs in turn,
 * waiting for each to close. A line's row position in the sheet's line data indexes bingoTable,
 * rewards, footPrints and the effect arrays alike. isFinished turns true once the sequence ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ＜概　要＞ビンゴイベント
/// </summary>
public class PopupEventBingo : PopupBase
{
    //タイトル
    [Header("Widgets")]
    public PopupWindow window;
    //タイトルテキスト
    public Text title;
    //シート番号テキスト
    public Text sheetNo;
    //詳細ボタン
    public ButtonEx detailButton;
    //コンプリート報酬
    public UIBingoReward compReward;
    //カード
    public UIBingoCard[] cards;
    //ビンゴ報酬
    public UIBingoReward[] rewards;
    //足跡
    public UIFootPrint[] footPrints;
    //カードの光
    public AnimatorPlayer[] effectCards;
    //矢印
    public AnimatorPlayer[] effectArrows;
    //報酬の光
    public AnimatorPlayer[] effectRewards;
    //イベントID
    private int eventID = -1;
    //カード判定のテーブル
    private int[,] bingoTable = new int[,] { { 0, 1, 2 }, { 3, 4, 5 }, { 6, 7, 8 }, { 0, 3, 6 }, { 1, 4, 7 }, { 2, 5, 8 }, { 6, 4, 2 }, { 0, 4, 8 } };

    /// <summary>
    /// ビンゴ演出終了フラグ
    /// </summary>
    public bool isFinished { get; private set; }

    //新しいシートパラメータにする
    public void SetParam(int _eventID)
	{
        // eventID is kept for the detail and card buttons, which look the event up again when
        // pressed.
        this.eventID = _eventID;
        GameData.BingoEventInfo bingoEventInfo = GameData.GetBingoEventInfo(_eventID);
        // An event with no sheet data only logs an error and leaves the screen as it was.
        if (bingoEventInfo.bingo_data.Length < 1)
        {
            Debug.LogError(string.Format("Bingo Data Error! EventID({0})", _eventID));
            return;
        }

        // The last entry of bingo_data is drawn as the current sheet. The card button reads the
        // same entry.
        SetParamBingo(bingoEventInfo, bingoEventInfo.bingo_data.Length - 1);
    }

    //ビンゴの情報を開く
    public void OpenBingoInfo(int _eventID)
	{
        // The coroutine belongs to this component, so deactivating its GameObject stops the
        // sequence.
        this.eventID = _eventID;

        //エフェクト
        StartCoroutine(StartBingoInfo(_eventID));
    }

    //==============================

    //開く時
    public override void Open() {

        // Each open clears the footprints and hides every card, arrow and reward effect, so a
        // sheet reopened by StartBingoInfo starts without the previous sheet's animations.
        base.Open();
        window.Open();

        //足跡を初期化
        for (int i = 0; i < footPrints.Length; i++)
            footPrints[i].Clear();

        //エフェクトを初期化
        for (int i = 0; i < effectCards.Length; i++)
            effectCards[i].gameObject.SetActive(false);
        for (int i = 0; i < effectArrows.Length; i++)
            effectArrows[i].gameObject.SetActive(false);
        for (int i = 0; i < effectRewards.Length; i++)
            effectRewards[i].gameObject.SetActive(false);
    }

    //閉じるとき
    public override void Close(bool _quick = false) {
        base.Close(_quick);
        window.Close(_quick);
    }

    //BINGO詳細ボタン（外部参照）
    public void OnClick_DetailButton()
    {
        GeneralRoot.events.popupEventBingoDetail.OpenBingoDetail(eventID, false);
    }

    //カードのボタン（外部参照）
    public void OnClick_CardButton(int _index) {
        GameData.BingoEventInfo bingoEventInfo = GameData.GetBingoEventInfo(eventID);
        GeneralRoot.events.dialogEventCardDetail.SetParam(bingoEventInfo.bingo_data[bingoEventInfo.bingo_data.Length - 1], _index);
        GeneralRoot.events.dialogEventCardDetail.Open();
    }

    //ビンゴ報酬（外部参照）
    public void OnClick_BingoReward(int _index)
    {
        // Replays only the footprint walk for line _index, with no stamp, arrow or reward effects.
        StartCoroutine(StartFootPrints(_index, false));
    }

    //左ボタン（外部参照）
    public override void LeftButtonListener() {
        GeneralRoot.popup.ClosePop();
    }

    //中央ボタン
    public override void CenterButtonListener() {

    }

    //右ボタン（外部参照）
    public override void RightButtonListener() {
        GeneralRoot.popup.PushOpen("Menu");
    }

    //足跡の演出
    private IEnumerator StartFootPrints(int _index, bool _pushGetStamp = false)
	{
        //スタンプを押す演出
        if (_pushGetStamp)
        {
            // Row _index of bingoTable holds the three card positions of that line, and each card
            // effect starts 0.2 s after the previous one, e.g. row 7 lights cards 0, 4 and 8.
            for (int i = 0; i < 3; i++)
            {
                effectCards[bingoTable[_index, i]].gameObject.SetActive(true);
                effectCards[bingoTable[_index, i]].Play();
                yield return new WaitForSeconds(0.2f);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // isWalking is polled once per frame, so the arrow and reward glow start only after the
        // walk ends.
        footPrints[_index].Walk();
        while (footPrints[_index].isWalking)
            yield return new WaitForEndOfFrame();

        //光を再生
        if (_pushGetStamp)
        {
            effectArrows[_index].gameObject.SetActive(true);
            effectArrows[_index].Play();
            yield return new WaitForSeconds(0.2f);
            // The reward glow starts 0.2 s after the arrow, and the get stamp is pushed only after
            // the glow stops playing.
            effectRewards[_index].gameObject.SetActive(true);
            effectRewards[_index].Play();
            while (effectRewards[_index].isPlaying)
                yield return new WaitForEndOfFrame();

            //報酬プッシュ
            rewards[_index].PushGetStamp();
        }
    }

    //ビンゴの情報演出
    private IEnumerator StartBingoInfo(int _eventID)
	{
        // blocksRaycastsSub is set true for the sequence. It is set false only while a reward
        // dialog or the final close is awaited, then set true again.
        GeneralRoot.foreground.blocksRaycastsSub = true;
        isFinished = false;

        //イベント情報
        GameData.BingoEventInfo bingoEventInfo = GameData.GetBingoEventInfo(_eventID);
        title.text = bingoEventInfo.eventInfo.event_title;

        //全てのセット分回す
        for (int i = 0; i < bingoEventInfo.bingo_data.Length; i++)
        {
            //シート番号
            sheetNo.text = bingoEventInfo.bingo_data[i].sheet_number.ToString();
            //ビンゴ情報を反映
            SetSheet(bingoEventInfo.bingo_data[i], true);
            //エディション番号を次に進める
            if (i == 0)
                GeneralRoot.popup.PushOpenDispose("EventBingo");
            else
                Open();
            // The first sheet opens this popup through the popup stack, and later sheets reopen it
            // directly after the close below. Either way, stamping waits until the window reports
            // opened, plus one second.
            while (!window.isOpened)
                yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(1);

            //次に進める番号分だけスタンプを押す
            for (int j = 0; j < bingoEventInfo.bingo_data[i].currentClearMassIDs.Length; j++)
            {
                // Cleared masses are stamped 0.5 s apart, e.g. three masses take 1.5 s. SetSheet
                // drew them unstamped because _isExceptClear was true.
                PushStamp(bingoEventInfo.bingo_data[i].sheet_number, bingoEventInfo.bingo_data[i].currentClearMassIDs[j]);
                yield return new WaitForSeconds(0.5f);
            }

            //カード報酬演出
            if (bingoEventInfo.bingo_data[i].currentClearMassIDs.Length > 0)
            {
                // The card reward dialog is filled for this sheet, and the loop resumes only after
                // its window reports closed, followed by a fixed 0.3 s pause.
                yield return new WaitForSeconds(1);
                
                //報酬ゲット処理
                GeneralRoot.events.dialogEventGetCardReward.SetParam(bingoEventInfo.bingo_data[i]);
                GeneralRoot.events.dialogEventGetCardReward.Open();
                GeneralRoot.foreground.blocksRaycastsSub = false;
                while (!GeneralRoot.events.dialogEventGetCardReward.window.isClosed)
                    yield return new WaitForEndOfFrame();
                GeneralRoot.foreground.blocksRaycastsSub = true;

                //リワードが終わったら一定時間待つのは仕様として取り決められました
                yield return new WaitForSeconds(0.3f);
            }

            //流すBINGOのライン
            int[] listBingoLineID = GetBingoLine(bingoEventInfo.bingo_data[i]);
            //足跡とエフェクト
            for (int j = 0; j < listBingoLineID.Length; j++)
            {
                // Each BingoLine only starts a footprint coroutine and is not awaited, so the 3 s
                // wait is the only spacing between line animations.
                BingoLine(bingoEventInfo.bingo_data[i].sheet_number, listBingoLineID[j]);
                yield return new WaitForSeconds(3);
            }

            //BINGO報酬演出
            if (listBingoLineID.Length > 0)
            {
                // The line reward dialog receives the line IDs from GetBingoLine, in the sheet's
                // line order.
                yield return new WaitForSeconds(1);

                //報酬ゲット処理
                GeneralRoot.events.dialogEventGetBingoReward.SetParam(bingoEventInfo.bingo_data[i].sheet_number, listBingoLineID);
                GeneralRoot.events.dialogEventGetBingoReward.Open();
                GeneralRoot.foreground.blocksRaycastsSub = false;
                while (!GeneralRoot.events.dialogEventGetBingoReward.window.isClosed)
                    yield return new WaitForEndOfFrame();
                GeneralRoot.foreground.blocksRaycastsSub = true;

                //リワードが終わったら一定時間待つのは仕様として取り決められました
                yield return new WaitForSeconds(0.3f);
            }

            //コンプリート
            if (bingoEventInfo.bingo_data[i].status == 2)
            {
                //スタンプ押す演出
                compReward.PushCompleteStamp();
                // compReward runs its own flash-and-stamp coroutine while this one waits a fixed
                // second rather than for that animation to end.
                yield return new WaitForSeconds(1);

                //コンプリート報酬ゲット処理
                GeneralRoot.events.dialogEventGetCompReward.SetParam(bingoEventInfo.bingo_data[i].sheet_number);
                GeneralRoot.events.dialogEventGetCompReward.Open();
                GeneralRoot.foreground.blocksRaycastsSub = false;
                while (!GeneralRoot.events.dialogEventGetCompReward.window.isClosed)
                    yield return new WaitForEndOfFrame();
                GeneralRoot.foreground.blocksRaycastsSub = true;

                //リワードが終わったら一定時間待つのは仕様として取り決められました
                yield return new WaitForSeconds(0.3f);

                //ビンゴカードのシートはまだ残っているなら、一旦閉じる演出を挿入
                if (i + 1 < bingoEventInfo.bingo_data.Length)
                {
                    // Between completed sheets the window is closed and awaited, so the next
                    // sheet's Open replays the opening. The last sheet skips this and stays open.
                    Close(false);
                    while (!window.isClosed)
                        yield return new WaitForEndOfFrame();
                    yield return new WaitForSeconds(0.3f);
                }
            }
            //未コンプリートならここで打ち切り
            else
            {
                // A sheet whose status is not 2 ends the walk, and later entries in bingo_data are
                // not shown.
                break;
            }
        }

        //スタンプ情報を保存してから終了
        GeneralRoot.foreground.blocksRaycastsSub = false;
        // The loop leaves the window open. isPlayedStamp is set only after the player closes the
        // popup, with blocksRaycastsSub false in the meantime.
        while (!window.isClosed)
            yield return new WaitForEndOfFrame();
        bingoEventInfo.isPlayedStamp = true;

        GeneralRoot.foreground.blocksRaycastsSub = true;
        isFinished = true;
    }

    //パラメータにする
    private void SetParamBingo(int _eventID)
	{
        //イベント情報
        GameData.BingoEventInfo bingoEventInfo = GameData.GetBingoEventInfo(_eventID);
        if (bingoEventInfo.bingo_data.Length < 1)
        {
            Debug.LogError(string.Format("Bingo Data Error! EventID({0})", _eventID));
            return;
        }

        SetParamBingo(bingoEventInfo, bingoEventInfo.bingo_data.Length - 1);
    }

    /// <summary>
    /// ビンゴシート情報をスクリーンに反映
    /// </summary>
    private void SetParamBingo(GameData.BingoEventInfo _info, int _index)
    {
        //タイトル
        title.text = _info.eventInfo.event_title;
        //シート番号
        sheetNo.text = _info.bingo_data[_index].sheet_number.ToString();
        //ビンゴ情報を反映
        SetSheet(_info.bingo_data[_index]);
    }

    /// <summary>
    /// ビンゴのシート情報を画面に反映
    /// </summary>
    /// <param name="_bingoSheetInfo"> 今回プレイしてきた1回分のシート情報 </param>
    /// <param name="_isExceptClear"> 今回プレイしてきた分のクリアマスはおいとく </param>
    private void SetSheet(GameData.BingoEventSheet _bingoSheetInfo, bool _isExceptClear = false)
	{
        //ビンゴのシート情報
        BingoDB.Sheet bingoSheetDB = BingoDB.f_GetSheetDataBySheetNum(_bingoSheetInfo.sheet_number);
        // Sheet rows are used by array position: mass i drives cards[i] and line i drives
        // rewards[i], so both widget arrays must be at least as long as the DB rows.
        BingoDB.Mass[] massDBs = BingoDB.f_GetMassDataArrayBySheetNum(_bingoSheetInfo.sheet_number);
        // The completion reward is stamped only when status is 2 and _isExceptClear is false.
        BingoDB.Line[] lineDBs = BingoDB.f_GetLineDataArrayBySheetNum(_bingoSheetInfo.sheet_number);

        //コンプリート報酬
        compReward.SetRewardComplete(bingoSheetDB.reward_type, bingoSheetDB.reward_id, bingoSheetDB.reward_param, !_isExceptClear && _bingoSheetInfo.status == 2);

        //カードを登録
        for (int i = 0; i < massDBs.Length; i++)
		{
            // A mass is stamped when it is in cleared_mass_id. With _isExceptClear, a mass also
            // found in currentClearMassIDs stays unstamped so PushStamp can animate it later.
            bool isStamp = false;

            //スタンプ切り替え
            if (Array.Exists(_bingoSheetInfo.cleared_mass_id, _b => _b == massDBs[i].mass_id))
			{
                if (!_isExceptClear || !Array.Exists(_bingoSheetInfo.currentClearMassIDs, _b => _b == massDBs[i].mass_id))
                    isStamp = true;
            }

            //テキスト表示（4番のみ表示）
            if (massDBs[i].mass_number == 5)
			{
                // Only the mass with mass_number 5 gets its Japanese localized text. Other cards
                // keep whatever caption they already had.
                BingoDB.MassLocalize massLocalize = BingoDB.f_GetMassLocalizeDataByMassID(massDBs[i].mass_id);
                cards[i].SetNormal(isStamp, massLocalize.japanese);
            }
            else
			{
                cards[i].SetNormal(isStamp);
            }
        }

        //ビンゴライン
        for (int i = 0; i < lineDBs.Length; i++)
        {
            // A line is cleared only if every positive needed mass ID is cleared. With
            // _isExceptClear, a line containing any mass from this play stays unstamped, e.g.
            // needs {3, 5, 7}, cleared {3, 5, 7}, current {7} gives false.
            bool isClear = true;

            //必要マスＩＤ
            for (int j = 0; j < 5; j++)
            {
                int needMassID = lineDBs[i].GetNeedMassID(j);

                //全てのライン報酬に１つでも必要マスIDが被ってたらビンゴラインシートで判定している
                if (needMassID > 0)
				{
                    if (!Array.Exists(_bingoSheetInfo.cleared_mass_id, _b => _b == needMassID))
                    {
                        isClear = false;
                        break;
                    }

                    //それプラス、今回プレイしてきた報酬マスと被ったら残りの報酬はお取り寄せ
                    if (_isExceptClear && Array.Exists(_bingoSheetInfo.currentClearMassIDs, _b => _b == needMassID))
                    {
                        isClear = false;
                        break;
                    }
                }
            }

            //セット
            rewards[i].SetReward(lineDBs[i].reward_type, lineDBs[i].reward_id, lineDBs[i].reward_param, isClear);
        }
    }

    /// <summary>
    /// スタンプを押す
    /// </summary>
    private void PushStamp(int _sheetNum, int _massID)
    {
        //シートデータ取得
        BingoDB.Mass[] masses = BingoDB.f_GetMassDataArrayBySheetNum(_sheetNum);

        //クリアしたマスID
        for (int i = 0; i < masses.Length; i++)
        {
            //マスIDが無かったらスキップ
            if (masses[i].mass_id != _massID)
                continue;

            //スタンプ押す
            cards[i].PushStamp();
            // Only the first card whose mass ID matches is stamped. An ID not on the sheet stamps
            // nothing.
            break;
        }
    }

    /// <summary>
    /// ビンゴした報酬の取得
    /// </summary>
    private int[] GetBingoLine(GameData.BingoEventSheet _bingoSheetInfo)
    {
        //ビンゴのシート情報
        BingoDB.Line[] lineDBs = BingoDB.f_GetLineDataArrayBySheetNum(_bingoSheetInfo.sheet_number);

        //ビンゴしたものを判定
        List<int> listLine = new List<int>();
        for (int i = 0; i < lineDBs.Length; i++)
        {
            // A line is returned only when all its positive needed masses are cleared and at least
            // one was cleared in this play, e.g. needs {1, 2, 3}, cleared {1, 2, 3}, current {2}
            // returns it, while current {} does not.
            bool isClear = true;
            bool isThisTime = false;

            //必要マスＩＤ
            for (int j = 0; j < 5; j++)
            {
                int needMassID = lineDBs[i].GetNeedMassID(j);

                //全てのライン報酬に１つでも必要マスIDが被ってたらビンゴラインシートで判定している
                if (needMassID > 0)
                {
                    if (!Array.Exists(_bingoSheetInfo.cleared_mass_id, _b => _b == needMassID))
                    {
                        isClear = false;
                        break;
                    }

                    //それプラス、今回プレイしてきた報酬マスと被ってたら今回ビンゴした事になる
                    if (Array.Exists(_bingoSheetInfo.currentClearMassIDs, _c => _c == needMassID))
                        isThisTime = true;
                }
            }

            // Contains keeps a line ID listed once, even if two rows share it.
            if (isClear && isThisTime && !listLine.Contains(lineDBs[i].line_id))
                listLine.Add(lineDBs[i].line_id);
        }

        return listLine.ToArray();
    }

    /// <summary>
    /// ビンゴライン演出
    /// </summary>
    private void BingoLine(int _sheetNum, int _lineID)
    {
        BingoDB.Line[] lineDBs = BingoDB.f_GetLineDataArrayBySheetNum(_sheetNum);

        for (int i = 0; i < lineDBs.Length; i++)
        {
            //ビンゴラインのデータ以外はスキップ
            if (lineDBs[i].line_id != _lineID)
                continue;

            Debug.Log(string.Format("Bingo! LineID({0}) Index({1})", lineDBs[i].line_id, i));
            AudioManager.f_PlaySE("MissionClear");

            // i, the line's row position and not its ID, selects the bingoTable row, footprint and
            // effects. An ID missing from the sheet plays nothing.
            StartCoroutine(StartFootPrints(i, true));
            break;
        }
    }
}
