namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Номера фаз канала (IAnalogChanel.Phase)
    /// </summary>
    public static class Phase
    {
        public const int A = 0;
        public const int B = 1;
        public const int C = 2;
        public const int N = 3;
    }
}
