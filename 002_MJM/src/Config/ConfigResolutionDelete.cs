/*
 * Removes the stored screen mode and resolution values from a current-user registry key whose path
 * ends in the English window title.
 */
using System;

namespace Config
{
public class ConfigResolutionDelete
{
    private const string logFilename = "ConfigResolutionDelete_dev.log";

    public ConfigResolutionDelete()
    {

    }

    /// <summary>
    /// Resolutionを消したい時用。設定モード起動直後から解像度の3点セットがなければ、標準解像度がなく画面左下に出るため、一旦作るためのもの。(直後から開くと画面右上に開きレジストリへの書き込みが走るため新規生成される)
    /// </summary>
		public static void Delete()
		{
			Microsoft.Win32.RegistryKey target = Microsoft.Win32.Registry.CurrentUser;
			// OpenSubKey with write access returns null when the key does not exist, and
			// DeleteRegistryKey then does nothing.
			string companyName = "Software\\jp.co.dorbetor.am2\\"+MJM.PrjConfig.WindowTitleEN ;
			target = target.OpenSubKey( companyName, true );
			DeleteRegistryKey( target );
		}

		public static void DeleteRegistryKey(Microsoft.Win32.RegistryKey key) 
		{
			if (null != key)
			{
				// まずは値名称(keyではない)を品目名配列で取得する
				string[] valueNames = key.GetValueNames();
				// 消したい文字列配列を作り
				string[] searchList = new string[]
				{
					"Screenmanager Is Fullscreen mode",
					"Screenmanager Resolution Height",
					"Screenmanager Resolution Width",
				};

				foreach (string valueName in valueNames)
				{
					// 消したい文字列配列で総当たり
					foreach (string search in searchList)
					{
						// The match uses Contains, so a value name that holds one of the three
						// strings with extra text around it is also removed. The break stops after
						// the first match.
						if ( valueName.Contains( search ) )
						{
							key.DeleteValue( valueName, false );

							break;
						}
					}
				}
				key.Close();
			}
		}
}//class
}//namespace
