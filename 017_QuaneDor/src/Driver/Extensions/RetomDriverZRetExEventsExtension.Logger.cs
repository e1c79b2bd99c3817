/*
 * Declares an empty internal class whose constructor does nothing and which holds no state.
 */
using RetBase;
using QuaneDor.Driver;
using ZRetEx;

namespace QuaneDor.Driver.Extensions
{
    internal class RetomDriverZRetExEventsExtension
    {
        
        public RetomDriverZRetExEventsExtension()
        {
          
        }
    }
}
