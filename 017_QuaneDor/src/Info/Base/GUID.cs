/*
 * Declares an internal class that has no members, fields or behaviour.
 */
namespace QuaneDor.Info.Base
{
	internal class GUID
	{
	}
}
