/*
 * Provides a save call that ignores its file name and always returns true.
 */
using ZENROTOR;

namespace ZENROTOR
{
    public static class SavePhoto
    {
        public static bool Save(string fileName)
        {
            return true;
        }
    }
}
