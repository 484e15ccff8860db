/*
 * Page sample handlers. Refresh labels the page one-based, so index 0 shows "PAGE 1", and click
 * logs this object's name with the index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
    public class SamplePageEco : MonoBehaviour
    {
        public Text pageText = null;

        public void OnRefreshPage(LayoutElementEco _pageElement)
        {
            pageText.text = "PAGE " + (_pageElement.index + 1);
        }

        public void OnClick(LayoutElementEco _element)
        {
            Debug.Log(name + " : OnClick : " + _element.index);
        }
    }
}
