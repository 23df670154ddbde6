/*
 * Looks up the default shader by name on first use and caches it for later calls.
 */
using UnityEngine;

namespace AE
{
	public static class Resources
	{
		private static Shader S_shaderDefault;
		public static Shader ShaderDefault {
			get {
				if(!S_shaderDefault)
					S_shaderDefault = Shader.Find("AEAuth/Default");
				return S_shaderDefault;	
			}
		}
	}
}
