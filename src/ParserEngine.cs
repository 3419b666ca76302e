/*
 * Turns a markup fragment into an ordered list of typed content blocks. Parse wraps the fragment
 * in a root element so sibling tags form one XML document, then maps each top-level p, img, inv
 * and pm element to a PageContent whose final holds the element's text and whose type is Prose,
 * Img, Inv or Poem. Other elements and loose text are skipped.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParserEngine : MonoBehaviour
{
    string test;

    XElement s;
    PageContent block;
    public List<PageContent> bucket;

    List<string> imagetags = new List<string>();
    List<string> texttags = new List<string>();

    void Start()
    {
        test = "<p>Hello there</p><img>Image1.png</img><p>How are you ?</p><img>Image2.png</img><p>I am fine</p>";
    }

    /// <summary>
    /// bucket is replaced on each call, so a list returned earlier keeps its contents. Example:
    /// &lt;p&gt;Hi&lt;/p&gt;&lt;img&gt;a.png&lt;/img&gt; gives two blocks, Hi as Prose then a.png
    /// as Img.
    /// </summary>
    public List<PageContent> Parse(string data)
    {
        bucket = new List<PageContent>();

        // Without the wrapper, several top-level elements would not parse as one document;
        // malformed markup makes XDocument.Parse throw.
        var xmlLines = "<root>" + data + "</root>";
        var doc = XDocument.Parse(xmlLines);
        var elements = doc.Root.Elements().Where(
                     t => t.Name == "p" || t.Name == "img" || t.Name == "inv" || t.Name == "pm"
                     );
        foreach (var line in elements)
        {
            block = new PageContent();
            
            if (line.Name == "p")
            {
                // Value joins the text of all descendants, so inline tags inside an element are
                // dropped and only their text remains.
                block.final = line.Value;
                block.type = "Prose";
                bucket.Add(block);
            }
            else if (line.Name == "img")
            {
                block.final = line.Value;
                block.type = "Img";
                bucket.Add(block);
            }
            else if (line.Name == "inv")
            {
                block.final = line.Value;
                block.type = "Inv";
                bucket.Add(block);
            }
            else if (line.Name == "pm")
            {
                block.final = line.Value;
                block.type = "Poem";
                bucket.Add(block);
            }
        }
        return bucket;
    }


}
