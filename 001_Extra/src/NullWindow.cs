/*
 * Wraps a CanvasGroup so a window can ignore or accept pointer input: Ignore turns blocksRaycasts
 * off and Watch turns it back on. panel must be assigned, because the property reads and writes it
 * with no null check.
 */
using UnityEngine;

public class NullWindow : MonoBehaviour
{
	//======================================================================
	//============================================================Serialized Field
	public CanvasGroup panel;

	//======================================================================
	//============================================================Properties
	public bool blocksRaycasts
	{
		get { return panel.blocksRaycasts; }
		set { panel.blocksRaycasts = value; }
	}

	//======================================================================
	//============================================================Event Method
	void Start()
	{
	}

	//============================================================
	public void Ignore()
	{
		blocksRaycasts = false;
	}

	//============================================================
	public void Watch()
	{
		blocksRaycasts = true;
	}
}
