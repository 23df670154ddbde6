/*
 * Loads mahjong tile sprites from Resources or an AssetBundle into three int-keyed dictionaries:
 * tile faces, tile backs and back cards. Later it assigns those sprites to UI Image or
 * SpriteRenderer children that it finds by name. A create method must run before the matching get
 * or Set call, since those index the dictionary directly and throw KeyNotFoundException for a key
 * that was never added. Face sprites are keyed by PaiId values, and the three red fives are added
 * under their own ids. Back sprites are keyed by their position in an ImageNames list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Selnolix.Mahjong.Image
{
    public class PaiImage
    {
        static Predicate<Sprite> cachedPredicate;
        /// <summary>
        /// Face sprites keyed by (int)PaiId; the AssetBundle loader also stores a closed-tile
        /// sprite under key 9999.
        /// </summary>
        private Dictionary<int, Sprite> mPaiImage = new Dictionary<int, Sprite>();
        private Dictionary<int, Sprite> mPaiBackImage = new Dictionary<int, Sprite>();
        private Dictionary<int, Sprite> mPaiBackCardImage = new Dictionary<int, Sprite>();
        /// <summary>
        /// Shared by SetImages and SetBackImages to build child paths without allocating a new
        /// builder per tile.
        /// </summary>
        private StringBuilder mNameBuilder = new StringBuilder(256);

        public PaiImage()
        {
        }

        public PaiImage(string path, string name, int top = 0, int end = 34)
        {
            createImage(path, name, top, end);
        }

        /*
         * AssetBundleを使用する際、静的Findをすると、正常に動作しない場合があるため、
         * AssetBundleを指定するようにした。
         */
        public PaiImage(AssetBundle asset, string name, int top = 0, int end = 34)
        {
            createImage(asset, name, top, end);
        }

        /*
         * 牌の初期化
         */
        public void createImage(string path, string name, int top = 0, int end = 34)
        {
            //先に使用中の牌を抹消して、一から作り直す
            mPaiImage.Clear();

            // Array.Find returns null when no sprite name matches, so a missing sprite is stored
            // as a null entry rather than failing the load.
            var sprite = Resources.LoadAll<Sprite>(path);

            // Names are the prefix plus a two-digit index: with prefix "X", i = 4 looks for "X04"
            // and i = 33 for "X33".
            for (var i = top; i < end; i++)
            {
                //indexで指定した名前付きの牌を作る
                Sprite img = Array.Find(sprite, _sprite =>
                    _sprite.name.Equals(name + i.ToString("D2"))
                );
                //平な感じで牌の配列の中に入れる
                mPaiImage.Add(i, img);
            }
            //赤ドラ追加
            Sprite akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "04_aka")
            );
            // Each red five is found by its plain five's index plus a suffix, "_aka" here and
            // "_Aka" in the AssetBundle overload, and string.Equals is case-sensitive.
            mPaiImage.Add((int)PaiId.MANZU_5_AKA, akaimg);

            akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "13_aka")
            );
            mPaiImage.Add((int)PaiId.SOZU_5_AKA, akaimg);

            akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "22_aka")
            );
            mPaiImage.Add((int)PaiId.PINZU_5_AKA, akaimg);
        }

        public void createImage(AssetBundle asset, string name, int top = 0, int end = 34)
        {
            //先に使用中の牌を抹消して、一から作り直す
            mPaiImage.Clear();

            // The sub-asset name is fixed, so the name argument only filters sprites inside that
            // one asset.
            var sprite = asset.LoadAssetWithSubAssets<Sprite>("Hai_00");

            for (var i = top; i < end; i++)
            {
                //indexで指定した名前付きの牌を作る
                Sprite img = Array.Find(sprite, _sprite =>
                    _sprite.name.Equals(name + i.ToString("D2"))
                );
                //平な感じで牌の配列の中に入れる
                mPaiImage.Add(i, img);
            }
            //赤ドラ追加
            Sprite akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "04_Aka")
            );
            mPaiImage.Add((int)PaiId.MANZU_5_AKA, akaimg);

            akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "13_Aka")
            );
            mPaiImage.Add((int)PaiId.SOZU_5_AKA, akaimg);

            akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals(name + "22_Aka")
            );
            mPaiImage.Add((int)PaiId.PINZU_5_AKA, akaimg);

            akaimg = Array.Find(sprite, _sprite =>
                _sprite.name.Equals("Hai_TileClose")
            );
            // The closed-tile sprite exists only after this overload runs, and getImage reaches it
            // only through (PaiId)9999.
            mPaiImage.Add(9999, akaimg);
        }

        /*
         * 中の人を作った後に背景を作る
         */
        public void createBackImage(string path, ImageNames imageName)
        {
            //先に使用中の牌を抹消して、一から作り直す
            mPaiBackImage.Clear();

            var sprite = Resources.LoadAll<Sprite>(path);

            var index = 0;
            // Keys are 0, 1, 2… in the order of imageName.mDatas, so SetBackImage's TepaiBack
            // value must equal a name's position in that list.
            foreach(var nameData in imageName.mDatas)
            {
                //indexで指定した名前付きの牌を作る
                Sprite img = Array.Find(sprite, _sprite =>
                    _sprite.name.Equals(nameData.mName)
                );
                //平な感じで牌の配列の中に入れる
                mPaiBackImage.Add(index, img);
                ++index;
            }
        }

        /*
         * AssetBundleを使用する際、静的Findをすると、正常に動作しない場合があるため、
         * AssetBundleを指定するようにした。
         */
        public void createBackImage(AssetBundle asset, ImageNames imageName)
        {
            //先に使用中の牌を抹消して、一から作り直す
            mPaiBackImage.Clear();

            // As with faces, the asset name is fixed and the names from imageName choose sprites
            // within it.
            var sprite = asset.LoadAssetWithSubAssets<Sprite>("HaiColor_00");

            var index = 0;
            foreach (var nameData in imageName.mDatas)
            {
                //indexで指定した名前付きの牌を作る
                Sprite img = Array.Find(sprite, _sprite =>
                    _sprite.name.Equals(nameData.mName)
                );
                //平な感じで牌の配列の中に入れる
                mPaiBackImage.Add(index, img);
                ++index;
            }
        }

        /*
         * システムが終了した際に、中の人を消しておく。
         */
        public void deleteImage()
        {
            //一回いる人たちを赤ドラも平な感じで牌の配列の中から全員退場
            mPaiImage.Clear();
        }

        /// <summary>
        /// Card names have no zero padding: with prefix "X", i = 3 looks for "X3".
        /// </summary>
        public void createBackCardImage(string path, string name, int top = 0, int end = 8)
        {
            //先に使用中の牌を抹消して、一から作り直す
            mPaiBackCardImage.Clear();

            var sprite = Resources.LoadAll<Sprite>(path);

            for (var i = top; i < end; i++)
            {
                //indexで指定した名前付きの牌を作る
                Sprite img = Array.Find(sprite, _sprite =>
                    _sprite.name.Equals(name + i.ToString())
                );
                //平な感じで牌の配列の中に入れる
                mPaiBackCardImage.Add(i, img);
            }
        }

        /// <summary>
        /// Only the back-card sprites are cleared; face and back dictionaries keep their entries.
        /// </summary>
        public void deleteCardImage()
        {
            //一回いる人たちを赤ドラも平な感じで牌の配列の中から全員退場
            mPaiBackCardImage.Clear();
        }

        /// <summary>
        /// Throws KeyNotFoundException if the matching create method has not loaded this id.
        /// </summary>
        public Sprite getImage(PaiId pai_id)
        {
            //インデックスで牌を指定して画像を取得
            return mPaiImage[(int)pai_id];
        }

        public void SetImages(GameObject root, string pathformat, Pai[] pais, string spritename = "Zugara_XX")
        {
            var len = pais.Length;
            for (var i = 0; i < len; i++)
            {
                // Resetting Length empties the shared builder before each path is formatted.
                this.mNameBuilder.Length = 0;
                // The tile index fills {0}: the format "Row/Pai{0}" with i = 2 gives "Row/Pai2".
                this.mNameBuilder.AppendFormat(pathformat, i);

                // Transform.Find resolves the path relative to root; slots with no such child are
                // skipped silently.
                Transform buf = root.transform.Find(this.mNameBuilder.ToString());
                if (buf != null)
                {
                    var paiid = pais[i].mPaiId;
                    // A five flagged mAkaDora is drawn with its red sprite; any other tile keeps
                    // its own id.
                    if (paiid == PaiId.MANZU_5 && pais[i].mAkaDora)
                    {
                        paiid = PaiId.MANZU_5_AKA;
                    }
                    else if (paiid == PaiId.SOZU_5 && pais[i].mAkaDora)
                    {
                        paiid = PaiId.SOZU_5_AKA;
                    }
                    else if (paiid == PaiId.PINZU_5 && pais[i].mAkaDora)
                    {
                        paiid = PaiId.PINZU_5_AKA;
                    }
                    this.SetImage(buf.gameObject, paiid, spritename);
                }
            }
        }

        public void SetImage(GameObject obj, PaiId pai_id, string spritename = "Zugara_XX")
        {
            //obj:牌のオブジェ
            //pai_id:牌id
            //spritename:Zugara_XXの部分

            //空文字ならスルー
            if ( pai_id == PaiId.BLANK_ID)
            {
                return;
            }

            // The lookup happens before the search, so an unloaded id throws even when no child
            // matches.
            Sprite img = mPaiImage[(int)pai_id];

            //1枚だけCanvasの下にImageタグがある。消したらぶっ壊れる。
            foreach(Transform child in obj.GetComponentsInChildren<Transform>(true) )
            {
                // GetComponentsInChildren with true also visits inactive descendants and obj
                // itself, and every exact name match is updated, not just the first.
                if ( spritename.CompareTo( child.gameObject.name ) == 0 )
                {
                    // A matching child is expected to carry a UI Image component.
                    UnityEngine.UI.Image spr = child.gameObject.GetComponent<UnityEngine.UI.Image>();

                    spr.sprite = img;
                }
            }
        }

        public void SetBackImages(GameObject root, string pathformat, Pai[] pais, TepaiBack img_id, string spritename = "CMN_hai_XX", bool[] isChange = null)
        {
            var len = pais.Length;
            for (var i = 0; i < len; i++)
            {
                // When isChange is given, only indices marked true are redrawn, so the array must
                // be at least as long as pais.
                if(isChange != null && !isChange[i])
                {
                    continue;
                }

                this.mNameBuilder.Length = 0;
                this.mNameBuilder.AppendFormat(pathformat, i);

                Transform buf = root.transform.Find(this.mNameBuilder.ToString());
                if (buf != null)
                {
                    this.SetBackImage(buf.gameObject, img_id, spritename);
                }
            }
        }

        /// <summary>
        /// Every tile passed through SetBackImages gets the same back sprite, chosen by img_id.
        /// </summary>
        public void SetBackImage(GameObject obj, TepaiBack img_id, string spritename = "CMN_hai_XX")
        {
            //obj:牌のオブジェ
            //img_id:牌背id
            //spritename:CMN_hai_XXの部分

            Sprite img = mPaiBackImage[(int)img_id];

            //1枚だけCanvasの下にImageタグがある。消したらぶっ壊れる。
            foreach(Transform child in obj.GetComponentsInChildren<Transform>(true) )
            {
                if ( spritename.CompareTo( child.gameObject.name ) == 0 )
                {
                    UnityEngine.UI.Image spr = child.gameObject.GetComponent<UnityEngine.UI.Image>();

                    spr.sprite = img;
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one writes to a SpriteRenderer, and img_id is a raw card
        /// index from createBackCardImage.
        /// </summary>
        public void SetBackCardImage(GameObject obj, int img_id, string spritename = "CMN_hai_XX")
        {
            //obj:牌のオブジェ
            //pai_id:牌id
            //spritename:CMN_hai_XXの部分

            Sprite img = mPaiBackCardImage[img_id];
            
            
            //1枚だけCanvasの下にImageタグがある。消したらぶっ壊れる。
            foreach(Transform child in obj.GetComponentsInChildren<Transform>(true) )
            {
                if ( spritename.CompareTo( child.gameObject.name ) == 0 )
                {
                    // A matching child is expected to carry a SpriteRenderer here, not a UI Image.
                    SpriteRenderer spr = child.gameObject.GetComponent<SpriteRenderer>();

                    spr.sprite = img;
                }
            }
        }
    }
}
