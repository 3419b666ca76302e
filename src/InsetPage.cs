/*
 * Fills a page's title and body with rich text in which each word is wrapped as <a=word>word</a>,
 * giving every word its own tag. The private helpers split text on spaces, locate word boundaries
 * and insert colour tags into the body text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;

public class InsetPage : MonoBehaviour {

    public Text title, body;
    private string hypColor = "black";

    public void InsertValue(string Title, string Body)
    {
        title.text = BuildString(Title);
        body.text = BuildString(Body);
    }

    /// <summary>
    /// Splits on spaces, dropping empty entries, and rebuilds the text word by word with a trailing
    /// space. Example: Hi  there becomes &lt;a=Hi&gt;Hi&lt;/a&gt; &lt;a=there&gt;there&lt;/a&gt;
    /// plus a space. keyBuilder starts as null, so input with no words returns null.
    /// </summary>
    public string BuildString (string textInput) {
        string rtOpenTagInit = "<a=";
        string rtOpenTag = ">";
        string rtCloseTag = "</a>";

        string keyBuilder = null;

        string[] splitWords = textInput.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < splitWords.Length; i++)
        {
            keyBuilder = keyBuilder + (rtOpenTagInit + splitWords[i] + rtOpenTag + splitWords[i] +rtCloseTag + " ");
        }
        return keyBuilder;
    }

    /// <summary>
    /// Looks for each word of tt right after a &gt;, where BuildString places it, and logs its
    /// first index in textToColor searched from position 1.
    /// </summary>
    private void TextBuilder (string textToColor, string tt) {
        int wordStartIndex = 0;
        int wordEndIndex = 0;

        for (int i = 0; i < GetAllWords(tt).Length; i++)
        {
            string word2M = ">" + GetAllWords(tt)[i];

            if (textToColor.Contains(word2M))
            {
                wordStartIndex = textToColor.IndexOf(word2M, 1);
                wordEndIndex = textToColor.IndexOf(word2M,1) + GetAllWords(tt)[i].Length;

                Debug.Log("Word Start Index: " + wordStartIndex);
                Debug.Log("Word End Index: " + wordEndIndex);
            }
        }
    }

    /// <summary>
    /// Wraps the span between the two indexes in green tags, shows it, then removes the tags again,
    /// once per second; the close tag goes at wordEndIndex plus the open tag's length because the
    /// first insert shifted the text.
    /// </summary>
    private IEnumerator ColorsWords(string textToBold)
    {
        string rtOpenTag = "<color=green>";
        string rtCloseTag = "</color>";

        int wordStartIndex = 0;
        int wordEndIndex = 0;

        float delay = 1.0f;

        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder(textToBold);

        while (wordEndIndex < textToBold.Length)
        {
            sBuilder.Insert(wordStartIndex, rtOpenTag);
            sBuilder.Insert(wordEndIndex + rtOpenTag.Length, rtCloseTag);

            body.text = sBuilder.ToString();
            sBuilder.Remove(wordStartIndex, rtOpenTag.Length);
            sBuilder.Remove(wordEndIndex, rtCloseTag.Length);
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Returns wordEndIndex if that character is not a space, otherwise the index of the first
    /// non-space after it. Example: in ab  cd, starting at 2, it returns 4.
    /// </summary>
    private int GetNextStartIndex(string textToBold, int wordEndIndex)
    {
        int newIndex = wordEndIndex;

        if (textToBold[newIndex] == ' ')
        {
            while (textToBold[++newIndex] == ' ') ;
        }

        return newIndex;
    }

    /// <summary>
    /// Moves at least one character, then stops at the next space or at the text length. Example:
    /// in ab cd, starting at 0, it returns 2.
    /// </summary>
    private int GetNextEndIndex(string textToBold, int wordStartIndex)
    {
        int newIndex = wordStartIndex;
        do
        {
            newIndex++;
        } while (newIndex < textToBold.Length && textToBold[newIndex] != ' ');

        return newIndex;
    }

    private string[] GetAllWords(string text)
    {
        string[] splitWords = text.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
        return splitWords;
    }
}
