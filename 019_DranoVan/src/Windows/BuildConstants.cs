/*
 * Exposes an IsDebug flag whose getter always returns false.
 */
namespace DranoVan.Windows
{
    public class BuildConstants
    {
        public bool IsDebug
        {
            get
            {
                return false;
            }
        }
    }
}
