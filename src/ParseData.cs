/*
 * Loads Test.json from a Resources folder at Start, parses it into a ChapterFile with JsonUtility
 * and creates one page prefab instance under parentPos for each entry in pages. Each page receives
 * its header and description through InsetPage, and the created objects are kept in pageList.
 */
using Model;
using System.Collections.Generic;
using UnityEngine;

public class ParseData : MonoBehaviour
{
	private string description;
	private string mainContent;
	private int[] imageIndexPair;

	private int startIndex;
	private int endIndex;
	private string path;
	private string jString;
	private string jsonFilePath;

	public GameObject pagePrefab;
	public Transform parentPos;

	private List<GameObject> pageList;
	public ChapterFile cFile;

	// Use this for initialization
	void Start()
	{
		pageList = new List<GameObject>();

		var s = LoadJson("Test.json");
		cFile = JsonUtility.FromJson<ChapterFile>(s);
		CreatePage();
	}

	public void CreatePage()
	{
		for (int i = 0; i < cFile.pages.Length; i++)
		{
			GameObject page = Instantiate(pagePrefab);
			page.transform.SetParent(parentPos);
			// SetParent keeps the world transform by default, so the local scale is reset to 1
			// under the new parent.
			page.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			page.GetComponent<InsetPage>().InsertValue(cFile.pages[i].header, cFile.pages[i].description);
			pageList.Add(page);
		}
	}

	public string LoadJson(string path)
	{
		// Resources.Load expects a path without extension, so "Test.json" becomes "Test".
		path = path.Replace(".json", string.Empty);

		TextAsset textAsset = Resources.Load<TextAsset>(path);

		return textAsset.text;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
