namespace ASN
{
    /// <summary>
    /// Класс тега BER (два старших бита октета идентификатора)
    /// </summary>
    public enum TagClass
    {
        Universal = 0,
        Application = 1,
        ContextDefined = 2,
        Private = 3
    }
}
