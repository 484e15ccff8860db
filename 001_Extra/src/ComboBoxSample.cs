/*
 * Sample handlers for combo box events. Selection logs the index and shows the selected element's
 * name in selectedText. Element refresh writes the element's name into its child named "Text".
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class ComboBoxSample : MonoBehaviour
{
    public Text selectedText = null;

    public void OnSelected_ComboBox(Extra.UI.ComboBox _comboBox)
    {
        Debug.Log("OnSelected ComboBox " + _comboBox.selectedIndex);
        selectedText.text = _comboBox.selectedElement.name;
    }

    public void OnRefresh_ComboBoxElement(Extra.UI.ComboBoxElement _element)
    {
        Debug.Log("OnRefresh ComboBoxElement " + _element.index);
        var text = _element.transform.Find("Text");
        text.GetComponent<UnityEngine.UI.Text>().text = _element.name;
    }
}
