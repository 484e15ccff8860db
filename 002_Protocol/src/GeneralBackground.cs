/*
 * Builds a tiled field of footprint copies under a panel once, then shifts the panel by a fixed
 * offset every frame, wrapping it by one tile period so the motion loops seamlessly.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralBackground : MonoBehaviour
{
	public Canvas canvas;
	public Transform panel;
	public GameObject footPrint;
	public Vector3 speed;

	const float GX = 80f;
	const float GY = 80f;
	const float GX2 = GX * 2f;
	const float GY2 = GY * 2f;
	const float GXH = GX * 0.5f;
	const float GYH = GY * 0.5f;

	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <value><c>true</c> if display; otherwise, <c>false</c>.</value>
	public bool display
	{
		get { return panel.gameObject.activeInHierarchy; }
		set { panel.gameObject.SetActive(value); }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Ten rows (-720 to 720, step 160) by seven columns (-480 to 480, step 160) are laid out,
		// and each cell gets two prints 40 units diagonally either side of its point, so the
		// pattern repeats every 160 units.
		for (float _y = -720f; _y <= 720f; _y += GY2)
		{
			for (float _x = -480f; _x <= 480f; _x += GX2)
			{
				InstantiateFootPrint(_x - GXH, _y - GYH);
				InstantiateFootPrint(_x + GXH, _y + GYH);
			}
		}
	}

	void InstantiateFootPrint(float _x, float _y)
	{
		GameObject _obj = Instantiate(footPrint);
		_obj.SetActive(true);
		_obj.name = "FootPrint";
		_obj.transform.SetParent(panel);
		_obj.transform.localPosition = new Vector3(_x, _y, 0f);
		_obj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Scrolling pauses while the panel is hidden.
		if (!display)
		{
			return;
		}

		// speed is added once per frame, not scaled by frame time.
		Vector3 _pos = panel.localPosition;
		_pos += speed;
		// Removing one 160-unit period leaves the visible pattern unchanged; e.g. x 165 becomes 5.
		// At most one period per axis is removed each frame.
		if (_pos.x > GX2)
		{
			_pos.x -= GX2;
		}
		if (_pos.x < -GX2)
		{
			_pos.x += GX2;
		}
		if (_pos.y > GY2)
		{
			_pos.y -= GY2;
		}
		if (_pos.y < -GY2)
		{
			_pos.y += GY2;
		}
		panel.localPosition = _pos;
	}
}
