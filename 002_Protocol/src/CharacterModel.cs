using UnityEngine;

/// <summary>
/// キャラクターモデル
/// A character's model, loaded through AssetLoader under an object of its own that the New*
/// methods place under the given parent. Loading answers later: isLoaded turns true when the
/// load has answered (with the model, or with nothing when there is none), and callers wait for
/// it. A state asked for before that is played once the model is there.
/// The prefab paths are chosen here, one folder per kind as AssetLoader.IndividualDir lists them
/// ("Prefabs/Tamaneko" ...), the file named after the folder and the id:
///   tamaneko 11xxxxxxx      Tamaneko/Tamaneko{model_id}.prefab (CharacterDB model_id)
///   maruneko 13xxxxxxx      Maruneko/Maruneko{model_id}.prefab (NekoDB model_id)
///   matoboss 121xxxxxx      MatoBoss/MatoBoss{id}.prefab
///   matoneko 120/122xxxxxx  Matoneko/Matoneko{id}.prefab
/// </summary>
public class CharacterModel : MonoBehaviour
{
	#region Public
	public int			charaID			{ get; private set; }
	public int			modelID			{ get; private set; }
	public GameObject	model			{ get; private set; }
	public Animator		modelAnimator	{ get; private set; }
	public bool			isLoading		{ get; private set; }
	public bool			isLoaded		{ get; private set; }
	public string		currentState	{ get; private set; }

	// Seconds of a faded state change (chosen).
	public float		fadeTime		= 0.2f;
	#endregion

	#region Private
	private string		resourcePath	= string.Empty;
	private string		waitState		= string.Empty;
	private bool		waitFade;
	#endregion

	#region Instance
	/// <summary>
	/// The model of a character id; with _load false, the caller starts the load with Load().
	/// </summary>
	public static CharacterModel NewByCharaID(int _charaID, Transform _parent, Vector3 _localPos, Vector3 _localScale, bool _load = true, string _defaultState = "")
	{
		CharacterModel _model = New("CharacterModel_" + _charaID, _parent, _localPos, _localScale, _defaultState);
		_model.charaID = _charaID;

		switch (_charaID / 10000000)
		{
		case 11:
			CharacterDB.Character _chara = CharacterDB.f_GetCharacterById(_charaID);
			_model.modelID = (_chara != null) ? _chara.model_id : 0;
			_model.resourcePath = (_chara != null) ? string.Format("Tamaneko/Tamaneko{0}.prefab", _model.modelID) : string.Empty;
			break;
		case 13:
			NekoDB.Maruneko _maruneko = NekoDB.f_GetMarunekoById(_charaID);
			_model.modelID = (_maruneko != null) ? _maruneko.model_id : 0;
			_model.resourcePath = (_maruneko != null) ? string.Format("Maruneko/Maruneko{0}.prefab", _model.modelID) : string.Empty;
			break;
		case 12:
			_model.modelID = _charaID;
			_model.resourcePath = string.Format(((_charaID / 1000000) == 121) ? "MatoBoss/MatoBoss{0}.prefab" : "Matoneko/Matoneko{0}.prefab", _charaID);
			break;
		default:
			Debug.LogWarning("CharacterModel unknown character id:" + _charaID);
			break;
		}

		if (_load)
		{
			_model.Load();
		}
		return _model;
	}

	/// <summary>
	/// The model of a stage boss (TourDB boss_model_id). Its character id is made as the game
	/// makes it everywhere else (SpaceWorldStage, UIWorldDialogManager, ShootingLog): the digits
	/// below the ten millions without the last two, in the 120000000 range.
	/// </summary>
	public static CharacterModel NewByModelID(int _modelID, Transform _parent, Vector3 _localPos, Vector3 _localScale, bool _load = true, string _defaultState = "")
	{
		int _charaID = (_modelID % 10000000) / 100 * 100 + 120000000;
		CharacterModel _model = NewByCharaID(_charaID, _parent, _localPos, _localScale, false, _defaultState);
		_model.modelID = _modelID;

		if (_load)
		{
			_model.Load();
		}
		return _model;
	}

	private static CharacterModel New(string _name, Transform _parent, Vector3 _localPos, Vector3 _localScale, string _defaultState)
	{
		GameObject _object = new GameObject(_name);
		_object.transform.SetParent(_parent, false);
		_object.transform.localPosition = _localPos;
		_object.transform.localRotation = Quaternion.identity;
		_object.transform.localScale = _localScale;
		if (_parent != null)
		{
			_object.layer = _parent.gameObject.layer;
		}

		CharacterModel _model = _object.AddComponent<CharacterModel>();
		_model.waitState = _defaultState ?? string.Empty;
		return _model;
	}
	#endregion

	#region Method
	/// <summary>
	/// Starts the load once; a second call while loading or loaded does nothing.
	/// </summary>
	public void Load()
	{
		if (isLoading || isLoaded)
		{
			return;
		}

		isLoading = true;
		AssetLoader.f_Load(resourcePath, f_OnLoaded, typeof(GameObject));
	}

	/// <summary>
	/// Plays an animator state, faded or at once; before the model is there, it is kept and
	/// played when the load ends.
	/// </summary>
	public void ChangeState(string _state, bool _fade = false)
	{
		if (!isLoaded)
		{
			waitState = _state;
			waitFade = _fade;
			return;
		}

		currentState = _state;
		if (modelAnimator != null && !string.IsNullOrEmpty(_state))
		{
			if (_fade)
			{
				modelAnimator.CrossFade(_state, fadeTime, 0);
			}
			else
			{
				modelAnimator.Play(_state, 0, 0.0f);
			}
		}
	}

	public void SetAnimatorParam(string _name, int _value)
	{
		if (modelAnimator != null)
		{
			modelAnimator.SetInteger(_name, _value);
		}
	}

	private void f_OnLoaded(Object _object)
	{
		// The model may have been destroyed while it was loading.
		if (this == null)
		{
			return;
		}

		GameObject _prefab = _object as GameObject;
		if (_prefab != null)
		{
			model = (GameObject)Instantiate(_prefab, transform, false);
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = Vector3.one;
			modelAnimator = model.GetComponentInChildren<Animator>(true);
		}
		else
		{
			Debug.LogWarning("CharacterModel not found. path[" + resourcePath + "]");
		}

		isLoading = false;
		isLoaded = true;

		if (!string.IsNullOrEmpty(waitState))
		{
			ChangeState(waitState, waitFade);
			waitState = string.Empty;
		}
	}
	#endregion
}
