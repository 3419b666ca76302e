using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Shows the name of a tapped hyperlink in showTapText.
/// </summary>
public class HrefManager : MonoBehaviour {

    public Text showTapText;

    void OnEnable() {
        //Add an event lister on the Click Even.
        //Will call OnHrefClick when a hypertext object is clicked.
        gameObject.GetComponent<TextPic>().onHrefClick.AddListener(OnHrefClick);
    }

    /// <summary>
    /// Removes the listener on disable; OnEnable adds it again when the object is enabled.
    /// </summary>
    private void OnDisable()
    {
        gameObject.GetComponent<TextPic>().onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName) {
        showTapText.text = hrefName;
    }
}

[System.Serializable]
public class HyperLinkDetails
{
    public string hyperlinkName;
    public string hyperlinkDescription;
}
