using UnityEngine;

namespace DraveBex.FileManage
{
	/// <summary>
	/// Unknown is 0, so an unset StorageType reads as Unknown rather than as a real location.
	/// </summary>
	internal enum StorageType {

		Unknown = 0,			// > UIs
		Resources,				// Built in Unity resources folder
		StreamingAssets,		// Built in streaming assets
		StreamingAssetsAddon,	// from MLHttpHandler (contains api)
		External				// Web based contents

	}

	/// <summary>
	/// Smallest unit for File Manager classes
	/// </summary>
	internal interface IAEFileInfo
	{
		// Read only properties
		string			Name							{ get; }			// File name
		bool			IsLoaded						{ get; }			// Is File Binary ready on memory?
		bool			IsLoading						{ get; }			// Is File Binary loading?
		StorageType		Storage							{ get; }			// Where file stored
		int				ResourceSize					{ get; }			// Size on storage
		string			LoadPath						{ get; }			// Absolute/Relative Path on Web/Storage
	}
}
