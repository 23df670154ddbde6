/*
 * Declares one interface with a single read-write boolean property, IsEnable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MJM.OfficialInfo {

	public interface IInfoButtonEnableSwitch {
		bool IsEnable { get; set; }
	}

}
