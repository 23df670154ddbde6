/*
 * Overrides the exit scene choice so booting continues into the Login scene.
 */
namespace Boot
{
    public class BootSceneLoaderSequenceManager : BootSequenceManager
    {
        protected override MJM.SceneName exitSceneName()
        {
            return MJM.SceneName.Login;
        }
    }
}
