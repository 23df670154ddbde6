/*
 * Reads width, height and fullscreen values from a fixed current-user registry key and returns
 * them as a ResolutionSetting. Anything missing falls back to DefaultSetting, and problems are
 * reported through ErrorMessage instead of being thrown.
 */
using System;

namespace Config
{
public class ConfigResolutionLoad
{
    public ConfigResolutionLoad()
    {

    }

    public const string companyName = "jp.co.dorbetor.am2";
    const string regBaseName = "Software\\" + companyName + "\\" + "DORBETOR MJ Config";
    const string regNameWidth = "Width"; // 設カウンタ向けの解像度
    const string regNameHeight = "Height"; // 設カウンタ向けの解像度
    const string regNameFullscreen = "Fullscreen"; // 設カウンター向けのフルスクリーン

    public string ErrorMessage { get; private set; }
    /// <summary>
    /// 960 by 640 with fullscreen 0. Load starts each call from a copy made with the
    /// ResolutionSetting copy constructor.
    /// </summary>
    public static readonly ResolutionSetting DefaultSetting = new ResolutionSetting(960, 640, 0); // デフォ

    /// <summary>
    /// ファイルからロード
    /// </summary>
    /// <returns></returns>
    public ResolutionSetting Load()
    {
        // Cleared first, so a message from an earlier Load does not survive a successful one.
        ErrorMessage = string.Empty;
        ResolutionSetting result = new ResolutionSetting(DefaultSetting);
        try
        {
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regBaseName, false);

            if (regKey != null)
            {
                // 設定レジストリが捨ててなければ読み込みはじめる

                // まずは値名称(keyではない)を品目名配列で取得する
                string[] valueNames = regKey.GetValueNames();

                // -1で初期化しておいとく
                int width = -1;
                // -1 marks a value as not found. The unboxing casts in the loop only work for
                // values stored as DWORD, and any other type throws into the catch below.
                int height = -1;
                int fullscreen = -1;

                // とれた品目名リストで回す
                foreach (string valueName in valueNames)
                {
                    // regNameWidthの名称か
                    if (valueName == regNameWidth)
                    { // GetValueはDWORD型なら必要な値を返してくれる。なおstring型では中身が数字の文字列が帰ってくる
                        // 代入！
                        width = (int)regKey.GetValue(valueName);
                    }
                    // regNameHeightの名称か
                    if (valueName == regNameHeight)
                    { // GetValueはDWORD型なら必要な値を返してくれる。なおstring型では中身が数字の文字列が帰ってくる
                        // 代入！
                        height = (int)regKey.GetValue(valueName);
                    }
                    // regNameFullscreenの名称か
                    if (valueName == regNameFullscreen)
                    { // GetValueはDWORD型なら必要な値を返してくれる。なおstring型では中身が数字の文字列が帰ってくる
                        // 代入！
                        fullscreen = (int)regKey.GetValue(valueName);
                    }
                }

                // 不整合がなけれりゃ
                if (width != -1 && height != -1)
                {
                    // 上書きする
                    result.Width = width;
                    result.Height = height;
                }
                else
                {
                    // Width and height are applied only as a pair. For example, a key with Width
                    // but no Height keeps 960 by 640 and sets this message, while Fullscreen can
                    // still be applied below.
                    ErrorMessage = "Error!: Both width and height is need.";
                }

                // Fullscreenは 0 or 0以外。どっちもFullscreenならゼロ判定ではいれずに終わるが、この場合は数値が違うだけで同じ意味で設定されているはず
                if (fullscreen != -1)
                {
                    // 上書きする
                    result.Fullscreen = fullscreen;
                }
            }
            else
            {
                ErrorMessage = "Error!:OpenSubKey is fail in ResolutionSetting Load.";
            }

        }
        catch (System.Exception e)
        {
            // Nothing is applied to result until after the loop, so a failing cast there returns
            // the full defaults along with this message.
            ErrorMessage = "Error!: exception " + e.Message;
        }

        return result;
    }
}//class

}//namespace
