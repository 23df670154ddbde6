/*
 * Posts a list of user ids to the application server's user_customize/getProAvatarData endpoint
 * and turns the JSON reply into AvatarInfo entries marked as pro accounts. The constructor builds
 * the query through makeQuery, and Receive parses the reply and calls the stored callback once
 * with a list that is never null.
 */
using MJM;
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.Network;
using System.Net;
using static Tournament.AvatarPlateLoader;
using System.Linq;
using System.Collections.Specialized;

namespace ZENROTOR.Network.UserCustomize
{
    /// <summary>
    /// When called from Receive, proDataList is never null; it is empty on any failure.
    /// </summary>
    public delegate void ReceiveGetProAvatarDataCallback(bool success, HttpStatusCode statusCode, List<AvatarInfo> proDataList);

    class RequestGetProAvatarData : JSONTextHttpPost
    {
        ReceiveGetProAvatarDataCallback receiver;

        public RequestGetProAvatarData(IEnumerable<int> userIDs, ReceiveGetProAvatarDataCallback receiveCallback)
            : base(Settings.ApplicationServerURL, "user_customize/getProAvatarData", false, makeQuery(userIDs))
        {
            this.receiver = receiveCallback;
        }

        static NameValueCollection makeQuery(IEnumerable<int> userIDs)
        {
            // A null id list sends an empty user_id_list; otherwise the ids are joined with
            // commas, so 3, 7 and 12 give 3,7,12.
            NameValueCollection ret = new NameValueCollection();
            ret.Add("ver", PrjConfig.AppVersion);
            ret.Add("user_id_list", userIDs == null ? string.Empty : PrjStringUtil.ConcatWithDelimiter(userIDs, ","));
            return ret;
        }

        protected override void Receive<ResultType>(System.Net.HttpStatusCode statusCode, ResultType result, string message)
        {
            // Success needs HTTP 200 and a parse without exceptions; a missing
            // pro_avatar_data_list still counts as success, with an empty list.
            bool success = (statusCode == System.Net.HttpStatusCode.OK);

            List<AvatarInfo> resultData = null;
            if (success)
            {
                try
                {
                    Hashtable root = JSONUtil.ToJSONObject(result.ToString());
                    if (root == null)
                    {
                        success = false;
                    }
                    else
                    {
                        ArrayList proAvatars = JSONUtil.NoExeption.GetArrayFromJSON(root, "pro_avatar_data_list");
                        if (proAvatars != null)
                        {
                            // An element that is not a Hashtable makes ToArray throw, and the
                            // catch turns that into failure.
                            Hashtable[] hashTables = proAvatars.ToArray(typeof(Hashtable)) as Hashtable[];
                            // resultData is assigned only after ToList completes, so a failure
                            // partway through leaves it null and the callback receives an empty
                            // list.
                            resultData = hashTables.Select(table => new AvatarInfo(
								(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
                                JSONUtil.GetStringFromJSON(table, "nickname"),
                                UserAccountType.Pro,
                                (DaniLevel)JSONUtil.GetNumberFromJSON(table, "dani"),
                                (uint)JSONUtil.GetNumberFromJSON(table, "equip_frame_id"),
                                (uint)JSONUtil.GetNumberFromJSON(table, "equip_back_id"),
                                (uint)JSONUtil.GetNumberFromJSON(table, "equip_surface_id"), 0)).ToList();
                        }
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            receiver(success, statusCode, resultData ?? new List<AvatarInfo>());
        }
    }
}
