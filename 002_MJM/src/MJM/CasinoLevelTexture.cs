/*
 * Renders one frame of the casino level composition into a texture. GetTexture creates a temporary
 * player, seeks it to the level, and renders that frame through the nested renderer, then disposes
 * both. The renderer draws the composition at its current time into a render texture sized to the
 * composition, then copies the result into a point-filtered Texture2D that its Texture property
 * returns.
 */
using System;
using UnityEngine;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;
using AEWidget.Footage;
using AEWidget.TextureRenderer;

namespace MJM
{
  public class CasinoLevelTexture
  {
    public CasinoLevelTexture(){}

    public static Texture GetTexture( int in_level ) {
      FileManage.CompData cmp_data = FileSets.CMN.CASINO_LV.CompList.CASINO_AVATAR;
      Texture tmp_img;
      AEPlayer aePlayer = AEItemCreator.CreateAEPlayar( cmp_data,  AEScreens.User ); //ユーザー画面で利用
      try {
        // in_level is passed straight to Seek, so it chooses which point of the composition is
        // rendered.
        aePlayer.Seek(in_level);
        using(AEPlayerRendererImpl  renderer = new AEPlayerRendererImpl(aePlayer)) {
          tmp_img = renderer.Texture;
        }
      }
      finally {
        // The player is disposed even if seeking or rendering throws.
        if(aePlayer != null) ((IDisposable)aePlayer).Dispose();
      }
      return tmp_img;
    }

    private class AEPlayerRendererImpl : AEWidget.TextureRenderer.ClipRenderTexture {
      public AEPlayerRendererImpl(AEPlayer in_player) {
        var aeComp = in_player.composition;
        // With no composition, only an 8x8 render texture is created and _texture stays null, so
        // Texture returns null.
        if(aeComp == null) {
          createTexture(8, 8);
        } else {
          createTexture((int)aeComp.width, (int)aeComp.height);
          _texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
          _texture.filterMode = FilterMode.Point;
          // Drawing happens in the constructor: Begin/End render the player's frame into
          // _renderTexture, and the result is then copied into _texture.
          AETextureRenderer.Begin();
          AETextureRenderer.AddAEPlayer(aeComp, in_player.currentTime);
          AETextureRenderer.End(_renderTexture);
          AETextureRenderer.RenderTexToTex2dFit(ref _renderTexture, ref _texture);
        }
      }

      public override Texture Texture {
        get {return _texture;}
      }
      private Texture2D _texture;
    }
  }
}
