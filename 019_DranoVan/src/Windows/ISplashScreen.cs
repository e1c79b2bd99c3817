/*
 * Splash screen that takes load progress messages and is told when loading ends.
 */
namespace DranoVan.Windows
{
    public interface ISplashScreen
    {

        void AddMessage(string message);

        void LoadComplete();

    }
}
