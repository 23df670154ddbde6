/*
 * A wide selection button from the training file set. Its title goes into the button's text layer
 * at construction. SetText lays out rich-text lines inside the SELECT_TXT__POS area, and Dispose
 * destroys those text objects before the base disposal.
 */
#pragma warning disable 0168
#pragma warning disable 0219

using UnityEngine;
using AEU = DraveBex;
using AE=AE;
using MJM.RichText;
using AEWidget;
using AEWidget.Impl;
using FontRender;

namespace Menu
{
	namespace	TrainingMode
	{

		internal class TrainingModeSelectorButton:LoopPushMarkerButton
		{

			private System.Collections.Generic.List<RichTextComponent> m_text_components = new System.Collections.Generic.List<RichTextComponent>();


			public TrainingModeSelectorButton(string in_title):base(DraveBex.FileSets.MENU.TRAINING.FileSet,
				"SELECT_BUTTON_WIDE",
				3,
				DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User)
				)
			{

				var text_layer = aePlayer.FindTextLayer("BUTTON_TITLE__TEXT");

				if(text_layer != null){
					text_layer.Text = in_title;
				}

			}

			public void SetText(System.Collections.Generic.List<string> in_text)
			{
				Rect text_area ;

				// If the position layer is missing, the method does nothing and keeps any
				// components already shown.
				bool result = DispUtil.getTextRect(aePlayer,"SELECT_TXT__POS",out text_area);

				if(result == true){

					FontRenderStyle rich_text_style = DispUtil.getFontRenderStyle(Color.white,28);
				
					m_text_components = 
						MJM.RichText.RichTextUtil.setTextInRect(in_text,rich_text_style,new RichTextSpriteDB(),text_area,TextAnchor.MiddleLeft,4);
				}
				
			}

			public override void Dispose()
			{
				foreach(var text in m_text_components){
					GameObject.Destroy(text.gameObject);
				}

				base.Dispose();
			}


		}
	}
}
