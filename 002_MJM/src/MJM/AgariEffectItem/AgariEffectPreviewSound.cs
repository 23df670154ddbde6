using System.Collections.Generic;

namespace MJM.AgariEffectItem {
	/// <summary>
	/// 和了エフェクトプレビューSE
	/// </summary>
	public class AgariEffectPreviewSound 
	{
		private int _requestIndex = 0;
		private List<string> _requestList = new List<string>();

		/// <summary>
		/// リクエストするサウンドを追加
		/// </summary>
		/// <param name="in_names">サウンド名</param>
		public void AddRequestSounds(params string[] in_names)
		{
			foreach(string v in in_names) {
				// Duplicates are skipped, so each name plays once per cycle.
				if(_requestList.Contains(v)) {
					continue;
				}
				_requestList.Add(v);
			}
		}

		/// <summary>
		/// リクエストするサウンドを追加
		/// </summary>
		/// <param name="in_contents">アイテム情報</param>
		public void AddRequestSounds(AgariEffectItemLoader.Contents in_contents)
		{
			AddRequestSounds(GetPreviewSoundNameList(in_contents));
		}

		/// <summary>
		/// リクエストサウンドをクリア
		/// </summary>
		public void ClearRequestSound()
		{
			_requestList.Clear();
			_requestIndex = 0;
		}

		/// <summary>
		/// プレビューサウンドをリクエスト
		/// </summary>
		public void RequestPreviewSound()
		{
			if(SoundManager.isPlayingAnySE()) {
				SoundManager.stopAllSE(false);
			}

			// An empty list throws here; the index is reset to 0 by ClearRequestSound, so playback
			// starts from the first sound after new sounds are added.
			string request_sound_name = _requestList[_requestIndex];

			SoundManager.requestSceneSE(request_sound_name, SoundManager.SourceCategory.SE_2D, false, 0f, null);

			NextRequestPreviewSoundId();
		}

		//次のリクエストサウンドIDに
		private void NextRequestPreviewSoundId()
		{
			// Wraps to 0 at the end, so requests cycle through the list in order.
			if(++_requestIndex >= _requestList.Count) {
				_requestIndex = 0;
			}
		}

		/// <summary>
		/// プレビュー用サウンド名リスト
		/// </summary>
		/// <param name="in_contents">アイテム情報</param>
		/// <returns>通常・役満のボタン表示効果音名</returns>
		private string[] GetPreviewSoundNameList(AgariEffectItemLoader.Contents in_contents)
		{
			// When the item has no appear sound of its own, the default in-game appear sound is
			// used.
			string normalAppearSE = Sound.SoundDefines.GAME_SE_AGARI_BUTTON_APPEAR;
			string yakumanAppearSE = Sound.SoundDefines.GAME_SE_AGARI_BUTTON_APPEAR_HIGH;

			if(in_contents != null) {
				if(!string.IsNullOrEmpty(in_contents.NormalAppearSEName)) {
					normalAppearSE = in_contents.NormalAppearSEName;
				}
				if(!string.IsNullOrEmpty(in_contents.YakumanAppearSEName)) {
					yakumanAppearSE = in_contents.YakumanAppearSEName;
				}
			}

			return new string[] {normalAppearSE, yakumanAppearSE};
		}
	}
}
