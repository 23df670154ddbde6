/*
 * Keeps a string-keyed table of loaded sound items, and specialises it for voices, whose entries
 * carry a load status and the request that produced them. Sp and plus voice keys are built with
 * different prefixes, so both kinds can share one table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sound
{
    public class LoadedSoundDB<T> : IDisposable
    {
        protected System.Collections.Generic.Dictionary<string, T> m_loaded_item_info = new Dictionary<string, T>();

        public LoadedSoundDB()
        {
        }

        public void Dispose()
        {
            m_loaded_item_info.Clear();
        }

        public void AddLoadedSound(string key_name, T item)
        {
            // Dictionary.Add throws on a key that is already present and on a null key, so a
            // second add for the same key fails instead of replacing the entry.
            m_loaded_item_info.Add(key_name, item);
        }

        public void RemoveLoadedSound(string key_name)
        {
            // Removing a key that is absent does nothing.
            m_loaded_item_info.Remove(key_name);
        }

        public bool TryGetValue(string key_name, out T out_value)
        {
            return m_loaded_item_info.TryGetValue(key_name, out out_value);
        }

        public bool IsAlreadyLoaded(string key_name)
        {
            T value;
            if (TryGetValue(key_name, out value))
            {
                return true;
            }
            return false;
        }
    }

    public class VoicePlayRequestInfo
    {
        public readonly string RequestName;
        public readonly List<string> SuffixList;
        public readonly MJM.Item.ItemHeader Header;

        public VoicePlayRequestInfo(string requestName, List<string> suffixList, MJM.Item.ItemHeader header)
        {
            RequestName = requestName;
            SuffixList = suffixList;
            Header = header;
        }
    }

    public class VoiceLoadInfo
    {
        public LoadStatus Status;
        public VoicePlayRequestInfo LoadedItem;

        public VoiceLoadInfo()
        {
            // A new entry starts as Loading with no item, so a key reports Loading from the moment
            // it is added until Status is changed.
            Status = LoadStatus.Loading;
            LoadedItem = null;
        }

        public enum LoadStatus
        {
            None,
            Loading,
            Ok,
            Failed,
        }
    }

    public class LoadedVoiceItemDB : LoadedSoundDB<VoiceLoadInfo>
    {
        public LoadedVoiceItemDB()
        {
        }

        public VoiceLoadInfo.LoadStatus GetStatus(string in_key)
        {
            VoiceLoadInfo info;
            if (TryGetValue(in_key, out info))
            {
                return info.Status;
            }
            // Keys that were never added report None, which keeps "never requested" apart from
            // Loading and Failed.
            return VoiceLoadInfo.LoadStatus.None;
        }

        public string GetSpVoiceKeyNameStr(uint item_id)
        {
            // For example, item 12 gives "sp12" and plus voice 12 gives "pv12", so the two kinds
            // never collide.
            return string.Format("sp{0}", item_id);
        }

        public string GetPlusVoiceKeyNameStr(uint plus_voice_id)
        {
            return string.Format("pv{0}", plus_voice_id);
        }
    }
}
