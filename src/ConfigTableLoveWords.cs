/*
 * Loads the love_words table into a key-to-text dictionary and answers lookups from it. Init names
 * the file, and LoadFile runs the base loader and then LoadAll. Lookups read only what OnParseRow
 * has stored.
 */
using System;
using System.Collections.Generic;

public class ConfigTableLoveWords : ConfigTableController<ConfigTableLoveWords>
{
	private Dictionary<string, string> _textDict = new Dictionary<string, string> ();


	protected override void Init ()
	{
		base.Init ();
		_filename = "love_words";
		_fileList = new string[]{ _filename };
	}

	protected override void LoadFile ()
	{
		base.LoadFile ();
		LoadAll ();
	}

	protected override void OnParseRow (string[] s)
	{
		string key = s [0].Trim ();
		// A repeated key keeps the first row's text; the later row only logs a warning.
		if (_textDict.ContainsKey (key)) {
			UnityEngine.Debug.LogWarning ("GameText 重复的字符配置：" + key);
			return;
		}
		// Pipes in the trimmed second column become newlines, and the third column is appended
		// untrimmed: " x|y " and "!" give "x\ny!".
		_textDict [key] = s [1].Trim ().Replace ("|", "\n")+s[2];
	}

	public string GetText (string key)
	{
		// A missing key gives an empty string, never null.
		return _textDict.ContainsKey (key) ? _textDict [key] : string.Empty;
	}

	public List<string> GetKeyList (bool isAlphaSort = true)
	{
		List<string> keyList = new List<string> (_textDict.Keys);
		if (isAlphaSort) {
			keyList.Sort (delegate(string left, string right) {
				return left.CompareTo (right);
			});
		}
		return keyList;
	}

	public bool IsContainsKey (string key)
	{
		return _textDict.ContainsKey (key);
	}

	public int Count {
		get {
			return _textDict.Count;
		}
	}

}
