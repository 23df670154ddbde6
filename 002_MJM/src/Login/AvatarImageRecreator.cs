/*
 * Rebuilds the player's combined avatar image from the default and equipped items, uploads it, and
 * stores it in user data only when the upload succeeds. AvatarImageRecreator runs one request at a
 * time: a new Request stops the running outer coroutine and disposes its implementation before
 * starting again, and the end action runs only for a request that finishes.
 * AvatarImageRecreator_Impl does the work in its own global coroutine and reports completion
 * through isDone, which the outer coroutine polls every frame.
 */
using System.Collections;
using System.Net;
using UnityEngine;

namespace Login
{
    public class AvatarImageRecreator
    {
        #region private static変数

        private static AvatarImageRecreator_Impl m_impl = null;
        
        private static IEnumerator m_main_task = null;

        #endregion

        #region public static method

        public static void Request(System.Action in_end_action)
        {
            // A pending request is cancelled without calling its end action; disposing its
            // implementation also stops that coroutine.
            if (m_main_task != null)
            {
                GlobalSceneManager.StopGlobalCoroutine(m_main_task);
                m_main_task = null;

                safeDisposeImpl();
            }

            m_main_task = mainTask(in_end_action);
            GlobalSceneManager.StartGlobalCoroutine(m_main_task);
        }
        #endregion

        #region private static method

        private static IEnumerator mainTask(System.Action in_end_action)
        {
            m_impl = new AvatarImageRecreator_Impl();
            m_impl.Request();

            while (!m_impl.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            // The implementation is released before the end action runs.
            safeDisposeImpl();

            if (in_end_action != null)
            {
                in_end_action();
            }
            m_main_task = null;
        }

        private static void safeDisposeImpl()
        {
            if (m_impl != null)
            {
                m_impl.Dispose();
                m_impl = null;
            }
        }
        #endregion

    }



    #region AvatarImageRecreatorの実装

    class AvatarImageRecreator_Impl : System.IDisposable
    {
        #region private変数

        private Menu.Item.MyItemInfo m_my_item_info;


        private IEnumerator m_main_task;
        private bool m_is_done;

        #endregion

        #region public method

        public AvatarImageRecreator_Impl()
        {
        }

        public bool isDone
        {
            get
            {
                return m_is_done;
            }
        }

        public void Request()
        {
            m_main_task = mainTask();
            GlobalSceneManager.StartGlobalCoroutine(m_main_task);
        }
        #endregion

        #region private method

        /// <summary>
        /// Each download is requested and then polled once per frame, and the default items must
        /// finish before the equipped items are requested. The coroutine ends right after starting
        /// the upload, while m_main_task keeps its reference until the upload callback or Dispose
        /// clears it.
        /// </summary>
        private IEnumerator mainTask()
        {
            m_my_item_info = new Menu.Item.MyItemInfo();
            m_my_item_info.requestDownloadDefaultItems(m_my_item_info.CurrentCharaType);
            while (!m_my_item_info.isDefaultItemLoaded())
            {
                yield return new WaitForEndOfFrame();
            }

            m_my_item_info.requestDownloadEquipItems();
            while (!m_my_item_info.isEquipItemLoaded())
            {
                yield return new WaitForEndOfFrame();
            }

            Texture2D avatar_texture = m_my_item_info.createCombinedAvatarImage_External();

            // Shown for the length of the upload; the callback removes it in every outcome.
            MJM.Item.ItemDispUtil.addNowLoadingEffect(1);

            // アップロードする
            Menu.Item.ItemEquipUtil.RequestUploadAvatarImage(avatar_texture, m_my_item_info,
                (bool success, HttpStatusCode statusCode, bool uploadSuccess) =>
                {
                    MJM.Item.ItemDispUtil.decNowLoadingEffect(1);

                    // 実際には送られていないためONLINEかつ200じゃないといけない
                    if (uploadSuccess && 
                        statusCode == HttpStatusCode.OK && 
                        m_main_task != null)
                    {
                        // m_main_task is still set only if Dispose has not run, so the image from
                        // a cancelled request is destroyed instead of stored.
                        MJM.UserDataManager.SetData(MJM.UserDataType.AvatarImage, avatar_texture);
                    }
                    else
                    {
                        GameObject.Destroy(avatar_texture);
                        avatar_texture = null;
                    }

                    m_main_task = null;
                    m_is_done = true;
                }
            );
        }   

        //! IDisposableインターフェース実装
        public void Dispose()
        {
            // Clearing m_main_task here also makes a late upload callback discard its texture.
            if (m_main_task != null)
            {
                GlobalSceneManager.StopGlobalCoroutine(m_main_task);
                m_main_task = null;
            }

            if (m_my_item_info != null)
            {
                m_my_item_info.OnDestroy();
                m_my_item_info = null;
            }
        }
        #endregion
    }
    #endregion // ! AvatarImageRecreatorの実装
}
