/*
 * Records errors per loginID with game time, match, error number and SpAPI type, then yields
 * upload JSON and prepares, clears or restores uploads.
 */
using System;
using BribeVex;

namespace MJM
{
    public interface ISphingoErrorTypeObserver
    {
        void Add(string loginID, DateTime gameStartTime, uint matchID, int errorNo, BribeVex.SpAPI.ErrorType errorType);
        string GetUploadJSONText(string loginID);
        void PrepareUpload(string loginID);
        void ClearUploaded(string loginID);
        void RestoreUpload(string loginID);
    }
}
