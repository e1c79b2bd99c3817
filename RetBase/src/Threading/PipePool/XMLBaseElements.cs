/*
 * Holds the element and attribute names of the pool's XML messages as string constants, each equal
 * to its own field name.
 */
namespace RetBase.Threading.PipePool
{
    /// <summary>
    /// Имена элементов и атрибутов XML-сообщений пула
    /// </summary>
    public class XMLBaseElements
    {
        public const string Hello = "Hello";
        public const string UID = "UID";
        public const string Type = "Type";
        public const string Commands = "Commands";
        public const string Command = "Command";
        public const string Events = "Events";
        public const string Event = "Event";
        public const string Results = "Results";
        public const string ID = "ID";
    }
}
