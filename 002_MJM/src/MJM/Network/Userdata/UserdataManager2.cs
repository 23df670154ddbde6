/*
 * Declares the review callback, which returns whether a reward can be received and the review URL.
 */
using System.Security.Cryptography;
using System.Net;
using UnityEngine;

namespace MJM.Network.Userdata
{
	public delegate void ReceiveGetReviewCallback (
		bool success,
		HttpStatusCode statusCode,
		bool isRewardReceivable,
		string reviewURL
	);
}
