using UnityEngine;

/// <summary>
/// Test shooting.
/// </summary>
public class _TestShootingExpPopup : SceneShooting
{
}
