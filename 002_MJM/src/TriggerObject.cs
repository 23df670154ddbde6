/*
 * Fires the trigger TriggerName on the Animator of the scene object named LinkObject, first in
 * Start and again on every later re-enable. While AllTriggerReset is true, all triggers are
 * cleared first. If Awake finds no object, the hash stays 0 and nothing fires.
 */
using UnityEngine;

public class TriggerObject : MonoBehaviour
{
    public string LinkObject;
    public string TriggerName;
    Animator anime;
    int animehash = 0;
    bool start_flag;
    public bool AllTriggerReset = true;

    void Awake()
    {
        GameObject obj = GameObject.Find(LinkObject);
        if (obj != null)
        {
            anime = obj.GetComponent<Animator>();
            animehash = Animator.StringToHash(TriggerName);
        }
        else
        {
            anime = null;
            animehash = 0;
        }
        start_flag = false;
    }

    void Start()
    {
        if(start_flag == false)
        {
            if (anime != null && animehash != 0)
            {
                if (AllTriggerReset)
                {
                    anime.ResetTriggerAll();
                }
                anime.SetTrigger(animehash);
                start_flag = true;
            }
        }
    }

    /// <summary>
    /// On the first enable, start_flag is still false because Start has not run yet, so the trigger
    /// is not set twice.
    /// </summary>
    private void OnEnable()
    {
        if (start_flag)
        {
            if (anime != null && animehash != 0)
            {
                if (AllTriggerReset)
                {
                    anime.ResetTriggerAll();
                }
                anime.SetTrigger(animehash);
            }

        }
    }

    private void OnDisable()
    {
    }
}
