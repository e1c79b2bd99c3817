namespace RetOscilloscope.Base
{
    /// <summary>
    /// Идентификаторы программ (ProgrammUID плагина), которые занимают устройства сервера.
    /// </summary>
    public enum RetomProgrammUIDEnum
    {
        /// <summary>
        /// Осциллограф (ProgrammUID плагина RetOscilloscope)
        /// </summary>
        Oscill = 1000001
    }
}
