/*
 * Parses rich text in which "＊" starts a tile (牌) command or an "[image]" command, and turns it
 * into Text, Pai and Image tokens. It measures those tokens, wraps them to a width and creates
 * RichTextComponent GameObjects placed inside a Rect. setTextInRect splits its input on line feeds
 * and passes each line to DivideALine_ForBounds, which tokenizes with createRichTextParamList and
 * measures with CalcDrawSizeOfEachParams and GetTotalDrawSize_ALine. When a line is too wide,
 * neighbouring tiles are merged, text is split per character with closing punctuation kept with
 * the character before it, and the tokens are packed greedily into lines. Each resulting line
 * becomes one component, and adjustTextParts stacks the components vertically according to the
 * anchor.
 */
using AEWidget.Footage;
using AEWidget.Impl;
using FontRender;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace MJM.RichText
{
	/// <summary>
	/// リッチテキストの処理
	/// </summary>
	public class RichTextUtil
	{
		/// <summary>
		/// 牌描画の命令を括る文字
		/// </summary>
		public static readonly string FUNCTION_TRIGGER = "＊";

		/// <summary>
		/// 改行コードとして
		/// </summary>
		public static readonly char LINE_FEED_CODE = '\n';

		/// <summary>
		/// 裏向き牌としてセットするAuthors名
		/// </summary>
		public static readonly string CLOSED_PAI_AUTH_NAME = "URA";

// PaiNum to String/Num

		static private Dictionary<string,int> m_painum_nummap = null;
		static private Dictionary<string,int> m_painum_namemap = null;

		

// Decoder

		/// <summary>
		/// 文字列から牌描画命令を探し出す。
		/// </summary>
		/// <param name="in_text">先頭が＊始まりの場合、牌描画命令の検出を行う</param>
		/// <param name="out_pai_num">描画すべき牌</param>
		/// <param name="out_next_index">牌名を認識して次に見るべき文字列のインデックス、牌名が無ければ０。</param>
		public static bool decodePaiNum(string in_text, out PaiNum out_pai_num, out RichTextParam_Pai.Posture out_posture, out int out_next_index)
		{
			// On a false return, the outputs keep these defaults: PN_NULL, OPEN and a next index
			// of 0.
			out_pai_num = PaiNum.PN_NULL;
			out_posture = RichTextParam_Pai.Posture.OPEN;
			out_next_index = 0;
			if(string.IsNullOrEmpty(in_text)) { return false; }

			int index = 0;
			// The first character must be the trigger; any other text returns false.
			if(in_text.Substring(index,1) == RichTextUtil.FUNCTION_TRIGGER) {
				if(++index >= in_text.Length) { return false; }
			}
			else {
				return false;
			}

			// The 横 prefix marks the tile as sideways, and a tile character must still follow it.
			if(in_text.Substring(index,1) == "横") {
				if(++index >= in_text.Length) { return false; }
				out_posture = RichTextParam_Pai.Posture.SIDEWAY;
			}
			else if(in_text.Substring(index,1) == "裏") {
				// 裏 alone marks a face-down tile. The tile number set here does not matter for
				// naming, because PaiNumToRichTextPartsName returns the URA name for CLOSE.
				++index; // next index;
				out_pai_num = PaiNum.PN_MAN_1;
				out_posture = RichTextParam_Pai.Posture.CLOSE;
				out_next_index = index;
				return true;
			}
			
			bool red_exist = false;
			// The 赤 prefix changes only the fives into their red versions; "＊赤三" still gives
			// PN_MAN_3.
			if(in_text.Substring(index,1) == "赤") {
				if(++index >= in_text.Length) { return false; }
				red_exist = true;
			}

			// Kanji numerals give man tiles, full-width digits give sou tiles, circled numbers
			// give pin tiles, and the remaining characters give honour tiles.
			switch(in_text.Substring(index,1)) {
				//--
				case "一": { out_pai_num = PaiNum.PN_MAN_1; } break;
				case "二": { out_pai_num = PaiNum.PN_MAN_2; } break;
				case "三": { out_pai_num = PaiNum.PN_MAN_3; } break;
				case "四": { out_pai_num = PaiNum.PN_MAN_4; } break;
				case "五": { if(red_exist) { out_pai_num = PaiNum.PN_MAN_5R; } else { out_pai_num = PaiNum.PN_MAN_5; } } break;
				case "六": { out_pai_num = PaiNum.PN_MAN_6; } break;
				case "七": { out_pai_num = PaiNum.PN_MAN_7; } break;
				case "八": { out_pai_num = PaiNum.PN_MAN_8; } break;
				case "九": { out_pai_num = PaiNum.PN_MAN_9; } break;
				//--
				case "１": { out_pai_num = PaiNum.PN_SOU_1; } break;
				case "２": { out_pai_num = PaiNum.PN_SOU_2; } break;
				case "３": { out_pai_num = PaiNum.PN_SOU_3; } break;
				case "４": { out_pai_num = PaiNum.PN_SOU_4; } break;
				case "５": { if(red_exist) { out_pai_num = PaiNum.PN_SOU_5R; } else { out_pai_num = PaiNum.PN_SOU_5; } } break;
				case "６": { out_pai_num = PaiNum.PN_SOU_6; } break;
				case "７": { out_pai_num = PaiNum.PN_SOU_7; } break;
				case "８": { out_pai_num = PaiNum.PN_SOU_8; } break;
				case "９": { out_pai_num = PaiNum.PN_SOU_9; } break;
				//--
				case "①": { out_pai_num = PaiNum.PN_PIN_1; } break;
				case "②": { out_pai_num = PaiNum.PN_PIN_2; } break;
				case "③": { out_pai_num = PaiNum.PN_PIN_3; } break;
				case "④": { out_pai_num = PaiNum.PN_PIN_4; } break;
				case "⑤": { if(red_exist) { out_pai_num = PaiNum.PN_PIN_5R; } else { out_pai_num = PaiNum.PN_PIN_5; } } break;
				case "⑥": { out_pai_num = PaiNum.PN_PIN_6; } break;
				case "⑦": { out_pai_num = PaiNum.PN_PIN_7; } break;
				case "⑧": { out_pai_num = PaiNum.PN_PIN_8; } break;
				case "⑨": { out_pai_num = PaiNum.PN_PIN_9; } break;
				//--
				case "東": { out_pai_num = PaiNum.PN_TON; } break;
				case "南": { out_pai_num = PaiNum.PN_NAN; } break;
				case "西": { out_pai_num = PaiNum.PN_SHA; } break;
				case "北": { out_pai_num = PaiNum.PN_PEI; } break;
				case "白": { out_pai_num = PaiNum.PN_HAKU; } break;
				case "發": { out_pai_num = PaiNum.PN_HATSU; } break;
				case "中": { out_pai_num = PaiNum.PN_CHUN; } break;
				default: break;
			}

			if(out_pai_num == PaiNum.PN_NULL) { return false; }

			// The next index is the index after the tile character; "＊横赤⑤x" yields PN_PIN_5R,
			// SIDEWAY and next index 4.
			out_next_index = ++index;
			return true;
		}
		
		
		/// <summary>
		/// 文字列から牌描画命令を探し出す。
		/// </summary>
		/// <param name="in_text">先頭が＊始まりの場合、牌描画命令の検出を行う</param>
		/// <param name="out_image_name">指定された名称</param>
		/// <param name="out_next_index">画像名を認識して次に見るべき文字列のインデックス、検出できなければ０。</param>
		public static bool decodeImageName(string in_text, out string out_image_name, out int out_next_index)
		{
			out_image_name = string.Empty;
			out_next_index = 0;

			// 画像描画の定型
			// (ex)＊[NAME]
			if(string.IsNullOrEmpty(in_text)) { return false; }

			int index = 0;
			if(in_text.Substring(index,1) == RichTextUtil.FUNCTION_TRIGGER) {
				if(++index >= in_text.Length) { return false; }
			}
			else {
				return false;
			}
			
			// This needs "[" right after the trigger and a "]" anywhere in the text; the next
			// index is one past the first "]".
			if(in_text.Substring(index,1) == "[" && in_text.Contains("]")) {
				out_next_index = in_text.IndexOf("]") + 1;
				char[] trimmer = {'[', ']'};
				// "＊[NAME]rest" splits into "＊", "NAME" and "rest", so element 1 is the image
				// name.
				string[] key_n_value = in_text.Split(trimmer);
				if(key_n_value.Length < 2) { return false; }
				out_image_name = key_n_value[1];
				return true;
			}

			return false;
		}


		/// <summary>
		/// リッチテキストのパースを行って配列にします。（画像やカスタム描画名も含める）
		/// </summary>
		public static List<RichTextParamBase> createRichTextParamList( string in_text )
		{
			List<RichTextParamBase> ret = new List<RichTextParamBase>();
			if(string.IsNullOrEmpty(in_text)) { return ret; }

			// Every segment after the first was preceded by a trigger; "ab＊東cd" splits into "ab"
			// and "東cd", which become Text("ab"), Pai(東, "＊東") and Text("cd").
			string[] params_t = in_text.Split(RichTextUtil.FUNCTION_TRIGGER.ToCharArray());

			bool forTextFromBefore = false;
			// Only a leading segment that has no trigger before it is taken as plain text without
			// decoding.
			if(in_text.Substring(0,1) != RichTextUtil.FUNCTION_TRIGGER) {
				forTextFromBefore = true;
			}

			foreach(string param in params_t) {
				if(forTextFromBefore) {
					ret.Add(new RichTextParam_Text( param ));
					forTextFromBefore = false;
				}
				else {
					// Empty segments come from consecutive triggers or a leading trigger; they are
					// dropped, so "＊＊東" yields only the 東 tile.
					if(param.Length == 0) { continue; }

					// 牌名描画
					{
						PaiNum out_pai_num;
						RichTextParam_Pai.Posture out_posture;
						int out_nextindex;
						// The trigger is added back because both decoders require it as the first
						// character.
						string decode_param = RichTextUtil.FUNCTION_TRIGGER + param;
						if(decodePaiNum(decode_param, out out_pai_num, out out_posture, out out_nextindex)) {
							// The Pai token keeps the source text it used (for example "＊横東"), and
							// any characters after it become a Text token.
							ret.Add(new RichTextParam_Pai( out_pai_num, out_posture , decode_param.Substring(0,out_nextindex) ));
							if(out_nextindex < decode_param.Length) {
								ret.Add(new RichTextParam_Text( decode_param.Substring(out_nextindex) ));
							}
							continue;
						}
					}

					// 画像描画
					{
						string out_image_name;
						int out_nextindex;
						string decode_param = RichTextUtil.FUNCTION_TRIGGER + param;
						if(decodeImageName(decode_param, out out_image_name, out out_nextindex)) {
							ret.Add(new RichTextParam_Image( out_image_name , decode_param.Substring(0,out_nextindex) ));
							if(out_nextindex < decode_param.Length) {
								ret.Add(new RichTextParam_Text( decode_param.Substring(out_nextindex) ));
							}
							continue;
						}
					}

					// A segment that is neither a tile nor an image is kept as text, with its
					// trigger shown literally.
					ret.Add(new RichTextParam_Text( RichTextUtil.FUNCTION_TRIGGER + param ));
				}
			}
			
			return ret;
		}

		/// <summary>
		/// デバッグ用　与えられたテキストを反映した文字列を生成する
		/// </summary>
		public static string getRichTextDebugStr( string in_text )
		{
			List<RichTextParamBase> ret = createRichTextParamList( in_text );
			string debug_str = string.Empty;
			foreach(RichTextParamBase param in ret) {
				switch(param.Type) {
					case ContentsType.Text: { debug_str += ((RichTextParam_Text)param).Text; } break;
					case ContentsType.Pai: { debug_str += ((RichTextParam_Pai)param).PaiNum.ToString(); } break;
					case ContentsType.Image: { debug_str += "[image " +  ((RichTextParam_Image)param).ImageName + "]"; } break;
				}
			}

			return debug_str;
		}

		/// <summary>
		/// リッチテキストのパースを行って牌の配列にします。（牌以外の情報は破棄されます。）
		/// </summary>
		public static List<PaiNum> createPaiNumList( string in_text )
		{
			List<PaiNum> ret = new List<PaiNum>();
			if(string.IsNullOrEmpty(in_text)) { return ret; }

			string[] params_t = in_text.Split(RichTextUtil.FUNCTION_TRIGGER.ToCharArray());


			// Unlike createRichTextParamList, the first segment is also decoded here even when no
			// trigger came before it, so "東＊南" gives both PN_TON and PN_NAN.
			foreach(string param in params_t) {
				if(param.Length == 0) { continue; }

				// 牌名描画
				{
					PaiNum out_pai_num;
					RichTextParam_Pai.Posture out_posture;
					int out_nextindex;
					string decode_param = RichTextUtil.FUNCTION_TRIGGER + param;
					if(decodePaiNum(decode_param, out out_pai_num, out out_posture, out out_nextindex)) {
						ret.Add(out_pai_num);
						continue;
					}
				}
			}
			
			return ret;
		}

		/// <summary>
		/// 引き渡されたテキストのTokenから描画に必要な大きさを求める。
		/// </summary>
		public static void 	CalcDrawSizeOfEachParams( List<RichTextParamBase> in_param_list , FontRenderStyle in_style , RichTextSpriteDB in_sprite_db )
		{
			// Sizes are stored on each token in place; the later total, merge and wrap steps read
			// DrawSize.
			foreach(RichTextParamBase param in in_param_list) {
				switch(param.Type) {
					case ContentsType.Text:  { ((RichTextParam_Text)param).CalcSize( in_style ); } break;
					case ContentsType.Pai:  { ((RichTextParam_Pai)param).CalcSize( in_sprite_db ); } break;
					case ContentsType.Image:  { ((RichTextParam_Image)param).CalcSize( in_sprite_db ); } break;
				}
			}
		}

		/// <summary>
		/// 引き渡されたテキストのTokenから描画に必要な大きさを求める。
		/// </summary>
		public static Vector2 CalcDrawSize_ALine( string in_text , FontRenderStyle inFontRenderStyle , RichTextSpriteDB in_sprite_db )
		{
			List<RichTextParamBase> ret = createRichTextParamList( in_text );
			CalcDrawSizeOfEachParams(ret, inFontRenderStyle , in_sprite_db);
			return GetTotalDrawSize_ALine( ret, inFontRenderStyle );
		}

		/// <summary>
		/// 一行分の総計サイズを求める。
		/// </summary>
		public static Vector2 GetTotalDrawSize_ALine( List<RichTextParamBase> inParamList , FontRenderStyle inFontRenderStyle )
		{
			// Width is the sum of token widths plus one letter space after every token, the last
			// one included. Tokens 30 and 40 wide with letter space 8 give 86. Height is the
			// tallest token.
			float letterSpace = FontUtil.calcLetterSpace( inFontRenderStyle );
			Vector2 totalDrawSize = Vector2.zero;
			foreach(var param in inParamList) {
				totalDrawSize.x += param.DrawSize.x;
				totalDrawSize.y = Mathf.Max( totalDrawSize.y , param.DrawSize.y );
				totalDrawSize.x += letterSpace;
			}
			return totalDrawSize;
		}

		/// <summary>
		/// 隣接する牌タグを結合する。
		/// </summary>
		public static List<RichTextParamBase> JointNeighboringPaiParams( List<RichTextParamBase> in_list )
		{
			// Runs of adjacent Pai tokens become one Temporary token, so wrapping never splits a
			// run of tiles. Its text is the concatenated source text (for example "＊東＊南"), its
			// width is the plain sum of widths without letter space, and its height is the
			// maximum.
			var ret = new List<RichTextParamBase>();
			RichTextParam_Temporary joint = null;
			foreach(RichTextParamBase param in in_list) {
				if(param.Type == ContentsType.Pai) {
					if (joint == null) {
						joint = new RichTextParam_Temporary( param.Text , param.DrawSize );
					}
					else {
						var org = joint;
						joint = new RichTextParam_Temporary( org.Text + param.Text, new Vector2( org.DrawSize.x + param.DrawSize.x , Mathf.Max( org.DrawSize.y , param.DrawSize.y ) ) );
					}
				}
				else {
					// Any non-tile token ends the current run, and the run is flushed before that
					// token.
					if(joint != null) {
						ret.Add(joint);
						joint = null;
					}
					ret.Add(param);
				}
			}
			if(joint != null) {
				ret.Add(joint);
				joint = null;
			}
			return ret;
		}
		
		/// <summary>
		/// テキストタグを分割する、日本語分割禁止文字を結合する。前提として、textパラメータはSizeを算出しておく。
		/// </summary>
		public static List<RichTextParamBase> DivideText_WithJapaneseHyphenation( List<RichTextParamBase> in_list , FontRenderStyle inFontRenderStyle )
		{
			var ret = new List<RichTextParamBase>();
			foreach(RichTextParamBase param in in_list) {
				if(param.Type == ContentsType.Text) {
					// Each character of a Text token becomes its own token, so a line can break
					// between any two characters.
					for(int i = 0 ; i < param.Text.Length; i++) {
						string addStr = param.Text.Substring(i,1);
						switch(addStr) {
							case "、":
							case "。":
							case "！":
							case "？":
							case "」":
							case "』":
							case "】":
							case "）":
							case "｝":
							case ".":
							case ",":
							case ")":
							case "}":
							case "]":
								// A closing punctuation mark joins the preceding text token, so a
								// line never starts with it; "はい。！" becomes "は" followed by "い。！".
								if( ret.Count > 0 ) {
									var before_param = ret[ret.Count-1];
									if(before_param.Type == ContentsType.Text) {
										addStr = before_param.Text + addStr;
										ret.RemoveAt(ret.Count-1);
									}
								}
								break;
							default:
								break;
						}
						var result_prm = new RichTextParam_Text( addStr );
						ret.Add( result_prm );
					}
				}
				else {
					ret.Add(param);
				}
			}
			
			// New text tokens have no size yet, so each one is measured here for the wrapping
			// step.
			foreach(var param in ret) {
				if(param.Type == ContentsType.Text) {
					RichTextParam_Text prm = param as RichTextParam_Text;
					if(prm != null) {
						prm.CalcSize(inFontRenderStyle);
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// 引き渡されたリッチテキストを領域から溢れないように切る。切った後のデータは無改変
		/// </summary>
		public static List<string> DivideALine_ForBounds( string in_text , FontRenderStyle inFontRenderStyle , RichTextSpriteDB in_sprite_db , float in_bound_x )
		{
			List<RichTextParamBase> paramList = createRichTextParamList( in_text );
			CalcDrawSizeOfEachParams( paramList , inFontRenderStyle , in_sprite_db );
			Vector2 drawSize = GetTotalDrawSize_ALine( paramList , inFontRenderStyle );
			var results = new List<string>();

			// A line that already fits is returned unchanged, as its only entry.
			if(drawSize.x <= in_bound_x) {
				results.Add(in_text);
			}
			else {
				var joint_paramList = JointNeighboringPaiParams( paramList );

				var divide_paramList = DivideText_WithJapaneseHyphenation( joint_paramList , inFontRenderStyle );

				float letterSpace = FontUtil.calcLetterSpace( inFontRenderStyle );
				float line_width = 0.0f;
				string buffer = string.Empty;
				foreach(var param in divide_paramList) {
					// Greedy packing. Text adds only its width, while tiles and images also add a
					// letter space. With a bound of 100, a 60-wide text followed by a 30-wide tile
					// (letter space 8) gives 98, so a further 5-wide text starts a new line.
					if( line_width + param.DrawSize.x <= in_bound_x ) {
						buffer += param.Text;
						if(param.Type == ContentsType.Text) {
							line_width += param.DrawSize.x;
						}
						else {
							line_width += (param.DrawSize.x + letterSpace);
						}
					}
					else {
						// A token that overflows starts the next line even when it is wider than
						// the bound by itself.
						if( !string.IsNullOrEmpty(buffer) ) {
							results.Add( buffer );
						}
						buffer = param.Text;
						if(param.Type == ContentsType.Text) {
							line_width = param.DrawSize.x;
						}
						else {
							line_width = (param.DrawSize.x + letterSpace);
						}
					}
				}
				if( !string.IsNullOrEmpty(buffer) ) {
					results.Add( buffer );
				}
			}

			return results;
		}
		
		/// <summary>
		/// リッチテキストを描画するコンポーネントを生成する。
		/// </summary>
		public static RichTextComponent createRichText( string in_text , FontRenderStyle in_style , RichTextSpriteDB in_db )
		{
			// The GameObject's name includes at most the first five characters of the text.
			GameObject new_textComponentObj = new GameObject("RichText:" + in_text.Substring( 0 , Mathf.Min( 5 , in_text.Length ) ));
			RichTextComponent new_component = new_textComponentObj.AddComponent<RichTextComponent>();
			new_component.SetText( in_text , in_style , in_db );
			return new_component;
		}

		/// <summary>
		/// リッチテキストを既定のスタイルで描画するコンポーネントを生成する。
		/// </summary>
		public static RichTextComponent createRichText( string in_text , RichTextSpriteDB in_db )
		{
			// Default style: size 32, left aligned, letter space 8.
			FontRenderStyle style = new FontRenderStyle();
			style.FontSize = 32;
			style.Alignment = TextAlignment.Left;
			style.LetterSpace = 8.0f;
			
			return createRichText( in_text , style , in_db );
		}

		/// <summary>
		/// 牌の描画用の名称に変換する
		/// </summary>
		public static System.String PaiNumToRichTextPartsName(PaiNum in_painum, RichTextParam_Pai.Posture in_posture)
		{
			// Face-down tiles all share one name, whatever their tile number.
			if(in_posture == RichTextParam_Pai.Posture.CLOSE) {
				return RichTextUtil.CLOSED_PAI_AUTH_NAME ;
			}
			return PaiData.PaiNumToString(in_painum);
		}

		public static void adjustTextParts(List<RichTextComponent> in_text_list, float in_margine_y , Rect in_draw_area , TextAnchor in_alignment)
		{
			if(in_text_list.Count == 0) {
				return;
			}

			// 総高さ
			float draw_height = 0.0f;
			foreach(var one_text in in_text_list) {
				draw_height += one_text.contentSize.y;
			}
			draw_height += in_margine_y * (in_text_list.Count -1);

			// Yのみを調整すれば良いので事前に計算をしています。
			float current_locate_y = 0.0f;
			foreach(var one_text in in_text_list) {
				// 任意のAlignmentをもとに座標を決める
				float x_locate = 0.0f;
				switch(in_alignment) {
					case TextAnchor.LowerCenter: 
					case TextAnchor.MiddleCenter: 
					case TextAnchor.UpperCenter: 
						// Centre alignment places the line's left edge so that its midpoint
						// matches the centre of the area.
						x_locate = in_draw_area.center.x - (one_text.contentSize.x * 0.5f);
						break;
					case TextAnchor.LowerRight:
					case TextAnchor.MiddleRight:
					case TextAnchor.UpperRight:
						// Right alignment makes the line end at xMax.
						x_locate = in_draw_area.xMax - (one_text.contentSize.x);
						break;
					default:	
					case TextAnchor.LowerLeft:
					case TextAnchor.MiddleLeft:
					case TextAnchor.UpperLeft:
						x_locate = in_draw_area.xMin;
						break;
				}

				float y_locate = 0.0f;
				switch(in_alignment) {
					case TextAnchor.LowerLeft:
					case TextAnchor.LowerCenter: 
					case TextAnchor.LowerRight:
						// y_locate is the top of the block, with y increasing upward: the Lower
						// anchors put the top one total height above yMin, Middle centres the
						// block, and Upper starts at yMax.
						y_locate = in_draw_area.yMin + draw_height ;
						break;
					case TextAnchor.MiddleLeft:
					case TextAnchor.MiddleCenter: 
					case TextAnchor.MiddleRight:
						y_locate = in_draw_area.center.y + (draw_height * 0.5f);
						break;
					default:	
					case TextAnchor.UpperLeft:
					case TextAnchor.UpperCenter: 
					case TextAnchor.UpperRight:
						y_locate = in_draw_area.yMax;
						break;
				}

				// The first line sits at the block top, and each later line is lower by the
				// heights and margins of the lines above it.
				one_text.transform.localPosition = new Vector3( x_locate , y_locate + current_locate_y , 0.0f );
				current_locate_y -= (one_text.contentSize.y) + in_margine_y;
			}
		}

		/// <summary>
		/// リッチテキストを領域に対して表示する。自動改行で一行が大きい場合は作成されたTextが横方向に溢れます。
		/// </summary>
		public static List<RichTextComponent> setTextInRect( List<string> in_text_list , FontRenderStyle in_style , RichTextSpriteDB in_db , Rect in_draw_area , TextAnchor in_alignment , int in_priority = 0 )
		{
			int render_order = 0;
			List<RichTextComponent> created_components = new List<RichTextComponent>();


			// 改行文字でデータを展開される。
			List<string> results = new List<string>();
			// Carriage returns are removed so that CRLF input splits cleanly on line feeds alone.
			char CR = '\r';
			foreach(string param in in_text_list) {
				// まずはCRを切る
				string work = param.Replace( CR.ToString() , string.Empty );

				// Empty lines stay as empty entries; "a\n\nb" gives "a", "", "b", and an empty
				// entry still produces its own component.
				string[] a_param = work.Split( RichTextUtil.LINE_FEED_CODE );
				if(a_param.Length == 1) {
					results.Add( work );
				}
				else {
					results.AddRange(a_param.ToList());
				}
			}

			//--- 長さを見て指定の長さで切っていきます。
			foreach(string param in results) {
				List<string> result_str = RichTextUtil.DivideALine_ForBounds( param , in_style , in_db, in_draw_area.width	);
				foreach(string proc in result_str) {
					GameObject text_obj = new GameObject("text" + render_order);
					// Each line is attached to the User screen's middle-centre layout pivot in
					// safe-area mode before its scale is reset.
					DraveBex.AEFunctions.ConnectToLayoutPivot( text_obj , DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.User ), DraveBex.LayoutBase.MIDDLE_CENTER , DraveBex.LayoutMode.SAFE_AREA );
					text_obj.transform.localScale = Vector3.one;
					RichTextComponent rich_component = text_obj.AddComponent<RichTextComponent>();
					rich_component.SetText( proc , in_style , in_db );
					rich_component.priority = in_priority;
					created_components.Add( rich_component );
					// render_order only numbers the GameObject names.
					render_order = render_order + 1;
				}
			}

			// Lines are always stacked with a fixed 16-unit margin between them.
			adjustTextParts(created_components, 16.0f, in_draw_area, in_alignment);

			return created_components;
		}
	}

}
