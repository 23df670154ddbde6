/*
 * Holds asset types for lists of load names and image names, and NumImage, which maps integers to
 * sprites named by a prefix plus the number in a format string. Sprites come from Resources or an
 * asset bundle, and keys can be offset or shared by several numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Selnolix
{
	[CreateAssetMenu(menuName = "ScriptableObject/DataLoadIds", fileName = "DataLoadIdDatas", order = 1)]
	public class DataLoadIds : ScriptableObject
	{
		public string[] mNames;
	}
}

namespace Selnolix.Mahjong.Image {

	[Serializable]
	public class ImageNameData
	{
		public string mName;
	}

	[CreateAssetMenu( menuName = "ScriptableObject/ImageNames", fileName = "ImageNames", order = 1 )]
	public class ImageNames : ScriptableObject
	{
		public ImageNameData[] mDatas;
	}

	// 画像のS0_0~9を作って
	public class NumImage
	{
		/// <summary>
		/// Array.Find returns null when no name matches, so a missing sprite is stored as null and
		/// not reported.
		/// </summary>
		private Dictionary<int, Sprite>		mNumImage = new Dictionary<int, Sprite>();

		public NumImage ()
		{}

		public NumImage(string path, string name, string numtype="D2", int top=0, int end=9)
		{
			createImage(path, name, numtype, top, end);
		}

		public NumImage(AssetBundle asset, string path, string name, string numtype="D2", int top=0, int end=9)
		{
			createImage(asset, path, name, numtype, top, end);
		}

		/// <summary>
		/// Clears, then fills keys top to end inclusive; for example name "num_" with "D2" looks up
		/// "num_00" through "num_09".
		/// </summary>
		public void createImage(string path, string name, string numtype="D2", int top=0, int end=9)
		{
			mNumImage.Clear();

			Sprite[] allSprites = Resources.LoadAll<Sprite>(path);
			for(int i=top; i <= end; i++)
			{
				Sprite sprite = Array.Find(allSprites, (_sprite) => _sprite.name.Equals(name + i.ToString(numtype)));
				mNumImage.Add(i, sprite);
			}
		}

		public void createImage(AssetBundle asset, string path, string name, string numtype="D2", int top=0, int end=9)
		{
			mNumImage.Clear();

			// Searches the sprites held as sub-assets of the asset at path.
			Sprite[] allSprites = asset.LoadAssetWithSubAssets<Sprite>(path);
			for(int i=top; i <= end; i++)
			{
				Sprite sprite = Array.Find(allSprites, (_sprite) => _sprite.name.Equals(name + i.ToString(numtype)));
				mNumImage.Add(i, sprite);
			}
		}

		/// <summary>
		/// Does not clear, and stores each sprite under i + add; add = 10 with 0..9 fills keys
		/// 10..19, and an existing key makes Dictionary.Add throw.
		/// </summary>
		public void addImage(string path, string name, string numtype="D2", int add = 0, int top=0, int end=9)
		{
			Sprite[] allSprites = Resources.LoadAll<Sprite>(path);
			for(int i=top; i <= end; i++)
			{
				Sprite sprite = Array.Find(allSprites, (_sprite) => _sprite.name.Equals(name + i.ToString(numtype)));
				mNumImage.Add(i + add, sprite);
			}			
		}

		/// <summary>
		/// Stores the src sprite under keys dst to dst + count - 1; src must already be present or
		/// the lookup throws.
		/// </summary>
		public void duplicateImage(int src, int dst, int count)
		{
			Sprite sprite = mNumImage[src];
			for(int i = 0; i < count; i++ )
			{
				mNumImage.Add(dst + i, sprite);
			}
		}

		public void deleteImage()
		{
			mNumImage.Clear();
		}

		/// <summary>
		/// Throws KeyNotFoundException for a number that was never added.
		/// </summary>
		public Sprite getImage(int num_id) {
			return mNumImage[num_id];
		}

	}
}
