/*
 * Empty PopupBase subclass; it adds no members of its own.
 */
using UnityEngine;


public class TitlePopupRoot : PopupBase
{

}
