/*
 * Plays a gacha reveal sequence. Play takes the pulled items, prepares the stage (camera,
 * character models, decorative capsules, cut-ins, hold pose) and starts the PlaySequence
 * coroutine. The coroutine walks the State enum from Load through Wait, Touch, Swipe and End to
 * Finished. Pointer and button handlers only move the state on from the state they expect, while
 * the coroutine polls it every frame; the two sides meet through the shared state, touchPosition
 * and skipFlag fields. During End each item is shown in turn by SetCapsule, and End tears the
 * models down and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Extra.UI;

public class GachaPlayer : MonoBehaviour
{
    #region SerializedFields

    [Header("Test")]
    public bool testFlag = false;
    public GachaData[] gachaDataTest;

    #region Animators

    [Header("Animators")]
    public State state;
    public bool isPlaying = false;
    public Animator waitAnim;
    public Animator gachaAnim;
    public Animator mainStage;
    public Animator capsuleOpen;
    public Camera targetCamera;

    #endregion	// Animators

    #region Touch

    [Header("Touch")]
    public GameObject swipeArrow;
    public GameObject swipeBall;
    public Extra.UI.PositionSpline swipeBallSpline;
    public GameObject nekoHeadCenter;
    public GameObject nekoHead;
    public GameObject nekoEyeCenter;
    public GameObject nekoEye;

    #endregion	// Touch

    #region MainStage

    [Header("MainStage")]
    public Sprite[] gachaTamaSprite;
    public SpriteRenderer[] gachaTamas;
    public GameObject cutin1;
    public GameObject cutin2;
    public GameObject[] getHold;

    #endregion	// MainStage

    #region Capsule

    [Header("Capsule")]
    public GameObject[] capsuleStars;
    public GameObject[] capsuleTops;
    public GameObject[] capsuleBtms;
    public GameObject capsuleNew;
    public Text capsuleName;
    public Transform nekoModel;
    public UIItemThumb itemThumb;
    public Text itemAmount;
    public Canvas[] canvases;

    #endregion	// Capsule

    #region Control

    [Header("Control")]
    public GameObject returnIcon;

    #endregion	// Control

    #region Params

    [Header("Params")]
    public float headLeftRightRatio = 0.05f;
    public float headUpRatio = 0.06f;
    public float headDownRatio = 0.04f;
    public float eyeLeftRightRatio = 0.02f;
    public float eyeUpRatio = 0.02f;
    public float eyeDownRatio = 0.01f;

    #endregion	// Params

    #endregion	// SerializedFields

    #region Fields

    /// <summary>
    /// Items being revealed, set by Play; gachaIndex points at the one currently shown in the
    /// capsule.
    /// </summary>
    GachaData[] gachaData = new GachaData[0];
    int gachaIndex = 0;
    /// <summary>
    /// Zero-based index of the idle clip playing, so "Idol_front" + (currentWait + 1) names it.
    /// </summary>
    int currentWait = 0;

    Vector3 touchPosition = Vector3.zero;
    /// <summary>
    /// Velocity state for Vector3.SmoothDamp; it must persist across frames for the head and eye
    /// easing to stay continuous.
    /// </summary>
    Vector3 headSpeed = Vector3.zero, eyeSpeed = Vector3.zero;

    /// <summary>
    /// Set by OnClick_Skip during End and cleared at the start of each skippable phase, so one tap
    /// skips only the phase in progress.
    /// </summary>
    bool skipFlag = false;

    /// <summary>
    /// One loaded CharacterModel per distinct character id in gachaData, parented under nekoModel;
    /// stays empty in test mode.
    /// </summary>
    Dictionary<int, CharacterModel> modelDic = new Dictionary<int, CharacterModel>();

    #endregion	// Fields

    #region   Methodss

    /// <summary>
    /// Character ids occupy 110000000 to 119999999 inclusive; their last two digits drive star
    /// count, capsule type and cut-ins.
    /// </summary>
    bool IsTamanekoId(int _id)
    {
        return (110000000 <= _id) && (_id <= 119999999);
    }

    /// <summary>
    /// Snack item ids occupy 200000000 to 219999999 inclusive; ids in neither range fall back to a
    /// "?" capsule.
    /// </summary>
    bool IsOyatsuId(int _id)
    {
        return (200000000 <= _id) && (_id <= 219999999);
    }

    /// <summary>
    /// In test mode the sequence plays at once with inspector data, and model loading and database
    /// lookups are skipped.
    /// </summary>
    void Start()
    {
        if(testFlag)
        {
            Play(gachaDataTest);
        }
    }

    /// <summary>
    /// The object is activated before StartCoroutine because Unity cannot start a coroutine on an
    /// inactive GameObject. Starting it by name lets StopCoroutine("PlaySequence") stop it, and
    /// deactivating the object in End also stops it.
    /// </summary>
    public void Play(GachaData[] _gachaData)
    {
        gachaData = _gachaData;

        gameObject.SetActive(true);

        SetMainStage();

        isPlaying = true;
        SetNormalSpeed();
        ChangeState(State.Load);
        StartCoroutine("PlaySequence");
    }

    IEnumerator PlaySequence()
    {
        swipeArrow.SetActive(false);
        swipeBallSpline.Stop();

        // Waits one frame after resetting the swipe visuals before the idle motion starts.
        yield return 0;

        StartWaitNekoMotion();

        // UpdateLoading moves to Wait once every model reports loaded; with no models that happens
        // on the first pass.
        while(state == State.Load)
        {
            UpdateLoading();

            yield return 0;
        }
        
        swipeArrow.SetActive(true);

        // Index 0 is read here, so gachaData must hold at least one entry.
        gachaIndex = 0;
        SetCapsule(gachaData[gachaIndex]);

        // Leaves when OnPointerDown_Touch switches to Touch; the head and eyes then follow the
        // pointer until OnPointerUp_Touch switches to Swipe.
        while(state == State.Wait)
        {
            UpdateWaitNekoMotion();
            yield return 0;
        }
        gachaAnim.Play("_Touch");

        while(state == State.Touch)
        {
            UpdateTouchNekoEye();
            yield return 0;
        }

        // The ball flies along the spline from where the pointer left it, and the coroutine waits
        // for that flight to finish.
        PlaySwipeBall();

        while(swipeBallSpline.isPlaying)
        {
            yield return 0;
        }

        gachaAnim.Play("_SwipeAndTouchUp");

        ChangeState(State.End);
        skipFlag = false;

        // Waits until the capsule-open animator becomes active, which marks the white-out. A skip
        // tap meanwhile runs the main animators at 10000x so this point comes almost at once, and
        // normal speed is restored afterwards.
        while(capsuleOpen.isActiveAndEnabled == false)	// withe out
        {
            if(skipFlag)
            {
                SetSkipSpeed();
            }
            yield return 0;
        }
        Debug.Log("White Out");
        SetNormalSpeed();

        // Each pass reveals one item: wait for the open animation to finish, hold it for up to one
        // second, then move on or finish.
        while(state == State.End)
        {
            // first open
            {
                skipFlag = false;
                while(capsuleOpen.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                {
                    if(skipFlag)
                    {
                        // With this speed, normalizedTime passes 1 on the next frame.
                        capsuleOpen.speed = 10000.0f;
                    }
                    yield return 0;
                }
                capsuleOpen.speed = 1.0f;
            }

            // other open
            skipFlag = false;
            float _timer = 0.0f;
            // Holds the result for one second of accumulated Time.deltaTime, cut short by a skip
            // tap.
            while(_timer < 1.0f)
            {
                if(skipFlag)	break;
                yield return 0;
                _timer += Time.deltaTime;
            }

            if(gachaIndex < gachaData.Length - 1)
            {
                gachaIndex++;
                SetCapsule(gachaData[gachaIndex]);

                // Every item after the first replays the open animation from 30% of its length.
                capsuleOpen.Play("Anime_End_CapsuleOpen", 0, 0.3f);
            }
            else
            {
                // Leaving End ends the outer loop and the coroutine; the return icon then waits
                // for OnClick_Finsihed.
                ChangeState(State.Finished);
                returnIcon.SetActive(true);
            }
            
            yield return 0;
        }
    }

    /// <summary>
    /// Destroys the loaded models and deactivates the object, which also stops any coroutine
    /// running on it.
    /// </summary>
    public void End()
    {
        RemoveModels();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Any model still loading keeps the state at Load; the scan stops at the first unloaded one.
    /// </summary>
    void UpdateLoading()
    {
        bool _modelLoaded = true;

        foreach(var model in modelDic.Values)
        {
            if(!model.isLoaded)
            {
                _modelLoaded = false;
                break;
            }
        }

        if(_modelLoaded)
        {
            ChangeState(State.Wait);
        }
    }

    void StartWaitNekoMotion()
    {
        // Random.Range with ints excludes the upper bound, so the first clip is one of Idol_front1
        // to Idol_front4.
        currentWait = Random.Range(0, 4);
        waitAnim.Play("Idol_front" + (currentWait + 1));
    }

    void UpdateWaitNekoMotion()
    {
        if(waitAnim.isActiveAndEnabled)
        {
            if(waitAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                // Adding 1 to 3 modulo 5 always changes the index, so the same idle never plays
                // twice in a row; e.g. currentWait 3 plus 2 gives 0, which plays Idol_front1.
                currentWait = (currentWait + Random.Range(1, 4)) % 5;
                waitAnim.Play("Idol_front" + (currentWait + 1));
            }
        }
    }

    /// <summary>
    /// Each frame the ball moves halfway toward the pointer's world position, an exponential ease.
    /// The head and eyes then offset toward the ball by the ratio fields, using the up or the down
    /// ratio depending on whether the ball is above the eye center.
    /// </summary>
    void UpdateTouchNekoEye()
    {
        Vector3 _position = targetCamera.ScreenToWorldPoint(touchPosition);
        _position = (_position + swipeBall.transform.position) * 0.5f;
        // Fixes the ball's depth in front of the stage whatever depth the conversion returns.
        _position.z = -1.1f;
        swipeBall.transform.position = _position;

        _position = swipeBall.transform.position;
        _position.z = 0.0f;

        Vector3 _nekoPosition = Vector3.zero;
        _nekoPosition.x = _position.x * headLeftRightRatio;
        // Example: ball at y 2, above the eye center, with headUpRatio 0.06 gives a head target of
        // 0.12, which SmoothDamp approaches over about 0.1 seconds.
        _nekoPosition.y = _position.y * (_position.y > nekoEyeCenter.transform.position.y ? headUpRatio : headDownRatio);
        _nekoPosition.z = 0.0f;
        _nekoPosition = Vector3.SmoothDamp(nekoHead.transform.localPosition, _nekoPosition, ref headSpeed, 0.1f);
        nekoHead.transform.localPosition = _nekoPosition;

        _nekoPosition = Vector3.zero;
        _nekoPosition.x = _position.x * eyeLeftRightRatio;
        _nekoPosition.y = _position.y * (_position.y > nekoEyeCenter.transform.position.y ? eyeUpRatio : eyeDownRatio);
        _nekoPosition.z = 0.0f;
        _nekoPosition = Vector3.SmoothDamp(nekoEye.transform.localPosition, _nekoPosition, ref eyeSpeed, 0.1f);
        nekoEye.transform.localPosition = _nekoPosition;
    }

    /// <summary>
    /// Rebuilds the first two spline points so the flight starts at the ball's current spot, with
    /// the middle point halfway to the fixed end point path[2]. The path needs at least three
    /// points, and all of them sit at z -1.5.
    /// </summary>
    void PlaySwipeBall()
    {
        swipeBallSpline.path[0] = new Vector3(swipeBall.transform.position.x, swipeBall.transform.position.y, -1.5f);
        swipeBallSpline.path[1] = new Vector3((swipeBallSpline.path[0].x + swipeBallSpline.path[2].x) * 0.5f, (swipeBallSpline.path[0].y + swipeBallSpline.path[2].y) * 0.5f, -1.5f);
        swipeBallSpline.Play();
    }

    /// <summary>
    /// The cast assumes the event carries pointer data. Only a press during Wait starts tracking.
    /// </summary>
    public void OnPointerDown_Touch(BaseEventData _e)
    {
        if(state == State.Wait)
        {
            touchPosition = ((PointerEventData)_e).position;
            ChangeState(State.Touch);
        }
    }

    /// <summary>
    /// Updates the tracked position only while in Touch; UpdateTouchNekoEye reads it each frame.
    /// </summary>
    public void OnDrag_Touch(BaseEventData _e)
    {
        if(state == State.Touch)
        {
            touchPosition = ((PointerEventData)_e).position;
        }
    }

    /// <summary>
    /// Releasing during Touch hands control to the swipe phase in PlaySequence.
    /// </summary>
    public void OnPointerUp_Touch()
    {
        if(state == State.Touch)
        {
            ChangeState(State.Swipe);
        }
    }

    /// <summary>
    /// Honored only during End; the coroutine consumes and clears the flag.
    /// </summary>
    public void OnClick_Skip()
    {
        if(state == State.End)
        {
            skipFlag = true;
        }
    }

    /// <summary>
    /// Clears isPlaying only after the sequence has finished; hiding the object is left to End.
    /// </summary>
    public void OnClick_Finsihed()
    {
        if(state == State.Finished)
        {
            isPlaying = false;
            returnIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Prepares everything before PlaySequence runs; LoadModels has to fill modelDic before the
    /// loading loop polls it.
    /// </summary>
    void SetMainStage()
    {
        SetNormalSpeed();
        SetCanvasCamera();
        LoadModels();
        SetMainStageGachaTama();
        SetMainStageCutin();
        SetMainStageGetHold();
        returnIcon.SetActive(false);
    }

    /// <summary>
    /// Canvases are pointed at the camera tagged UI3DCamera. If none is found, targetCamera becomes
    /// null, an error is logged and the canvases keep their current camera.
    /// </summary>
    void SetCanvasCamera()
    {
        var _cameraObject = GameObject.FindWithTag("UI3DCamera");
        targetCamera = _cameraObject != null ? _cameraObject.GetComponent<Camera>() : null;
        
        if(targetCamera != null)
        {
            foreach(var cnv in canvases)
            {
                cnv.worldCamera = targetCamera;
            }
        }
        else
        {
            Debug.LogError(name + " : not found UI3DCamera!");
        }
    }

    /// <summary>
    /// Previous models are removed first. Each distinct character id gets one model, so duplicate
    /// pulls share it, and all stay hidden until SetCapsuleModel shows one.
    /// </summary>
    void LoadModels()
    {
        if(testFlag)	return;

        RemoveModels();

        foreach(var data in gachaData)
        {
            if(IsTamanekoId(data.id))
            {
                if(modelDic.ContainsKey(data.id) == false)
                {
                    CharacterModel _model = CharacterModel.NewByCharaID(data.id, nekoModel, Vector3.zero, Vector3.one, true, string.Empty);
                    modelDic.Add(data.id, _model);
                }
            }
        }

        foreach(var model in modelDic.Values)
        {
            model.gameObject.SetActive(false);
        }
    }

    void RemoveModels()
    {
        if(testFlag)	return;

        foreach(var model in modelDic.Values)
        {
            Destroy(model.gameObject);
        }
        modelDic.Clear();
    }

    /// <summary>
    /// Each decorative capsule gets one of the first four sprites, so gachaTamaSprite needs at
    /// least four entries, and is shown with about an 80% chance.
    /// </summary>
    void SetMainStageGachaTama()
    {
        foreach(var t in gachaTamas)
        {
            if(t != null)
            {
                t.sprite = gachaTamaSprite[Random.Range(0, 4)];
                t.gameObject.SetActive(Random.value > 0.2f);
            }
        }
    }

    /// <summary>
    /// Picks cut-ins from the highest last-two-digit tier among character ids: 1 shows cutin1, 2
    /// shows cutin2, 3 shows both, and anything else shows neither. Example: ids 110000101 and
    /// 110000203 give 3.
    /// </summary>
    void SetMainStageCutin()
    {
        int _max = 0;

        foreach(var data in gachaData)
        {
            if(IsTamanekoId(data.id))
            {
                if(_max < (data.id % 100))
                {
                    _max = data.id % 100;
                }
            }
        }

        cutin1.SetActive((_max == 1) || (_max == 3));
        cutin2.SetActive((_max == 2) || (_max == 3));
    }

    /// <summary>
    /// Chooses one of three hold objects by pull count: 0 or 1 uses the first, 2 to 5 the second,
    /// and 6 or more the third.
    /// </summary>
    void SetMainStageGetHold()
    {
        getHold[0].SetActive(gachaData.Length <= 1);
        getHold[1].SetActive((1 < gachaData.Length) && (gachaData.Length <= 5));
        getHold[2].SetActive(5 < gachaData.Length);
    }

    /// <summary>
    /// Dispatches on id range. Characters use the last two digits for both star count and capsule
    /// type and show a model. Snacks use them for stars, always use capsule type 0 and show a
    /// thumbnail with an amount.
    /// </summary>
    void SetCapsule(GachaData _data)
    {
        if(IsTamanekoId(_data.id))
        {
            // Placeholder name, kept in test mode and otherwise replaced from the database.
            string _name = "たまねこ " + _data.id;
            float _yoffset = 0.0f;
            float _scale = 1.0f;

            if(!testFlag)
            {
                var _table = CharacterDB.f_GetLocalizeById(_data.id);
                _name = _table.name;
                var _characterTable = CharacterDB.f_GetCharacterById(_data.id);
                // Table values are in hundredths: a gacha_yoffset of 25 becomes 0.25, and a
                // gacha_scale of 120 becomes 1.2.
                _yoffset = _characterTable.gacha_yoffset / 100f;
                _scale = _characterTable.gacha_scale / 100f;
            }

            SetCapsuleStar(_data.id % 100);
            SetCapsuleType(_data.id % 100);
            SetCapsuleNew(_data.newFlag);
            SetCapsuleName(_name);
            SetCapsuleModel(_data.id, _yoffset, _scale);
            SetCapsuleOyatsu(-1);
        }
        else if(IsOyatsuId(_data.id))
        {
            string _name = "おやつ " + _data.id;
            
            if(!testFlag)
            {
                var _table = ItemDB.f_GetLocalizeById(_data.id);
                _name = _table.name;
            }
            
            SetCapsuleStar(_data.id % 100);
            SetCapsuleType(0);
            SetCapsuleName(_name);
            SetCapsuleNew(_data.newFlag);
            SetCapsuleModel(-1);
            SetCapsuleOyatsu(_data.id, _data.amount);
        }
        else
        {
            SetCapsuleStar(0);
            SetCapsuleType(0);
            SetCapsuleNew(false);
            SetCapsuleName("?");
            SetCapsuleModel(-1);
            SetCapsuleOyatsu(-1);
        }
    }

    /// <summary>
    /// Only the star object whose index equals the clamped count is active, so index 0 stands for
    /// no stars.
    /// </summary>
    void SetCapsuleStar(int _count)
    {
        _count = Mathf.Clamp(_count, 0, 5);

        for(int i = 0; i < capsuleStars.Length; i++)
        {
            capsuleStars[i].SetActive(i == _count);
        }
    }

    void SetCapsuleNew(bool _flag)
    {
        capsuleNew.SetActive(_flag);
    }

    void SetCapsuleName(string _name)
    {
        // Spaces become line breaks, so a two-word name shows on two lines.
        capsuleName.text = _name.Replace(" ", "\n");
    }

    /// <summary>
    /// Clamped to 0..3, matching the CapsuleType values Oyatsu to Gold; the top and bottom halves
    /// with that index are shown.
    /// </summary>
    void SetCapsuleType(int _type)
    {
        _type = Mathf.Clamp(_type, 0, 3);

        for(int i = 0; i < capsuleTops.Length; i++)
        {
            capsuleTops[i].SetActive(i == _type);
        }

        for(int i = 0; i < capsuleBtms.Length; i++)
        {
            capsuleBtms[i].SetActive(i == _type);
        }
    }

    /// <summary>
    /// -1 hides the model root. Otherwise only the model keyed by _id is shown and placed with the
    /// given offset and scale, so _id must be in modelDic, as LoadModels ensures for every
    /// character id in gachaData. Test mode stops after showing the root.
    /// </summary>
    void SetCapsuleModel(int _id, float _yoffset = 0.0f, float _scale = 1.0f)
    {
        if(_id == -1)
        {
            nekoModel.gameObject.SetActive(false);
        }
        else
        {
            nekoModel.gameObject.SetActive(true);

            if (testFlag)	return;
            
            foreach(var id in modelDic.Keys)
            {
                modelDic[id].gameObject.SetActive(_id == id);
            }
            modelDic[_id].transform.localPosition = new Vector3(0.0f, _yoffset, 0.0f);
            modelDic[_id].transform.localScale = Vector3.one * _scale;
        }
    }

    /// <summary>
    /// -1 hides the thumbnail. The amount label shows only for a positive amount, e.g. "x3".
    /// </summary>
    void SetCapsuleOyatsu(int _id, int _amount = 0)
    {
        if(_id == -1)
        {
            itemThumb.gameObject.SetActive(false);
        }
        else
        {
            itemThumb.gameObject.SetActive(true);
            
            itemThumb.SetById(_id);

            itemAmount.gameObject.SetActive(_amount > 0);
            itemAmount.text = "x" + _amount;
        }
    }

    void SetStopSpeed()
    {
        gachaAnim.speed = 0.0f;
        mainStage.speed = 0.0f;
    }

    void SetNormalSpeed()
    {
        gachaAnim.speed = 1.0f;
        mainStage.speed = 1.0f;
    }

    void SetSkipSpeed()
    {
        // 10000x speed lets the main animations finish within a frame or two while skipping.
        gachaAnim.speed = 10000.0f;
        mainStage.speed = 10000.0f;
    }

    /// <summary>
    /// The single place state is written; the coroutine and the pointer handlers only read it.
    /// </summary>
    void ChangeState(State _state)
    {
        state = _state;
    }

    #endregion	// Methods

    #region Struct

    [System.Serializable]
    public class GachaData
    {
        public int id;
        public int amount;
        public bool newFlag;

        public GachaData(int _id, int _amount, bool _newFlag)
        {
            id = _id;
            amount = _amount;
            newFlag = _newFlag;
        }
    }

    #endregion	// Struct

    #region Enum

    /// <summary>
    /// The values line up with the clamped index that SetCapsuleType uses.
    /// </summary>
    public enum CapsuleType
    {
        Oyatsu = 0,
        Bronze,
        Silver,
        Gold,
    }

    /// <summary>
    /// PlaySequence advances through these in declaration order.
    /// </summary>
    public enum State
    {
        Load = 0,
        Wait,
        Touch,
        Swipe,
        End,
        Finished,
    }

    #endregion	// Enum
}
