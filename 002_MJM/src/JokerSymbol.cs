/*
 * Plays the joker character as a queue of animated actions, one comp at a time, on a coroutine run
 * through CoroutineBeh. AddAction enqueues actions and can be chained. StartAction runs a task
 * that dequeues each action, swaps in a new player for it, times the success or failure sounds
 * against the player's scaled end time, and waits for playback to stop before taking the next
 * action. Skip stops the task and jumps the current player to its end. The joker type only chooses
 * the DOUBLE or WILD version of a comp, and the stored visibility and setup delegate are applied
 * to each player created.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using AEU = DraveBex;

public class JokerSymbol : IDisposable
{
    public enum JokerType
    {
        WILD = 0,
        DOUBLE,
    }

    public enum JokerAction
    {
        NONE = 0,
        NOT_APPEAR,
        NOT_APPEAR_LONG,
        APPEAR,
        HEADBANK,
        AGREE,
        WINK,
    }

    private readonly JokerType Type;

    /// <summary>
    /// Kept so that players created later start with the last visibility set through IsVisible.
    /// </summary>
    private bool m_is_visible = true;

    private DraveBex.AEPlayer m_joker_auth;

    private Queue<JokerAction>   m_action_queue = new Queue<JokerAction>();
    /// <summary>
    /// Called on each new player after it starts playing and before its visibility is applied.
    /// </summary>
    private Action<DraveBex.AEPlayer> m_setup_delegate;
    
    /// <summary>
    /// Remembered so Skip can tell whether the interrupted action was the looping HEADBANK.
    /// </summary>
    private JokerAction m_current_action;
    
    /// <summary>
    /// Non-null while a task runs; the task clears it itself when the queue is empty.
    /// </summary>
    private IEnumerator m_action_task;
    
    /// <summary>
    /// Every player runs 1.2 times faster, which is why the task divides endTime by speed.
    /// </summary>
    private readonly float PlaySpeed = 1.2f;

    public JokerSymbol(JokerType in_type, Action<DraveBex.AEPlayer> in_setup_delegate)
    {
        Type = in_type;
        m_setup_delegate = in_setup_delegate;
    }

    public bool IsVisible
    {
        set
        {
            m_is_visible = value;

            if(m_joker_auth != null)
            {
                m_joker_auth.videoActive = m_is_visible;
            }
        }
    }

    public void Dispose()
    {
        if(m_action_task != null)
        {
            // The task is stopped before the player is disposed, so the coroutine never resumes on
            // a disposed player.
            CoroutineBeh.StopCoroutine(m_action_task);

            m_action_task = null;
        }

        m_action_queue.Clear();

        clear();
    }

    /// <summary>
    /// アクションをキューに積む
    /// </summary>
    /// <param name="in_action">積むジョーカーアクション</param>
    /// <returns>自身</returns>
    public JokerSymbol AddAction(JokerAction in_action)
    {
        // Actions wait in the queue until StartAction; returning this allows chained calls.
        m_action_queue.Enqueue(in_action);

        return this;
    }

    /// <summary>
    /// 積まれたアクションを実行する
    /// </summary>
    public void StartAction()
    {
        // StartAction stops a task that is already running, so only one coroutine reads the queue.
        if(m_action_task != null)
        {
            CoroutineBeh.StopCoroutine(m_action_task);

            m_action_task = null;
        }

        // The current player is disposed, but queued actions are kept and run by the new task.
        clear();

        m_action_task = actionTask();
        CoroutineBeh.StartCoroutine(m_action_task);
    }

    /// <summary>
    /// アクションタスク
    /// </summary>
    private IEnumerator actionTask()
    {
        while(m_action_queue.Count > 0)
        {
            // For an action with no comp, such as NONE, m_joker_auth stays null and the loop moves
            // to the next action without waiting.
            m_current_action = m_action_queue.Dequeue();

            changeSymbol(m_current_action);

            if(m_joker_auth != null)
            {
                //エフェクトで演出始め

                float scaled_end_time = m_joker_auth.endTime / m_joker_auth.speed;

                switch(m_current_action)
                {
                    case JokerAction.APPEAR:
                        yield return new WaitForSeconds(scaled_end_time - 0.75f);

                        SoundManager.stopBGM();

                        //ジョーカー成功音
                        SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_JOKER_SUCCESS, SoundManager.SourceCategory.SE_2D);

                        yield return new WaitForSeconds(0.5f);   //0.5秒遅らせ

                        //ジョーカー成功音ジングル
                        SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_JOKER_SUCCESS_JINGLE, SoundManager.SourceCategory.SE_2D);
                        break;

                    case JokerAction.NOT_APPEAR:
                    case JokerAction.NOT_APPEAR_LONG:
                        yield return new WaitForSeconds(scaled_end_time - 0.1f);

                        //ジョーカー失敗音
                        SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_JOKER_FAILURE, SoundManager.SourceCategory.SE_2D);
                        break;
                }
                 
                //エフェクトが終わるのを待つ
                while(m_joker_auth != null && m_joker_auth.playState == AEU.PlayState.Playing)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // The last player is paused and left on screen; the next StartAction or Dispose removes
        // it.
        if(m_joker_auth != null)
        {
            m_joker_auth.Pause();
        }

        // Clearing the handle is what makes IsBusy return false.
        m_action_task = null;
    }

    /// <summary>
    /// アクションを飛ばす
    /// </summary>
    public void Skip()
    {
        if(m_action_task == null)
        {
            return;
        }

        if(m_joker_auth == null)
        {
            return;
        }

        // Actions still queued stay in the queue and start with the next StartAction, and any
        // sound cue the task had not reached is not played.
        CoroutineBeh.StopCoroutine(m_action_task);

        m_action_task = null;

        //基本的にループのアクションだけスキップされるので対応
        if(m_current_action == JokerAction.HEADBANK)
        {
            // Only the looping HEADBANK is switched to clamp and passed to RestTimeRange before
            // the jump to endTime.
            m_joker_auth.wrapMode = AEU.WrapMode.ClampForever;

            DraveBex.AEFunctions.RestTimeRange(m_joker_auth);
        }

        // Jumps to the last frame and holds it there.
        m_joker_auth.currentTime = m_joker_auth.endTime;

        m_joker_auth.Pause();
    }

    public bool IsBusy { get { return !(m_action_task == null); } }

    private void clear()
    {
        if(m_joker_auth != null)
        {
            m_joker_auth.Dispose();

            m_joker_auth = null;
        }
    }

    private void changeSymbol(JokerAction in_action)
    {
        // Every action replaces the previous player, even one that is still playing.
        clear();

        string comp_name = string.Empty;

        switch(in_action)
        {
            case JokerAction.NOT_APPEAR:
                comp_name = "JOKER_B";
                break;

            case JokerAction.NOT_APPEAR_LONG:
                comp_name = "JOKER_E";
                break;

            case JokerAction.APPEAR:
                if(Type == JokerType.DOUBLE)
                {
                    comp_name = "JOKER_DOUBLE_D";
                }
                else
                {
                    comp_name = "JOKER_WILD_D";
                }
                break;

            case JokerAction.HEADBANK:
                if(Type == JokerType.DOUBLE)
                {
                    comp_name = "JOKER_DOUBLE_I";
                }
                else
                {
                    comp_name = "JOKER_WILD_I";
                }
                break;

            case JokerAction.AGREE:
                if(Type == JokerType.DOUBLE)
                {
                    comp_name = "JOKER_DOUBLE_K";
                }
                else
                {
                    comp_name = "JOKER_WILD_K";
                }
                break;

            case JokerAction.WINK:
                //ウインク時音
                SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_JOKER_WINK, SoundManager.SourceCategory.SE_2D, 0.5f);

                if(Type == JokerType.DOUBLE)
                {
                    comp_name = "JOKER_DOUBLE_M";
                }
                else
                {
                    comp_name = "JOKER_WILD_M";
                }
                break;
        }

        if(string.IsNullOrEmpty(comp_name))
        {
            return;
        }

        // The name selects both the action and the joker type, e.g. AGREE with DOUBLE gives
        // JOKER_DOUBLE_K.
        DraveBex.AEPlayer auth_wall = DraveBex.AEItemCreator.CreateAEPlayar(comp_name, DraveBex.FileSets.CASINO.CASINO_SLOT.FileSet, DraveBex.AEScreens.User);

        if(in_action == JokerAction.HEADBANK)
        {
            auth_wall.wrapMode = AEU.WrapMode.Loop;
            //ループ用マーカーのある所でのみPlayが始まる
            DraveBex.AEFunctions.SetTimeRangeByMarker(auth_wall, "LOOP");
        }
        else
        {
            // Non-looping actions hold their last frame instead of repeating.
            auth_wall.wrapMode = AEU.WrapMode.ClampForever;
        }

        auth_wall.speed = PlaySpeed;

        auth_wall.Play();

        m_joker_auth = auth_wall;

        if(m_setup_delegate != null)
        {
            m_setup_delegate(m_joker_auth);
        }

        auth_wall.videoActive = m_is_visible;
    }
}
