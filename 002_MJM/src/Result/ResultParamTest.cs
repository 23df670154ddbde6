/*
 * GetXMLString returns an empty string whatever result type it is given.
 */
namespace Result
{
	internal static class ResultParamTest
	{
		public static string GetXMLString(DaniResultType resultType)
		{
			var xmlString = string.Empty;

			return xmlString;
		}

		public enum DaniResultType
		{
			None,
			Normal,
			HighDani,
		}
	}
}
