using UnityEngine;

/// <summary>
/// Forwards debug prints from elsewhere to BribeVex, tagging each one so it can be told apart in
/// the log.
/// </summary>
public class SphingoHandler : MonoBehaviour {

	// Use this for initialization
	public void Start () {
    }

    public void OnSphingoPrint(string arg)
    {
        // Adds an "SWR::" prefix, so the text "x" is printed as "SWR::x".
        BribeVex.SpAPI.swrDebugPrint(string.Format("SWR::{0}", arg));
    }
}
