/*
 * Asset type holding a list of label, key name and integer hash entries, created from the Create
 * menu.
 */
using UnityEngine;

using System;

[Serializable]
public class ConstAnimeHashInfo
{
	public string	mDefineLabel;
	public string	mKeyName;
	public int		mHash;
}

[CreateAssetMenu(menuName = "ScriptableObject/ConstAnimeHashData", fileName = "AnimeHashs", order = 1)]
public class ConstAnimeHashData : ScriptableObject
{
	public ConstAnimeHashInfo[] mDatas;
}
