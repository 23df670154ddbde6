/*
 * Posts to event/getEventInfo with the app version and turns the JSON reply into arrays of event,
 * download and announce data for one callback. Receive parses the single current_event table
 * through EventInfoBuilder, using the private create helpers for the schedule, the syumoku list
 * and the two list sections. Every path ends in the receiver call stored by the constructor. A
 * non-200 status, a null JSON table or any exception thrown while reading leaves isSuccess false,
 * and arrays filled before the exception are still passed on.
 */
namespace MJM.Network.Event
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    internal class RequestGetEventInfo : JSONTextHttpPost
    {
        protected override void Receive<ResultType>(System.Net.HttpStatusCode statusCode, ResultType result, string message)
        {
            // Only 200 counts as success; any other status skips parsing and reports null arrays.
            bool isSuccess = statusCode == System.Net.HttpStatusCode.OK;
            MJM.Event.EventInfo[] eventInfos = null;
            MJM.Event.DownloadData[] downloadDatas = null;
            MJM.Event.AnnounceData[] announceDatas = null;

            if (isSuccess)
            {
                try
                {
                    // Any throw from here through the list helpers is caught below and turns the
                    // reply into a failure.
                    var jsonTable = JSONUtil.ToJSONObject(result.ToString());
                    if (jsonTable == null)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        var eventInfoList = new System.Collections.Generic.List<MJM.Event.EventInfo>();
                        // current_event is one table, not an array, so at most one EventInfo ends
                        // up in the list; without it eventInfos stays null rather than becoming an
                        // empty array.
                        var eventTable = JSONUtil.GetTableFromJSON(jsonTable, "current_event");
                        if (eventTable != null)
                        {
                            if (eventTable != null)
                            {
                                var builder = new MJM.Event.EventInfoBuilder();
                                // These reads use the JSONUtil calls without NoExeption, so
                                // whatever they throw aborts the whole parse.
                                builder.ID = (int)JSONUtil.GetNumberFromJSON(eventTable, "event_id");
                                builder.Name = JSONUtil.GetStringFromJSON(eventTable, "name");
                                builder.Schedule = createScheduleSettingsFromJSON(eventTable);
                                builder.SyumokuSettings = createSyumokuSettingsFromArrayList(JSONUtil.GetArrayFromJSON(eventTable, "syumoku_list"));
                                builder.MinimumGameCount = (int)JSONUtil.GetNumberFromJSON(eventTable, "regulation_games");
                                // Only a category value of exactly 2 sets IsDantai; 1 or any other
                                // number leaves it false.
                                builder.IsDantai = JSONUtil.GetNumberFromJSON(eventTable, "category") == 2d;
                                builder.PackageID = (int)JSONUtil.GetNumberFromJSON(eventTable, "package_id");
                                // Optional fields use NoExeption with the is-pattern: when the
                                // lookup gives no double, for example null, the value falls back
                                // to 0.
                                builder.NextEventID =
                                    JSONUtil.NoExeption.GetNumberFromJSON(eventTable, "next_event_id") is double nextEventID
                                    ? (int)nextEventID
                                    : 0;
                                // A null schedule array becomes an empty ArrayList, so
                                // TreasureChanceSchedule is an empty array rather than null. Each
                                // element must be a Hashtable, or Cast throws, and its start and
                                // end strings must be accepted by DateTime.Parse.
                                var treasureChanceSchedule = (JSONUtil.NoExeption.GetArrayFromJSON(eventTable, "treasure_chance_schedule") ?? new ArrayList())
                                    .Cast<Hashtable>()
                                    .Select(table => Prj.TupleUtil.Make(
                                        DateTime.Parse(JSONUtil.GetStringFromJSON(table, "start")),
                                        DateTime.Parse(JSONUtil.GetStringFromJSON(table, "end"))))
                                    .ToArray();
                                builder.TreasureChanceSchedule = treasureChanceSchedule;
                                builder.Stage =
                                    JSONUtil.NoExeption.GetNumberFromJSON(eventTable, "stage") is double stage
                                    ? (int)stage
                                    : 0;
                                builder.EventNo =
                                    JSONUtil.NoExeption.GetNumberFromJSON(eventTable, "event_no") is double event_no
                                    ? (int)event_no
                                    : 0;

                                var eventInfo = builder.ToEventInfo();
                                eventInfoList.Add(eventInfo);
                            }
                        }
                        if (eventInfoList.Count > 0)
                        {
                            eventInfos = eventInfoList.ToArray();
                        }

                        // Both lists are parsed after eventInfos is set, so a throw here reports
                        // isSuccess false while eventInfos is already filled; the helpers return
                        // null when given a null list.
                        announceDatas = createAnnounceDatasFromArrayList(JSONUtil.GetArrayFromJSON(jsonTable, "announce"));
                        downloadDatas = createDownloadDatasFromArrayList(JSONUtil.GetArrayFromJSON(jsonTable, "download"));
                    }
                }
                catch (System.Exception ex)
                {
                    isSuccess = false;
                }
            }
            else
            {
                isSuccess = false;
            }

            // Callers should check isSuccess first: the arrays may be null, or partly filled when
            // a later step threw.
            receiver.Invoke(isSuccess, statusCode, eventInfos, downloadDatas, announceDatas);
        }

        /// <summary>
        /// Both dates go through DateTime.Parse, which throws on a null or unreadable string and so
        /// fails the whole response.
        /// </summary>
        private MJM.Event.ScheduleSettings createScheduleSettingsFromJSON(Hashtable json)
        {
            return new MJM.Event.ScheduleSettings(
                startDate: DateTime.Parse(JSONUtil.GetStringFromJSON(json, "event_start_date")),                // イベント開始日時
                endDate: DateTime.Parse(JSONUtil.GetStringFromJSON(json, "event_end_date"))                     // イベント終了日時
            );
        }

        /// <summary>
        /// Builds one SyumokuSettings per Hashtable entry; entries of other types are skipped, and
        /// a null list yields an empty array, never null.
        /// </summary>
        private static MJM.Event.SyumokuSettings[] createSyumokuSettingsFromArrayList(ArrayList syumokuArrayList)
        {
            var l = new List<MJM.Event.SyumokuSettings>();
            if (syumokuArrayList != null)
            {
                foreach (var i in syumokuArrayList)
                {
                    var syumokuTable = i as Hashtable;
                    if (syumokuTable != null)
                    {
                        // The value read here is rule_player_num: 3 selects SANMA and any other
                        // count, such as 4, selects HANCHAN.
                        var packageID = (int)JSONUtil.GetNumberFromJSON(syumokuTable, "rule_player_num");
                        l.Add(
                            new MJM.Event.SyumokuSettings(
                                gameRule: packageID == 3 ? Game.Rule.Type.SANMA : Game.Rule.Type.HANCHAN,
                                deposit: (int)JSONUtil.GetNumberFromJSON(syumokuTable, "rule_deposit"),
                                rate: (int)JSONUtil.GetNumberFromJSON(syumokuTable, "rule_rate"),
                                fee: (int)JSONUtil.GetNumberFromJSON(syumokuTable, "rule_charge"),
                                configHash: JSONUtil.GetStringFromJSON(syumokuTable, "config_hash")
                            )
                        );
                    }
                }
            }
            return l.ToArray();
        }

        /// <summary>
        /// Converts each double to int by truncation, so 2.9 becomes 2; null input gives null.
        /// </summary>
        private int[] createExpsFromNumberArray(double[] expsNumberArray)
        {
            if (expsNumberArray != null)
            {
                return expsNumberArray.Select(num => (int)num).ToArray();
            }
            return null;
        }

        /// <summary>
        /// Maps each list entry to a DownloadData, keeping the output length equal to the input;
        /// entries that are not Hashtables become the type's default value. A null list gives null.
        /// </summary>
        private MJM.Event.DownloadData[] createDownloadDatasFromArrayList(ArrayList downloadArrayList)
        {
            if (downloadArrayList != null)
            {
                try
                {
                    return downloadArrayList.ToArray().Select(
                        obj =>
                        {
                            var downloadTable = obj as Hashtable;
                            if (downloadTable != null)
                            {
                                // TryParse leaves cacheLimit at DateTime.MinValue when the
                                // cache_limit string cannot be parsed, so an unreadable limit does
                                // not fail the response.
                                var cacheLimit = new DateTime();
                                DateTime.TryParse(JSONUtil.GetStringFromJSON(downloadTable, "cache_limit"), out cacheLimit);
                                return new MJM.Event.DownloadData(
                                    name: JSONUtil.GetStringFromJSON(downloadTable, "name"),
                                    url: JSONUtil.GetStringFromJSON(downloadTable, "url"),
                                    cacheLimit: cacheLimit
                                );
                            }
                            return default(MJM.Event.DownloadData);
                        }
                    ).ToArray();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return null;
        }

        /// <summary>
        /// Same shape as the download helper: one AnnounceData per entry from announce_bin_name,
        /// default values for entries that are not tables, and null for a null list.
        /// </summary>
        private MJM.Event.AnnounceData[] createAnnounceDatasFromArrayList(ArrayList announceArrayList)
        {
            if (announceArrayList != null)
            {
                try
                {
                    return announceArrayList.ToArray().Select(
                        obj =>
                        {
                            var announceTable = obj as Hashtable;
                            if (announceTable != null)
                            {
                                return new MJM.Event.AnnounceData(
                                    name: JSONUtil.GetStringFromJSON(announceTable, "announce_bin_name")
                                );
                            }
                            return default(MJM.Event.AnnounceData);
                        }
                    ).ToArray();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return null;
        }

        /// <summary>
        /// Set once in the constructor; Receive hands every result to it.
        /// </summary>
        private ReceiveGetEventInfoCallback receiver;

        /// <summary>
        /// The request carries only ver, the application version.
        /// </summary>
        public RequestGetEventInfo(ReceiveGetEventInfoCallback receiveCallback)
        	: base("event/getEventInfo", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion }
        		})
        {
        	receiver = receiveCallback;
        }

        private enum JoinCategory
        {
            Individual = 0,
            Group = 1,
        }
    }
}
