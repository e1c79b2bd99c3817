namespace ASN
{
    /// <summary>
    /// Теги MMS Data (IEC 61850-8-1), которыми помечены значения allData
    /// </summary>
    public enum DataType
    {
        array = 1,
        structure = 2,
        boolean = 3,
        bit_string = 4,
        integer = 5,
        unsigned = 6,
        floating = 7,
        octet_string = 9,
        visible_string = 10,
        utcTime = 17
    }
}
