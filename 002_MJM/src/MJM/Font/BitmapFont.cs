/*
 * Caches four bitmap fonts, each created from its FONT/ path on first access and reused after
 * that. Release disposes each created font and clears its field, so the next access builds a new
 * one.
 */
using UnityEngine;
using MJM.SystemUI;
using AEWidget.TextLayerSupport;

namespace MJM.Font
{
	public static class BitmapFont
	{
		private static BmFontUtil.BitmapFont _DF_CHUHUTOMARU=null;
		private static BmFontUtil.BitmapFont _SCORE_NORMAL=null;
		private static BmFontUtil.BitmapFont _SCORE_PLUS=null;
		private static BmFontUtil.BitmapFont _SCORE_MINUS=null;
		
		public static BmFontUtil.BitmapFont DF_CHUHUTOMARU {
			get {
				if(_DF_CHUHUTOMARU==null){
					_DF_CHUHUTOMARU=BmFontUtil.CreateFromFontName("FONT/DF_CHUHUTOMARU");
				}
				return _DF_CHUHUTOMARU;
			}
		}
		
		public static BmFontUtil.BitmapFont SCORE_NORMAL {
			get {
				if(_SCORE_NORMAL==null){
					_SCORE_NORMAL=BmFontUtil.CreateFromFontName("FONT/SCORE_NORMAL");
				}
				return _SCORE_NORMAL;
			}
		}
		
		public static BmFontUtil.BitmapFont SCORE_PLUS {
			get {
				if(_SCORE_PLUS==null){
					_SCORE_PLUS=BmFontUtil.CreateFromFontName("FONT/SCORE_PLUS");
				}
				return _SCORE_PLUS;
			}
		}
		
		public static BmFontUtil.BitmapFont SCORE_MINUS {
			get {
				if(_SCORE_MINUS==null){
					_SCORE_MINUS=BmFontUtil.CreateFromFontName("FONT/SCORE_MINUS");
				}
				return _SCORE_MINUS;
			}
		}
		
		/// <summary>
		/// Fonts never accessed stay null and are skipped. References read before Release point to
		/// disposed fonts afterwards, so read the property again to get a live one.
		/// </summary>
		public static void Release()
		{
			if(_DF_CHUHUTOMARU!=null){
				_DF_CHUHUTOMARU.Dispose();
				_DF_CHUHUTOMARU=null;
			}
			if(_SCORE_NORMAL!=null){
				_SCORE_NORMAL.Dispose();
				_SCORE_NORMAL=null;
			}
			if(_SCORE_PLUS!=null){
				_SCORE_PLUS.Dispose();
				_SCORE_PLUS=null;
			}
			if(_SCORE_MINUS!=null){
				_SCORE_MINUS.Dispose();
				_SCORE_MINUS=null;
			}
		}
	}
}
