/*
 * Declares four video ad callbacks, each taking one string: connection failure, availability
 * change, playback and reward.
 */
using UnityEngine;

namespace NoahVideoAdsUnity
{
	public interface NoahVideoAdsHandlerInterface
	{
		void OnConnectFailed (string arg);
		void OnVideoAvailabilityChange (string arg);
		void OnVideoPlay (string arg);
		void OnVideoReward (string arg);
	}
}
