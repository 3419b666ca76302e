/*
 * A serializable pair of strings, final and type, used in PageDetails.pContent.
 */
using System;
using UnityEngine;


[Serializable]
public class PageContent
{
    public string final;
    public string type;
}
