/*
 * Factory methods for the status texts used by results. Each passes an English and a Russian text
 * to LocalString.Create. Result.SetState uses OK, NotOK, Empty and Error, while NotFound and
 * ContactClosed serve as caller-supplied state texts.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public static class ResultLocalization
    {
        public static LocalString OK()
        {
            return LocalString.Create("ok", "норма");
        }

        public static LocalString NotOK()
        {
            return LocalString.Create("?not ok", "?не в норме");
        }

        public static LocalString Empty()
        {
            return LocalString.Create("not performed", "не проводился");
        }

        public static LocalString Error()
        {
            return LocalString.Create("?error", "?ошибка");
        }

        public static LocalString NotFound()
        {
            return LocalString.Create("?not found", "?не найден");
        }

        public static LocalString ContactClosed()
        {
            return LocalString.Create("?contact closed", "?контакт замкнут");
        }
    }
}
