/*
 * An eagerly created singleton that holds the music and ad switches, the player name and a list of
 * banned keywords. At construction it reads the music and ad flags from PlayerPrefs, and it writes
 * them back whenever they change. Play only sounds a source while the music flag is 1. The
 * username is capped at 16 characters both on save and on read, and an empty name is replaced by a
 * generated guest name. checkKeywords depends on loadKeywords having filled the keyword list
 * first.
 */
using UnityEngine;
using System;

public class AudioManager
{
	public static AudioManager Instance = new AudioManager ();

	// 是否开启音乐
	public int openMusic { get; set; }

	public int openAd { get; set; }

	public int toplistLowestScore { get; set; }
		
	public AudioManager ()
	{
		openMusic = PlayerPrefs.GetInt ("Music", 1);
		openAd = PlayerPrefs.GetInt ("AD", 1);

		toplistLowestScore = 56;
	}

	public void SetMusic(int isOn)
	{
		PlayerPrefs.SetInt ("Music", isOn);
		openMusic = isOn;
	}

	//关闭广告
	public void CloseAd()
	{
		PlayerPrefs.SetInt ("AD", 0);
		openAd = 0;
		IAPMain.instance._RemoveAllAd ();
	}

	public void Play(AudioSource asrc)
	{
		if (openMusic == 1) 
		{
			asrc.Play ();
		}
	}

	// 设置用户名
	public void SetUsername(string name)
	{
		// For example, a 20-character name is stored as its first 16 characters.
		if (name.Length > 16) 
		{
			name = name.Substring (0, 16);
		}
		PlayerPrefs.SetString ("Username", name);
	}

	// 获取用户名
	public string GetUsername()
	{
		string userName = PlayerPrefs.GetString ("Username");
		// An empty stored name gets a guest name. The name is saved, so every later call returns
		// the same one.
		if (userName == null || userName == string.Empty || userName.Length == 0) 
		{
			// The guest name is elapsed milliseconds divided by 97, saved so that later calls return
			// the same name.
			userName = "Guest" + ((long)DateTime.Now.Subtract (DateTime.Parse ("2017-4-1")).TotalMilliseconds) / 97;
			PlayerPrefs.SetString ("Username", userName);
		}
		if (userName.Length > 16) 
		{
			userName = userName.Substring (0, 16);
			PlayerPrefs.SetString ("Username", userName);
		}
		return userName;
	}

	private string[] keywords;

	public string[] GetKeywords()
	{
		return this.keywords;
	}

	// 加载关键词
	public void loadKeywords()
	{
		// Loads only once. Later calls keep the cached list.
		if (keywords == null || keywords.Length == 0) 
		{
			TextAsset asset = Resources.Load ("keywords", typeof(TextAsset)) as TextAsset;
			// Splits on carriage returns only. Trim then removes any leftover newline characters
			// and spaces from each entry.
			keywords = asset.text.Split ('\r');
			for (int i = 0; i < keywords.Length; i++) 
			{
				keywords [i] = keywords [i].Trim ();
			}
		}
	}
	// 检查昵称
	public bool checkKeywords(string text)
	{
		Debug.Log ("text = " + text);
		for (int i = 0; i < keywords.Length; i++) 
		{
			// Empty entries are skipped because every string contains the empty string. The first
			// keyword found in the text returns true.
			if (keywords[i] != string.Empty && text.Contains (keywords [i])) 
			{
				Debug.Log ("keyword = " + keywords [i]);
				return true;
			}
		}
		return false;
	}
}
