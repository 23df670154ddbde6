/*
 * Fetches and caches avatar textures for up to four seated players, one player at a time.
 * SetUserID either puts the local player's textures from UserDataManager straight into the
 * per-seat array or queues a request set for another player. Update, called repeatedly, starts the
 * next queued set only while a network session exists and no set is in flight. Each reply callback
 * stores its texture and requests the next missing part in the order character image, Waku, BG,
 * Surface. Update watches the in-flight set and, once the required parts are present, raises
 * OnReceiveAvatar and moves the set into its seat slot; Reset disposes every cached and in-flight
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;

using Prj.Tar;

using MJM.Network;
using MJM.Avatar;

namespace MJM.Avatar
{
    public static class OpponentAvatarManager
    {
        /// <summary>
        /// Raised once per completed set with the seat index and its textures; any of the four
        /// nameplate textures may still be null at that point, because completion does not wait for
        /// them.
        /// </summary>
        public delegate void ReceiveAvatarEventHandler(short playerID,
                                                       Texture2D avatarTexture,
                                                       Texture2D avatarWaku,
                                                       Texture2D avatarBG,
                                                       Texture2D avatarSurface,
                                                       Texture2D avatarTexture_NamePlate,
                                                       Texture2D avatarWaku_NamePlate,
                                                       Texture2D avatarBG_NamePlate,
                                                       Texture2D avatarSurface_NamePlate);
        public static event ReceiveAvatarEventHandler OnReceiveAvatar = null;

        /// <summary>
        /// One player's request state and results. The same instance moves from the queue to
        /// currentRequestData, back to the queue on a retry, and finally into datas, so textures
        /// fetched before a retry are kept.
        /// </summary>
        private class OpponentAvatarData : System.IDisposable
        {
            public Texture2D AvatarTexture;
            public Texture2D AvatarWaku;
            public Texture2D AvatarBG;
            public Texture2D AvatarSurface;
            public Texture2D AvatarTexture_NamePlate;
            public Texture2D AvatarWaku_NamePlate;
            public Texture2D AvatarBG_NamePlate;
            public Texture2D AvatarSurface_NamePlate;

            /// <summary>
            /// Used directly as an index into datas, so it must be 0 to 3 or storing the set throws
            /// IndexOutOfRangeException.
            /// </summary>
            public short PlayerID;
            public int UserID;
            public uint WakuItemID;
            public uint BGItemID;
            /// <summary>
            /// A SurfaceItemID of 0 means no Surface part: it is never requested and not needed for
            /// completion. Waku and BG, by contrast, are requested whenever their texture is
            /// missing, whatever their IDs.
            /// </summary>
            public uint SurfaceItemID;
            /// <summary>
            /// A non-zero value makes the character image come from the item download handled by
            /// receiveSpAvatarCallback; 0 uses the per-user avatar download instead.
            /// </summary>
            public uint CharacterItemID;
            /// <summary>
            /// Becomes true only once a downloaded texture is assigned. Sets built from
            /// UserDataManager leave it false, so Dispose does not destroy the textures obtained
            /// from there.
            /// </summary>
            public bool NeedDispose;

            /// <summary>
            /// One counter for the whole set, shared by every part: a failed reply requeues the set
            /// only while the counter is below 5, so a set gets at most five requeues in total.
            /// </summary>
            public int RetryCount;

            /// <summary>
            /// Destroys each non-null texture and clears its field, but only when NeedDispose is
            /// set; otherwise every field is left as it is.
            /// </summary>
            public void Dispose()
            {
                if (NeedDispose)
                {
                    if (AvatarTexture != null)
                    {
                        UnityEngine.Object.Destroy(AvatarTexture);
                        AvatarTexture = null;
                    }
                    if (AvatarWaku != null)
                    {
                        UnityEngine.Object.Destroy(AvatarWaku);
                        AvatarWaku = null;
                    }
                    if (AvatarBG != null)
                    {
                        UnityEngine.Object.Destroy(AvatarBG);
                        AvatarBG = null;
                    }
                    if (AvatarSurface != null)
                    {
                        UnityEngine.Object.Destroy(AvatarSurface);
                        AvatarSurface = null;
                    }
                    if (AvatarTexture_NamePlate != null)
                    {
                        UnityEngine.Object.Destroy(AvatarTexture_NamePlate);
                        AvatarTexture_NamePlate = null;
                    }
                    if (AvatarWaku_NamePlate != null)
                    {
                        UnityEngine.Object.Destroy(AvatarWaku_NamePlate);
                        AvatarWaku_NamePlate = null;
                    }
                    if (AvatarBG_NamePlate != null)
                    {
                        UnityEngine.Object.Destroy(AvatarBG_NamePlate);
                        AvatarBG_NamePlate = null;
                    }
                    if (AvatarSurface_NamePlate != null)
                    {
                        UnityEngine.Object.Destroy(AvatarSurface_NamePlate);
                        AvatarSurface_NamePlate = null;
                    }
                }
            }
        }

        // var

        private static Queue<OpponentAvatarData> requestQueue = new Queue<OpponentAvatarData>();
        /// <summary>
        /// The single set whose download is in flight. Null lets Update dequeue the next set, and
        /// callbacks set it to null to finish or abandon a set.
        /// </summary>
        private static OpponentAvatarData currentRequestData = null;
        /// <summary>
        /// Completed sets indexed by seat; a later set for the same seat replaces the entry.
        /// </summary>
        private static OpponentAvatarData[] datas = new OpponentAvatarData[4];

        // function

        public static void Reset()
        {
            requestQueue.Clear();
            // Local-player sets have NeedDispose false, so their textures are only released from
            // the array here, not destroyed.
            for (int index = 0; index < datas.Length; index++)
            {
                if (datas[index] != null)
                {
                    datas[index].Dispose();
                    datas[index] = null;
                }
            }
            // A reply that arrives after this point is ignored: each request's callback runs only
            // while the set that sent it is still the current one (ifCurrent).
            if (currentRequestData != null)
            {
                currentRequestData.Dispose();
                currentRequestData = null;
            }
        }

        /// <summary>
        /// For the local player, all eight textures are read from UserDataManager and the set goes
        /// straight into datas without raising OnReceiveAvatar. Any other player is queued with no
        /// textures, so every part will be downloaded.
        /// </summary>
        public static void SetUserID(short playerID, int userID, bool isMyself, uint wakuItemID, uint bgItemID, uint surfaceItemID, uint characterItemID)
        {
            if (isMyself)
            {
                Texture2D avatarImage;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarImage, out avatarImage);
                Texture2D avatarWaku;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarWaku, out avatarWaku);
                Texture2D avatarBG;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarBG, out avatarBG);
                Texture2D avatarSurface;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarSurface, out avatarSurface);
                Texture2D avatarImage_name;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarImage_NamePlate, out avatarImage_name);
                Texture2D avatarWaku_name;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarWaku_NamePlate, out avatarWaku_name);
                Texture2D avatarBG_name;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarBG_NamePlate, out avatarBG_name);
                Texture2D avatarSurface_name;
                UserDataManager.GetData<Texture2D>(UserDataType.AvatarSurface_NamePlate, out avatarSurface_name);
                datas[playerID] = new OpponentAvatarData()
                {
                    PlayerID = playerID,
                    UserID = userID,
                    AvatarTexture = avatarImage,
                    AvatarWaku = avatarWaku,
                    AvatarBG = avatarBG,
                    AvatarSurface = avatarSurface,
                    AvatarTexture_NamePlate = avatarImage_name,
                    AvatarWaku_NamePlate = avatarWaku_name,
                    AvatarBG_NamePlate = avatarBG_name,
                    AvatarSurface_NamePlate = avatarSurface_name,
                    WakuItemID = wakuItemID,
                    BGItemID = bgItemID,
                    SurfaceItemID = surfaceItemID,
                    CharacterItemID = characterItemID,
                };
            }
            else
            {
                requestQueue.Enqueue(new OpponentAvatarData()
                {
                    PlayerID = playerID,
                    UserID = userID,
                    WakuItemID = wakuItemID,
                    BGItemID = bgItemID,
                    SurfaceItemID = surfaceItemID,
                    CharacterItemID = characterItemID,
                });
            }
        }

        /// <summary>
        /// One call starts at most one download chain and completes at most one set.
        /// </summary>
        public static void Update()
        {
            // Starting a download needs a session, but the completion check below runs even
            // without one.
            if (MJM.Network.NetworkSessionManager.sessionData != null)
            {
                // Only one set is in flight at a time. The queue is first-in first-out, so a
                // retried set goes behind sets queued after it.
                if (requestQueue.Count > 0 && currentRequestData == null)
                {
                    // currentRequestData is assigned before ifCurrent runs, which lets the wrapper
                    // capture this set.
                    currentRequestData = requestQueue.Dequeue();

                    // A retried set resumes at its first missing part, in the same order the
                    // callbacks use. If nothing is missing, no request is made and the check below
                    // completes the set in this same call.
                    if (currentRequestData.AvatarTexture == null)
                    {
                        if (currentRequestData.CharacterItemID != 0)
                        {
                            ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Special, ItemCategory.Character, currentRequestData.CharacterItemID, ifCurrent(receiveSpAvatarCallback));
                        }
                        else
                        {
                            ApplicationServerAPI.RequestDownloadAvatar(currentRequestData.UserID, ifCurrent(receiveAvatarCallback));
                        }
                    }
                    else if (currentRequestData.AvatarWaku == null)
                    {
                        ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Waku, currentRequestData.WakuItemID, ifCurrent(receiveWakuCallback));
                    }
                    else if (currentRequestData.AvatarBG == null)
                    {
                        ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.BG, currentRequestData.BGItemID, ifCurrent(receiveBGCallback));
                    }
                    else if (currentRequestData.SurfaceItemID != 0 && currentRequestData.AvatarSurface == null)
                    {
                        ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Surface, currentRequestData.SurfaceItemID, ifCurrent(receiveSurfaceCallback));
                    }
                }
            }

            // Example: with SurfaceItemID 0 and the character image, Waku and BG present, the set
            // completes even though AvatarSurface is null.
            if (currentRequestData != null && 
                currentRequestData.AvatarTexture != null && 
                currentRequestData.AvatarWaku != null && 
                currentRequestData.AvatarBG != null &&
                (currentRequestData.SurfaceItemID == 0 || currentRequestData.AvatarSurface != null) // NamePlateは時間がかかるので、なくても気にしない
                )
            {
                if (OnReceiveAvatar != null)
                {
                    OnReceiveAvatar(
                        currentRequestData.PlayerID,
                        currentRequestData.AvatarTexture, 
                        currentRequestData.AvatarWaku, 
                        currentRequestData.AvatarBG, 
                        currentRequestData.AvatarSurface,
                        currentRequestData.AvatarTexture_NamePlate, 
                        currentRequestData.AvatarWaku_NamePlate, 
                        currentRequestData.AvatarBG_NamePlate, 
                        currentRequestData.AvatarSurface_NamePlate);
                }

                // The event fires before the set is stored. Clearing currentRequestData lets the
                // next call dequeue another set.
                datas[currentRequestData.PlayerID] = currentRequestData;
                currentRequestData = null;
            }

        }

        #region Callback

        /// <summary>
        /// Wraps a reply callback so that it runs only while the set that sent the request is still
        /// the current one; a reply to a set dropped by Reset is ignored.
        /// </summary>
        private static MJM.Network.AvatarParts.ReceiveDownloadAvatarPartsTarCallback ifCurrent(MJM.Network.AvatarParts.ReceiveDownloadAvatarPartsTarCallback callback)
        {
            // Captured when the wrapper is built, so each wrapper must be created while
            // currentRequestData is the set the request belongs to; the later check compares
            // references.
            OpponentAvatarData requestData = currentRequestData;
            return (s, c, t) => { if (requestData == currentRequestData) { callback(s, c, t); } };
        }

        /// <summary>
        /// Same guard for the per-user avatar download, whose reply carries raw image bytes instead
        /// of an archive.
        /// </summary>
        private static MJM.Network.Userdata.ReceiveDownloadAvatarCallback ifCurrent(MJM.Network.Userdata.ReceiveDownloadAvatarCallback callback)
        {
            OpponentAvatarData requestData = currentRequestData;
            return (s, c, d) => { if (requestData == currentRequestData) { callback(s, c, d); } };
        }

        /// <summary>
        /// Handles the character item download. On success it stores the image and requests the
        /// next missing part. An archive with no usable image falls back to the per-user avatar
        /// download for the same set.
        /// </summary>
        private static void receiveSpAvatarCallback(bool success, HttpStatusCode statusCode, TarFile tarFile)
        {
            if (currentRequestData == null)
            {
                return;
            }

            // Short-circuit order means tarFile is inspected only on a successful OK reply.
            if (success == true && statusCode == HttpStatusCode.OK && tarFile.Count > 0)
            {
                Texture2D texture = null, texture_name = null;
                AvatarUtil.getExItemTexture(tarFile, out texture, out texture_name);

                if (texture == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatar(currentRequestData.UserID, ifCurrent(receiveAvatarCallback));
                    return;
                }
                else
                {
                    currentRequestData.AvatarTexture = texture;
                    if (texture_name != null)
                    {
                        currentRequestData.AvatarTexture_NamePlate = texture_name;
                    }
                }
                // Set after the assignment so that Reset will destroy the downloaded image.
                currentRequestData.NeedDispose = true;

                if (currentRequestData.AvatarWaku == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Waku, currentRequestData.WakuItemID, ifCurrent(receiveWakuCallback));
                }
                else if (currentRequestData.AvatarBG == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.BG, currentRequestData.BGItemID, ifCurrent(receiveBGCallback));
                }
                else if (currentRequestData.SurfaceItemID != 0 && currentRequestData.AvatarSurface == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Surface, currentRequestData.SurfaceItemID, ifCurrent(receiveSurfaceCallback));
                }
            }
            else
            {
                // Example: at RetryCount 4 the set is requeued with 5. At 5 this branch instead
                // falls back to the per-user download and keeps the set in flight; because the
                // count is already 5, a failure there drops the set.
                if (currentRequestData.RetryCount < 5)
                {
                    currentRequestData.RetryCount++;
                    requestQueue.Enqueue(currentRequestData);
                }
                else
                {
                    ApplicationServerAPI.RequestDownloadAvatar(currentRequestData.UserID, ifCurrent(receiveAvatarCallback));
                    return;
                }
                // Clearing the in-flight slot lets Update pick up the next queued set, which may
                // be this one again.
                currentRequestData = null;
            }
        }

        /// <summary>
        /// Handles the per-user avatar download: it decodes the bytes into a new texture and
        /// requests the next missing part.
        /// </summary>
        private static void receiveAvatarCallback(bool success, HttpStatusCode statusCode, byte[] imageData)
        {
            if (currentRequestData == null)
            {
                return;
            }

            if (success == true && statusCode == HttpStatusCode.OK)
            {
                // LoadImage resizes the texture to match the decoded image, so 8x8 is only a
                // starting size.
                currentRequestData.AvatarTexture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                currentRequestData.AvatarTexture.LoadImage(imageData);
                currentRequestData.NeedDispose = true;

                if (currentRequestData.AvatarWaku == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Waku, currentRequestData.WakuItemID, ifCurrent(receiveWakuCallback));
                }
                else if (currentRequestData.AvatarBG == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.BG, currentRequestData.BGItemID, ifCurrent(receiveBGCallback));
                }
                else if (currentRequestData.SurfaceItemID != 0 && currentRequestData.AvatarSurface == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Surface, currentRequestData.SurfaceItemID, ifCurrent(receiveSurfaceCallback));
                }
            }
            else
            {
                // Unlike the character item path, there is no further fallback: at RetryCount 5
                // the set is neither requeued nor stored.
                if (currentRequestData.RetryCount < 5)
                {
                    currentRequestData.RetryCount++;
                    requestQueue.Enqueue(currentRequestData);
                }
                currentRequestData = null;
            }
        }

        /// <summary>
        /// Stores the Waku texture and, if present, its nameplate version, then requests BG or
        /// Surface if still missing.
        /// </summary>
        private static void receiveWakuCallback(bool success, HttpStatusCode statusCode, TarFile tarFile)
        {
            if (currentRequestData == null)
            {
                return;
            }

            if (success == true && statusCode == HttpStatusCode.OK && tarFile.Count > 0)
            {
                Texture2D texture = null, texture_name = null;
                AvatarUtil.getExItemTexture(tarFile, out texture, out texture_name);

                // An archive without a usable texture ends the set at once. It is not requeued, so
                // RetryCount plays no part here.
                if (texture == null)
                {
                    currentRequestData = null;
                    return;
                }
                else
                {
                    currentRequestData.AvatarWaku = texture;
                }

                if (texture_name != null)
                {
                    currentRequestData.AvatarWaku_NamePlate = texture_name;
                }
                
                currentRequestData.NeedDispose = true;

                if (currentRequestData.AvatarBG == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.BG, currentRequestData.BGItemID, ifCurrent(receiveBGCallback));
                }
                else if (currentRequestData.SurfaceItemID != 0 && currentRequestData.AvatarSurface == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Surface, currentRequestData.SurfaceItemID, ifCurrent(receiveSurfaceCallback));
                }
            }
            else
            {
                if (currentRequestData.RetryCount < 5)
                {
                    currentRequestData.RetryCount++;
                    requestQueue.Enqueue(currentRequestData);
                }
                currentRequestData = null;
            }
        }

        /// <summary>
        /// Same pattern as Waku for BG; only Surface can follow it.
        /// </summary>
        private static void receiveBGCallback(bool success, HttpStatusCode statusCode, TarFile tarFile)
        {
            if (currentRequestData == null)
            {
                return;
            }

            if (success == true && statusCode == HttpStatusCode.OK && tarFile.Count > 0)
            {
                Texture2D texture = null, texture_name = null;
                AvatarUtil.getExItemTexture(tarFile, out texture, out texture_name);

                if (texture == null)
                {
                    currentRequestData = null;
                    return;
                }
                else
                {
                    currentRequestData.AvatarBG = texture;
                }

                if (texture_name != null)
                {
                    currentRequestData.AvatarBG_NamePlate = texture_name;
                }
                
                currentRequestData.NeedDispose = true;

                if (currentRequestData.SurfaceItemID != 0 && currentRequestData.AvatarSurface == null)
                {
                    ApplicationServerAPI.RequestDownloadAvatarParts(CharacterType.Street, ItemCategory.Surface, currentRequestData.SurfaceItemID, ifCurrent(receiveSurfaceCallback));
                }
            }
            else
            {
                if (currentRequestData.RetryCount < 5)
                {
                    currentRequestData.RetryCount++;
                    requestQueue.Enqueue(currentRequestData);
                }
                currentRequestData = null;
            }
        }

        /// <summary>
        /// Last part in the chain, so success requests nothing more; Update detects the complete
        /// set on its next call.
        /// </summary>
        private static void receiveSurfaceCallback(bool success, HttpStatusCode statusCode, TarFile tarFile)
        {
            if (currentRequestData == null)
            {
                return;
            }

            if (success == true && statusCode == HttpStatusCode.OK && tarFile.Count > 0)
            {
                Texture2D texture = null, texture_name = null;
                AvatarUtil.getExItemTexture(tarFile, out texture, out texture_name);

                if (texture == null)
                {
                    currentRequestData = null;
                    return;
                }
                else
                {
                    currentRequestData.AvatarSurface = texture;
                }

                if (texture_name != null)
                {
                    currentRequestData.AvatarSurface_NamePlate = texture_name;
                }
                
                currentRequestData.NeedDispose = true;
            }
            else
            {
                // Same failure handling as the other parts: requeue while RetryCount is below 5,
                // otherwise drop the set.
                if (currentRequestData.RetryCount < 5)
                {
                    currentRequestData.RetryCount++;
                    requestQueue.Enqueue(currentRequestData);
                }
                currentRequestData = null;
            }
        }

        #endregion
    }
}
