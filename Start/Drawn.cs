using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// What the screen draws as text and marks, as the start prints it (--drawn F): at frame F, the text of each text
    /// layer of the shown compositions (`Drawn F: OBJECT/LAYER/… "text"`), and in a game the view of the table's
    /// centre console and the hand's tiles that carry the safe mark, as the game's objects hold them.
    /// </summary>
    static class Drawn
    {
        public static void Print()
        {
            foreach (var player in Object.FindObjectsOfType<DraveBex.PlayerBase>())
                if (player.videoActive && player.composition != null) Print(player.gameObject.name, player.composition);
            if (Object.FindObjectOfType<GameConsole>() == null) return;
            var center = typeof(GameConsole).GetField("m_center_console", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) as Game.Console.CenterConsole3D;
            if (center != null) Debug.Log(string.Format("Drawn {0}: centre console view {1}", Time.frameCount, center.dispMode));
            var tehai = typeof(GameConsole).GetField("m_tehai", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) as Game.Console.TehaiArea2D;
            if (tehai != null)
                foreach (var pai in tehai.getPai2D_Array())
                    if (pai.IsGenbutsu) Debug.Log(string.Format("Drawn {0}: hand tile {1} marked safe", Time.frameCount, pai.getPaiNum()));
        }

        static void Print(string path, AE.IComposition composition)
        {
            for (int i = 0; i < composition.layerCount; i++)
            {
                var layer = composition.GetLayer(i);
                if (layer == null) continue;
                var text = layer.sourceItem as AEWidget.Footage.FontFootage;
                if (text != null && !string.IsNullOrEmpty(text.Text))
                    Debug.Log(string.Format("Drawn {0}: {1}/{2} \"{3}\"", Time.frameCount, path, layer.name, text.Text));
                var inner = layer.sourceItem as AE.IComposition;
                if (inner != null) Print(path + "/" + layer.name, inner);
            }
        }
    }
}
