/*
 * Reads a text response like its base class. On a 200 reply it cuts the text down to the span from
 * the first '{' to the last '}', dropping any stray text around a JSON object. Other statuses keep
 * the base text unchanged.
 */
using System;
using System.Net;

namespace MJM.Network
{
    class JSONTextResponseReceiver<TextType> : TextResponseReceiver<TextType> where TextType : class
    {
        #region パブリックメソッド

        public override void ReceiveResponse(IAsyncResult result, out HttpStatusCode statusCode, out TextType receiveData)
        {
            try
            {
                base.ReceiveResponse(result, out statusCode, out receiveData); ;
            }
            catch
            {
                throw;
            }

            if (statusCode == HttpStatusCode.OK)
            {
                string json = receiveData as string;
                int start = json.IndexOf('{');
                int end = json.LastIndexOf('}');

                if (0 <= start && start < end)
                {
                    // For the text x{a}y, start is 1 and end is 3, so Substring(1, 3) keeps {a}.
                    // Text with no brace pair throws instead.
                    json = json.Substring(start, end - start + 1);
                    receiveData = json as TextType;
                }
                else
                {
                    throw new ApplicationException("Receive data is not JSON text.");
                }
            }
        }
        #endregion
    }
}
