/*
 * Each frame, moves up to three other transforms by the same offset this object has moved from
 * where it sat on its first Update, adding that offset to each target's own starting position.
 * Targets left unset in the Inspector are looked up on that first Update as the main, under and
 * right canvases through GameManager.GetEntry. OnDestroy returns every target to its recorded
 * start.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour
{
    Vector2 basePoint;
    /// <summary>
    /// 揺らす場所
    /// </summary>
    [SerializeField]
    Transform mainObject;
    Vector2 mainBasePoint;
    [SerializeField]
    Transform underObject;
    Vector2 underBasePoint;
    [SerializeField]
    Transform sideObject;
    Vector2 sideBasePoint;

    bool init;
    bool error;
    Vector2 backAdd;
    // Use this for initialization
    void Start()
    {
        init = false;
        error = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(error == true)
        {
            return;
        }
        //ゲームマネージャよりキャンバス獲得
        if (init == false)
        {
            init = true;
            basePoint = transform.localPosition;
            Selnolix.GameManager gameManager = Selnolix.GameManager.Instance;
            // GameManager is needed only when some target is missing. If it is null then, the
            // error flag stops this component for good.
            if (mainObject == null || underObject == null || sideObject == null)
            {
                if(gameManager == null)
                {
                    error = true;
                    return;
                }
                if (mainObject == null)
                {
                    mainObject = gameManager.GetEntry(Selnolix.EntryId.MainCanvas).transform;
                }
            }
            // Under or side can still be null here only after the GameManager check above has
            // passed, since either being null enters that block.
            if(underObject == null)
            {
                underObject = gameManager.GetEntry(Selnolix.EntryId.UnderCanvas).transform;
            }
            if (sideObject == null)
            {
                sideObject = gameManager.GetEntry(Selnolix.EntryId.RightCanvas).transform;
            }
            if (mainObject != null)
            {
                mainBasePoint = mainObject.localPosition;
            }
            if (underObject != null)
            {
                underBasePoint = underObject.localPosition;
            }
            if (sideObject != null)
            {
                sideBasePoint = sideObject.localPosition;
            }
            backAdd = new Vector2(0.0f, 0.0f);
        }
        Vector2 abs = transform.localPosition;
        abs -= basePoint;

        // Targets move only when the offset has changed since the last move. Example: this object
        // at base plus (3, -2) moves each target to its own base plus (3, -2), and later frames at
        // that same offset write nothing.
        if(abs.x != backAdd.x || abs.y != backAdd.y)
        {
            if (mainObject != null)
            {
                mainObject.transform.localPosition = mainBasePoint + abs;
            }
            if (underObject != null)
            {
                underObject.transform.localPosition = underBasePoint + abs;
            }
            if (sideObject != null)
            {
                sideObject.transform.localPosition = sideBasePoint + abs;
            }

            backAdd = abs;
        }

    }
    void OnDestroy()
    {
        if (mainObject != null)
        {
            mainObject.transform.localPosition = mainBasePoint;
        }
        if (underObject != null)
        {
            underObject.transform.localPosition = underBasePoint;
        }
        if (sideObject != null)
        {
            sideObject.transform.localPosition = sideBasePoint;
        }
    }
}
