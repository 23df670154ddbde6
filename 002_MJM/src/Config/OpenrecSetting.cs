/*
 * Stores two recording flags, EnableRecord and FreeUpload, and converts them to and from a
 * Hashtable that uses the keys "Ver", "EnableRecord" and "FreeUpload". The Hashtable constructor
 * reads each flag through the NoExeption getters and uses false when a getter gives no value.
 * MakeJsonHashtable writes the same keys, so its output can be fed back into that constructor.
 */
using System.Collections;



namespace Config
{
    /// <summary>
    /// コンフィグに保存したい情報を格納するクラス.
    /// このクラスをJSONシリアライズ/デシリアライズしてシステムに保存される.
    /// </summary>
    public class OpenrecSetting
    {

        public bool EnableRecord { get; set; }
        public bool FreeUpload { get; set; }

        public const string VerString = "1.0.0";

        public OpenrecSetting(bool record, bool freeUpload)
        {
            EnableRecord = record;
            FreeUpload = freeUpload;

        }

        /// <summary>
        /// Copies both flags through the two-flag constructor; a null argument throws
        /// NullReferenceException while the base call reads its properties.
        /// </summary>
        public OpenrecSetting(OpenrecSetting openrec)
            : this(openrec.EnableRecord,openrec.FreeUpload)
            {
        }

        /// <summary>JOSN文字列からConfigオブジェクトを作る</summary>
        public OpenrecSetting(Hashtable json)
        {

            string ver = MJM.JSONUtil.NoExeption.GetStringFromJSON(json, "Ver");

            {
                bool? val = MJM.JSONUtil.NoExeption.GetBooleanFromJSON(json, "EnableRecord");
                // A null from the getter, for example when the key is absent, leaves the flag
                // false instead of throwing.
                if (val.HasValue) { this.EnableRecord = val.Value; } else { EnableRecord = false; }
            }
            {
                bool? val = MJM.JSONUtil.NoExeption.GetBooleanFromJSON(json, "FreeUpload");
                if (val.HasValue) { this.FreeUpload = val.Value; } else { FreeUpload = false; }
            }

        }

        /// <summary>このクラスをJsonにシリアライズする.</summary>
        /// <returns></returns>
        public Hashtable MakeJsonHashtable()
        {
            Hashtable json = new Hashtable();
            // "Ver" is always written as the VerString constant, whatever version string was read
            // when the object was built.
            json.Add("Ver", VerString);
            json.Add("EnableRecord", EnableRecord);
            json.Add("FreeUpload", FreeUpload);

            return json;
        }

        public override string ToString()
        {
            return string.Format("Ver:{0}, EnableRecord:{1}, FreeUpload{2}",
                VerString, EnableRecord,FreeUpload);
        }


    }
}
