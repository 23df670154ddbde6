/*
 * Runs one training mission through shared static state: status, which is non-null while a mission
 * is active, vsData, and isSuccess. vsData holds the goal, round settings, a 136-tile wall and 70
 * scripted actions read from a resource. After a successful InitTrainingMode, SetTenpai,
 * SetAgariYaku and ExecNaki record game events into status. GetTrainingAction and ForwardData walk
 * a cursor through the script. Judge compares status with the goal. ExitTrainingMode clears status
 * and vsData but leaves isSuccess readable.
 */
using System;
using UnityEngine;
using System.IO;


using NORLATEC;
using Kaze = NORLATEC.MahjongDefine.Kaze;


namespace MJM
{
	namespace TrainingMode
	{

		//------------------------------------------------------------------------------
		/// <summary>
		/// ◇トレーニングモード判定用クラス
		/// </summary>
		static public class TrainingMode
		{

			//------------------------------------------------------------------------------
			// 判定タイプ
			public enum Type
			{
				None,			// なし
				Tenpai,			// テンパイする
				Agari,			// アガる
				AgariPon,		// ポンを使ってアガる
				AgariChi,		// チーを使ってアガる
				AgariKan,		// カンを使ってアガる
			};

			//------------------------------------------------------------------------------
			// 鳴きの種類
			public enum NakiKind
			{
				Pon,	// ポン
				Chi,	// チー
				Kan,	// カン
			};

			//------------------------------------------------------------------------------
			// コンストラクタ相当。初期化を行う。mainSceneの適切な場所で呼ぶこと。
			public static bool InitTrainingMode(int chapter,int no,string missionName) {

				// Valid chapters are 1 to 12 and missions 1 to 100. Anything outside returns false
				// before any state changes, so an earlier mission's status and vsData stay as they
				// were.
				if(  chapter > 12 || chapter < 1){
					return false;
				}
				if(  no > 100 || no < 1){
					return false;
				}

				// Nothing else clears isSuccess, so it is reset here to keep an earlier success
				// from carrying into this mission.
				isSuccess = false;

				status = new TrainingMode.TrainingStatus(chapter,no);

				vsData = TrainingMode.VsData.CreateVsData(chapter,no,missionName);

				return !(vsData == null);

			}

			//------------------------------------------------------------------------------
			// デストラクタ相当。後片付けを行う。
			public static void ExitTrainingMode() {

				status = null;
				vsData = null;
			}

			//------------------------------------------------------------------------------
			// 局データのセット
			public static void SetKyokuData() {

				BribeVex.SpAPI.SetKyokuDataForTrainingMode((int)vsData.ba_kaze,vsData.kyoku , vsData.honba, (int)vsData.ji_kaze);
			}


			public static NORLATEC.MahjongDefine.Kaze GetKaze()
			{
				return vsData.ji_kaze;
			}

			//------------------------------------------------------------------------------
			// アガり役セット
			public static void SetAgariYaku(YakuName[] yaku) {

				// A null list is ignored and keeps any earlier agariYaku. An empty array is
				// stored, and because it is non-null it counts as a reported win in Judge.
				if( yaku == null){
					return;
				}

				if(status == null){
					return;
				}


				// This loop rewrites the caller's array itself. For example, YN_KOKUSHI_13_MEN
				// becomes YN_KOKUSHI, so a mission whose goal is YN_KOKUSHI also passes with the
				// 13-wait form.
				for(int k = 0;k < yaku.Length;k++){
					//4暗槓単騎、国士13面、純正九蓮宝燈を別扱いすると不便な面があるのでまとめる

					if(yaku[k] == YakuName.YN_4_ANKOU_TANKI){
						yaku[k] = YakuName.YN_4_ANKOU;
					}

					if(yaku[k] == YakuName.YN_KOKUSHI_13_MEN){
						yaku[k] = YakuName.YN_KOKUSHI;
					}

					if(yaku[k] == YakuName.YN_9_REN_9_MACHI){
						yaku[k] = YakuName.YN_9_REN;
					}
				}


				// A fresh copy replaces any earlier list, so later writes to the caller's array do
				// not reach status.
				status.agariYaku = new YakuName[yaku.Length];

				for( int k = 0 ; k < yaku.Length;k++){
					status.agariYaku[k] = yaku[k];
				}


			}

			/// <summary>
			/// 成功と認めるテンパイを保存します。
			/// </summary>
			/// <param name="tenpai">The tenpai.</param>
			public static void SetTenpai(bool tenpai) {

				if(status == null){
					return;
				}
				
				status.isTenpai = tenpai;


			}


			//------------------------------------------------------------------------------
			// 各アクションに対する判定
			public static void ExecNaki(NakiKind naki) {

				if(status == null){
					return;
				}

				//鳴きの種類で異常な値は渡されない前提

				if(naki == NakiKind.Pon){
					// These flags are only ever turned on. They go back to false only when
					// InitTrainingMode builds a new TrainingStatus.
					status.usePon = true;
				}

				if(naki == NakiKind.Chi){
					status.useChi = true;
				}

				if(naki == NakiKind.Kan){
					status.useKan = true;
				}
			}

			public static bool IsTrainingMode()
			{
				// トレーニングモードを実施中か否か（ローカルフラグで判断するのは、メニュー等の他処理でも通過する必要があるため）

				return !(status == null);

			}

			public static int[] GetYamaData()
			{
				if(vsData == null){
					return null;	
				}

				return vsData.getYamaData();
			}


			public static TrainingAction GetTrainingAction()
			{
				if(vsData == null){
					return null;	
				}

				return vsData.GetTrainingAction(false);
			}

			public static void ForwardData(bool log)
			{
				if(vsData == null){
					return ;
				}
				vsData.ForwardData(log);
			}

			/// <summary>
			/// Returns the auto flag of the action at the cursor. Returns false when nothing is
			/// loaded or the cursor has passed all 70 actions.
			/// </summary>
			public static bool IsSkipNow()
			{
				if(vsData == null){
					return false;	
				}

				var action = vsData.GetTrainingAction();

				if(action == null){
					return false;	
				}
			
				return action.auto;
			}

			/// <summary>
			/// True only where automatic play hands over, meaning the previous action is auto and
			/// the current one is not. For a script of auto, auto, manual, this holds with the
			/// cursor at index 2, not at 0 or 1.
			/// </summary>
			public static bool IsSkipEnd()
			{
				if(vsData == null){
					return false;	
				}

				
				var before_action = vsData.GetTrainingActionBefore();
				var action = vsData.GetTrainingAction();

				
				if(before_action == null || action == null){
					return false;	
				}
				
				return (before_action.auto == true)&&(action.auto == false);
			}

			public static string GetMissionName()
			{
				if(vsData == null){
					return null;
				}
	
				return vsData.missionName;
			}

			public static bool IsTrainingSuccess()
			{
				return isSuccess;
			}

			/// <summary>
			/// Does nothing while no mission is active. vsData is read without its own check, so
			/// Judge relies on InitTrainingMode having loaded it. Every branch can only set
			/// isSuccess to true, so calling Judge again never undoes a success.
			/// </summary>
			public static void Judge()
			{

				if(status == null){
					return;
				}

				switch(vsData.judgeType)
				{
					case Type.None :
						break;
					
					case Type.Tenpai:
					
						if(status.isTenpai){
							isSuccess = true;
						}				
						break;

					case Type.Agari:

					if(status.agariYaku != null){
						foreach(YakuName y in status.agariYaku){

							
							if(vsData.judgeYaku == y){
								isSuccess = true;
							}

							//白は三元牌と風牌の役もOKとする
							if(vsData.judgeYaku == YakuName.YN_HAKU){

								// With a YN_HAKU goal, any of the seven yaku listed here is
								// accepted, not only YN_HAKU.
								if((y == YakuName.YN_HAKU)||(y == YakuName.YN_HATSU)||(y == YakuName.YN_CHUN)||
									(y == YakuName.YN_TON)||(y == YakuName.YN_NAN)||(y == YakuName.YN_SHA)||(y == YakuName.YN_PEI)){

									isSuccess = true;
								}

							}
						}

						// YN_NULL passes any winning hand.
						if(vsData.judgeYaku == YakuName.YN_NULL){
							isSuccess = true;
						}
					}


						break;

					// Call-based goals need a reported win plus the matching flag, which ExecNaki
					// may have set at any point in the mission.
					case Type.AgariPon:

						if(status.agariYaku != null && status.usePon){
							isSuccess = true;
						}

						break;
					case Type.AgariChi:

						if(status.agariYaku != null && status.useChi){
							isSuccess = true;
						}

						break;
					case Type.AgariKan:

						if(status.agariYaku != null && status.useKan){
							isSuccess = true;
						}

						break;

				}


			}
			
			//------------------------------------------------------------------------------
			/// ◇麻雀情報実体クラス
			private class VsData {
				
				public readonly Type judgeType;
				public readonly YakuName judgeYaku;

				public readonly Kaze ba_kaze;

				public readonly int kyoku;
				public readonly int honba;

				public readonly Kaze ji_kaze;
				
				public readonly string missionName;

				public readonly int[] yamaData;
				public readonly  TrainingAction[] actData;

				private int dataPtr;		//actDataに入ってるインデックス

				private VsData(Type judgeType,YakuName judgeYaku,Kaze ba_kaze,int kyoku,int honba,Kaze ji_kaze,string missionName,int[] yamaData,TrainingAction[] actData)
				{
					this.judgeType = judgeType;
					this.judgeYaku = judgeYaku;
					this.ba_kaze = ba_kaze ;
					this.kyoku = kyoku;
					this.honba = honba;
					this.ji_kaze = ji_kaze;
					this.missionName = missionName;
					this.yamaData = yamaData;
					this.actData = actData;
					this.dataPtr = 0;
				}

				/// <summary>
				/// Loads a Resources text asset whose name is built from the two numbers. For
				/// example, chapter 3, mission 7 gives TRAINING/BEGINNER/TAIKYOKU_DATA/beg_03_07.
				/// Returns null if the asset is missing or the stream cannot be opened.
				/// </summary>
				public static VsData CreateVsData(int chapter,int no,string missionName)
				{

					//目標系・・・LI_Type,LI_Yaku

					//局・・・Ba_Kaze,Kyoku,Jikaze,honba

					//トレーニングモードBIN読み込み

					BinRead br = new BinRead();


					string dir = "TRAINING/BEGINNER/" + ("TAIKYOKU_DATA");

					string name = String.Format("beg_{0:00}_{1:00}",chapter,no );

					string path = String.Format("{0}/{1}",dir,name);

					var asset = Resources.Load(path) as TextAsset;

					if(asset == null){
						return null;	
					}


					Stream stream = new MemoryStream(asset.bytes);

					if(!br.OpenStream(stream)){
						return null;
					}

					// The asset is a flat run of 32-bit integers in this order: two goal values,
					// four round values, two skipped values, 136 wall entries, then 70 action
					// records of eight integers each, 704 values in all.
					Type judgeType = (Type)br.Read();
					YakuName judgeYaku = (YakuName)br.Read();

					Kaze ba_kaze = (Kaze)br.Read();
					int kyoku = br.Read();
					int honba = br.Read();

					Kaze ji_kaze = (Kaze)br.Read();

					br.Read();	//ダミー読み込み
					br.Read();  //ダミー読み込み
	

			
					int n;

					int[] yamaData = new int[136];

					if(yamaData == null){
						return null;
					}

					
					for(var i = 0;i < 136;i++){
						
							// BinRead.Read returns 0 for any value past the end of the data, so
							// entries beyond a short asset's end come out as 0.
							n = br.Read();
							yamaData[i] = n;
						

					}

					TrainingAction[] actionData = new TrainingAction[70];

					if(actionData == null){
						return null;
					}

					for(var i = 0;i < 70;i++){

						int auto  = br.Read();
						int navi_kaze  = br.Read();
						int action  = br.Read();
						int aqShoop  = br.Read();
						int nakiPai1  = br.Read();
						int nakiPai2  = br.Read();
						int nakiPai3  = br.Read();

						br.Read();  //ダミー読み込み

						// Only an auto value of exactly 1 marks an automatic step. The fourth
						// value becomes both pai and naki[0], and the eighth value of each record
						// is skipped.
						actionData[i] = new TrainingAction(auto==1,(Kaze)navi_kaze,(Action)action,aqShoop,nakiPai1,nakiPai2,nakiPai3);
					}
								
					Resources.UnloadAsset(asset);


					return new VsData(judgeType,judgeYaku,ba_kaze,kyoku,honba,ji_kaze,missionName,yamaData,actionData);
				}

				/// <summary>
				/// Returns the action at the cursor without advancing it; ForwardData moves the
				/// cursor on. Returns null once the cursor reaches 70.
				/// </summary>
				public TrainingAction GetTrainingAction(bool log = false)
				{
					
					if(dataPtr >=  actData.Length){
						//終わり検出
						return null;
					}

					TrainingAction ret =  actData[dataPtr];

					if(ret.action == Action.Ankan){
						BribeVex.SpAPI.swrDebugPrint("ANKAN");
					}

					return  ret;

				}

				public TrainingAction GetTrainingActionBefore()
				{
					
					// Returns null before the first ForwardData. The upper bound still yields the
					// last action one step past the end: cursor 70 gives entry 69, and cursor 71
					// gives null.
					if(dataPtr > 0 &&  dataPtr -1 < actData.Length ){
						return actData[dataPtr -1];
					}
					else{
						return null;	
					}
				}


				public int[] getYamaData()
				{
					return yamaData;
				}


				public void ForwardData(bool log)
				{
					dataPtr++;
				}
			}//VdData




			//------------------------------------------------------------------------------
			/// ◇バイナリにより受け渡された値の読み込みイメージ
			
			private class BinRead {
				
				BinaryReader br;
				bool error=false;
					
				/// <summary>
				/// Opens the file and return the result
				/// </summary>
				/// <returns>true if success</returns>
				public bool Open(string fname) {
					
					error = false;
					br = null;
					try {
						br = new BinaryReader(new FileStream(fname, FileMode.Open));
					} catch (IOException) {
						return false;
					}
					return true;
				}

				public bool OpenStream(Stream stream) {
					
					error = false;
					br = new BinaryReader(stream);

					if(br == null){
						return false;
					}

					return true;
				}
				
				/// <summary>
				/// Each call consumes four bytes as a little-endian Int32. An IOException, which
				/// includes reaching the end of the stream, makes it return 0 and sets the flag
				/// that isError reports.
				/// </summary>
				public int Read()
				{
					int ret = 0;

					if(br == null){
						error = true;
					}

					try {
						ret = br.ReadInt32();
					} catch (IOException) {
						error = true;
					}
					return ret ;
				}
				

				/// <summary>
				/// Return the result of the last operation
				/// </summary>
				/// <returns>true if last operation was a failure</returns>
				public bool isError() {
					return error;
				}
				
				public void Close() {
					if (br != null)
						br.Close();
				}
			}

			//------------------------------------------------------------------------------
			// アクション
			public enum Action
			{
				/// <summary>
				/// Numbered from 0 in declaration order, because CreateVsData casts the file's
				/// integers straight to these values.
				/// </summary>
				Tsumo = 0	,//	ツモ
				Dahai		,//	打牌
				Pon			,//	ポン
				Chi			,//	チー
				Kan			,//	カン
				Ankan		,//	暗槓
				Kakan		,//	加槓
				Ron			,//	ロン
				Tsumoagari	,//	ツモアガリ
			};


			/// <summary>
			/// トレーニングモードの現在の状態を保持する
			/// </summary>
			private class TrainingStatus {

				public readonly int chapter;
				public readonly int no;

				public bool isTenpai;

				public bool usePon;
				public bool useChi;
				public bool useKan;

				public YakuName[] agariYaku;

				public TrainingStatus(int chapter,int no){

					isTenpai = false;

					usePon = false;
					useChi = false;
					useKan = false;



					this.chapter = chapter;
					this.no = no;

					agariYaku = null;


				}//TrainingStatus


			}//TrainingStatus

			static private VsData vsData;
		
			static bool isSuccess = false;

			static private TrainingStatus status;
		}//TrainingMode




	}// namespace TrainingMode
	
}// namespace MJM
