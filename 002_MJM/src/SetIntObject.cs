/*
 * Writes SetInt to the integer parameter IntName on the Animator of the scene object named
 * LinkObject, first in Start and then on every later re-enable. If Awake finds no such object or
 * Animator, nothing is ever written.
 */
using UnityEngine;

public class SetIntObject : MonoBehaviour
{
    public string LinkObject;
    public string IntName;
    public int SetInt = 1;
    Animator anime;
    int animehash = 0;
    bool start_flag;

    void Awake()
    {
        GameObject obj = GameObject.Find(LinkObject);
        if (obj != null)
        {
            anime = obj.GetComponent<Animator>();
            animehash = Animator.StringToHash(IntName);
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
                anime.SetInteger(animehash, SetInt);
                start_flag = true;
            }
        }
    }

    /// <summary>
    /// On the first enable, start_flag is still false because Start has not run yet, so the value
    /// is not written twice.
    /// </summary>
    private void OnEnable()
    {
        if (start_flag)
        {
            if (anime != null && animehash != 0)
            {
                anime.SetInteger(animehash, SetInt);
            }
        }
    }

    private void OnDisable()
    {
    }
}
