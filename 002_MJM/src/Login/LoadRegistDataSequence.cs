/*
 * Reads the saved account file on entry and picks the next sequence from it. With no registration
 * data it goes to install tracking followed by new-account login; otherwise it goes to the
 * login-button sequence. The choice is made synchronously in OnEntry, so the sequence is finished
 * on its first check.
 */
using System;
using UnityEngine;
using Regist;
using Sound;
using BribeVex;
using MJM;
using MJM.InAppPurchase;
using MJM.Avatar;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Event;
using MJM.Sequence;
using MJM.CardItem;
using Menu.Internal;
using MJM.OfficialInfo;
namespace Login
{
	/// <summary>
	/// ユーザーデータのロード・ない場合新規アカウント
	/// </summary>
	class LoadRegistDataSequence :
		LoginSequenceBase
	{
		SequenceBase<LoginSequenceManager> next;

		LoadRegistDataSequence(LoginSequenceManager parent)
		: base(null, parent)
		{ }


		#region LoginSequenceBase override

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}
		protected override bool isFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			loadRegistData();
			parent.Banner.Start(parent.UserScreen, 2);
		}

		#endregion
		void loadRegistData()
		{
			try {
				var accountFile = new AccountFileReader();
				accountFile.Load();
				if (accountFile.Exist) {
					accountData = accountFile.Data;
				}
			}
			catch (Exception) {
			}

			// A missing file, an exception while reading and an account without registration data
			// all lead to the new-account path.
			if (accountData == null || accountData.GetRegistData() == null) {
				next = FoxTrackSequence.Create(parent, NewLoginSequence.Create(parent));
				return;
			}

			/* ログイン */
			next = LoginButtonSequence.Create(accountData, parent);
		}

		public static SequenceBase<LoginSequenceManager> Create(LoginSequenceManager parent)
		{
			// The decorator gets a delegate that builds a fresh wrapped instance through this same
			// method.
			return new OfficialInfoButtonDecorator<LoginSequenceManager>(new LoadRegistDataSequence(parent), () => Create(parent),parent);
		}
	}
}
