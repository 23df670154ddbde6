/*
 * Holds one entry of the header list: a file's type, its name and the AE file paths it contains,
 * built from a decoded JSON table. The factories return null instead of throwing when the table or
 * name is null, when "type" does not parse as a FileType, or when "aeFileList" is absent, so every
 * caller must check for null. FullPath puts Addon and Delivery names under their settings base
 * paths and returns other names unchanged.
 */
using System.Collections;
using System;

namespace MJM.Delivery
{
	public class DeliveryFileHeader
	{
		public readonly FileType Type;
		public readonly string Name;
		public readonly string[] AEFiles;

		public DeliveryFileHeader(FileType type, string name, string[] aeFiles)
		{
			Type = type;
			Name = name;
			AEFiles = aeFiles;
		}

		public string FullPath {
			get
			{
				return (Type == FileType.Addon)
					? DeliveryFileSettings.Addon.BasePath + "/" + Name
						: (Type == FileType.Delivery)
							? DeliveryFileSettings.Delivery.BasePath + "/" + Name
							: Name;
			}
		}

		public static DeliveryFileHeader CreateFromJSONText(string name, string text)
		{
			return CreateFromJSONObject(name, global::NewJSON.JsonDecode(text) as Hashtable);
		}

		public static DeliveryFileHeader CreateFromJSONObject(string name, Hashtable table)
		{
			if (table == null) { return null; }
			if (name == null) { return null; }

			var typeStr = JSONUtil.NoExeption.GetStringFromJSON(table, "type");
			// A missing "type" becomes an empty string, which Enum.Parse rejects, so the header
			// still ends as null below.
			if (typeStr == null) { typeStr = string.Empty; }
			if (typeStr == null) { return null; }

			FileType? fileType = null;
			try
			{
				fileType = (FileType)Enum.Parse(typeof(FileType), typeStr);
			}
			catch { }
			if (!fileType.HasValue) { return null; }

			string[] aeFiles = JSONUtil.NoExeption.GetStringArrayFromJSON(table, "aeFileList");
			if (aeFiles == null) { return null; }

			return new DeliveryFileHeader(fileType.Value, name, aeFiles);
		}
	}
}
