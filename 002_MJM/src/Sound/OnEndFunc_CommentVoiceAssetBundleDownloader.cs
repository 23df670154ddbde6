/*
 * Declares a parameterless callback type for a comment-voice asset bundle downloader.
 */
using UnityEngine;

using MJM.SystemUI;
using AEWidget.Generic;

namespace Sound
{
    public delegate void OnEndFunc_CommentVoiceAssetBundleDownloader();
}
