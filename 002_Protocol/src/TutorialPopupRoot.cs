using UnityEngine;

/// <summary>
/// ポップアップのルート
/// </summary>
public class TutorialPopupRoot
    : PopupBase
{
}
